/*
 * Lists missions from DataManager, either in progress or received depending on the bool "received"
 * parameter, which defaults to false. OnClick reloads this scene with the flag flipped, and a
 * tapped mission opens MissionDetailScene.
 */
using UnityEngine;
using System.Collections;

public class MissionScene : ListSceneObject<MissionListProvider,MissionListData,MissionListItem>
{
	[SerializeField]
	UISprite
	btn;

	void Start ()
	{
		bg_forward = PrefabManager.Instance.LoadTexture ("mission.bg");
		is_back_btn = true;
        back_scene = "HomeScene";

		IList list;

		if (getRecevied ()) {
			list = SingletonMonoBehaviour<DataManager>.Instance.mission_received_list;
			btn.spriteName = "btn_bg";
			btn.GetComponent<SGButton>().SetText(LanguageManager.Instance.lang("progress"));
		} else{
			list = SingletonMonoBehaviour<DataManager>.Instance.mission_list;
		}

		provider.Set (list);

		OnStart ();

		// Set after OnStart, so it replaces the empty base handler that OnStart installs.
		provider.onSelect = OnSelect;
	}

	protected void OnSelect (MissionListData data)
	{
        SceneManager.Instance.changeScene("MissionDetailScene", SGUtil.Hash("data", data), true);

	}

	public void OnClick ()
	{
		SceneManager.Instance.changeScene ("MissionScene", SGUtil.Hash ("received", !getRecevied ()), true);
	}

	bool getRecevied ()
	{
		return (existParam ("received")) ? getParam<bool> ("received") : false;
	}

}
