/*
 * Lists help or FAQ questions, with type 0 for help and 1 for FAQ. Start sets the toggle button
 * and title for the type, then fetches help/index, and OnCallback fills the list from the entry at
 * that type's index. Selecting a row opens HelpDetailScene with its question and answer, and
 * onChange reloads this scene with the other type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// page scene
/// </summary>
public class HelpScene : ListSceneObject<LabelListProvider,LabelListData,LabelListItem>
{
	protected IList _list;
	private int type;

	public HelpScene()
	{

	}

	private void Awake()
	{
		OnAwake ();
		is_back_btn = true;
	}

	private void Start()
	{
		// With no type parameter, the help list is shown.
		type = (existParam ("type")) ? getParam<int> ("type") : 0;

		if (type == 1) {
			transform.FindLabel ("Btn/Label").text = LanguageManager.Instance.lang ("help");
			title = LanguageManager.Instance.lang ("faq");
		} else {
			transform.FindLabel ("Btn/Label").text = LanguageManager.Instance.lang ("faq");
			title = LanguageManager.Instance.lang ("help");
		}

		// Places the toggle button 2 units below the header's Y.
		transform.Find ("Btn").SetLocalY (LayoutManager.Instance.GetHeaderY() - 2);

		OnReady ();
		OnStart ();
	}

	private void OnReady()
	{
		NetworkManager.Instance.GET (Config.getUrl ("help/index"), OnCallback, OnError);
	}

	/// <summary>
	/// If the fetch fails, the scene goes back.
	/// </summary>
	private void OnError(int result)
	{
		SceneManager.Instance.backScene ();
	}

	private void OnCallback(int result, IDictionary res)
	{
		IList help_list = (IList)res ["help"];

		// The type is used as the index into the server's help array.
		IDictionary help = (IDictionary)help_list [type];

		_list = (IList)help ["children"];

		foreach (IDictionary data in _list) {

			LabelListData value = new LabelListData ();

			value.text = data ["question"].ToString ();
			value.data = data;

			provider.data_list.Add(value);
		}

		provider.apply ();
	}

	protected override void onSelect(LabelListData data)
	{
		Hashtable _data = SGUtil.Hash (
			"title", data.data["question"].ToString(),
			"body", data.data["answer"].ToString()
		);

		SceneManager.Instance.changeScene ("HelpDetailScene", SGUtil.Hash("data",_data));
	}

	public void onChange()
	{
		if (type == 1) {
			SceneManager.Instance.changeScene ("HelpScene", SGUtil.Hash ("type", 0), false);
		} else {
			SceneManager.Instance.changeScene ("HelpScene", SGUtil.Hash ("type", 1), false);
		}
	}

}
