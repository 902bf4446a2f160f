/*
 * Renames the player: OnBtn trims and validates the input text, then asks for confirmation.
 * onSubmit posts the stored name and, on success, copies the returned name and team name into the
 * cached user data, refreshes the layout and goes back. _name carries the value from OnBtn to
 * onSubmit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UserChangeNameScene : SceneObject
{
	private string _name;
	private StringHelper strh = new StringHelper ();

	void Start ()
	{
		is_back_btn = true;
		OnStart ();
	}
	
	public void OnBtn ()
	{
		UIInput inpt				   = gameObject.transform.Find("Bg/Input").GetComponent<UIInput>();
		//name の整形
		Debug.Log(inpt.value);
		_name = strh.Trim(inpt.value);
		//成型結果がおかしかったらエラー表示
		if (!strh.IsValidName(_name)) {
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow (SGUtil.Hash ("title",SingletonMonoBehaviour<LanguageManager>.Instance.lang ("error"),"blackout",true,"body",SingletonMonoBehaviour<LanguageManager>.Instance.lang ("edit_name_err_char")));
			return;
		}

		// The confirmation body fills confirm_text with _name; Cancel closes every window without
		// posting.
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow (SGUtil.Hash ("title",SingletonMonoBehaviour<LanguageManager>.Instance.lang ("input_confirm"),"blackout",true,"body",SingletonMonoBehaviour<LanguageManager>.Instance.lang ("confirm_text",_name),"type",WindowManager.TYPE_CONFIRM,"callbackOk", new Action (onSubmit), "callbackNg", new Action (onCansel)));
	}
	
	protected void onCansel ()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll ();
	}
	
	protected void onSubmit ()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll ();
		// Windows are closed before the request is sent, and no failure callback is passed.
		SingletonMonoBehaviour<NetworkManager>.Instance.POST (Config.getUrl ("user_change_name/execute"), SGUtil.StringDictionary ("name", _name),
			delegate(int result, IDictionary data)
			{
			IDictionary user = SingletonMonoBehaviour<DataManager>.Instance.user;
			// Both fields come from the response, so the cached team name follows whatever the
			// server returns.
			user ["name"] = data ["name"].ToString ();
			user ["team_name"] = data ["team_name"].ToString();
			SingletonMonoBehaviour<LayoutManager>.Instance.SetName ();
			SingletonMonoBehaviour<SceneManager>.Instance.backScene ();
		}, null, true);
	}
}
