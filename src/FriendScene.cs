/*
 * Friend menu built from two parallel lists: menu labels in provider.menues and target scene names
 * in scenes, which must stay in the same order. An invite banner appears only when
 * DataManager.is_invite is set. Start adds count badges from the cached friend summary, and
 * OnInvite opens the invite scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendScene : LabelListSceneObject
{
	void Awake ()
	{
		this.OnAwake();

		is_back_btn = true;
		// Both lists are replaced rather than appended to, so the five entries below are the whole
		// menu.
		provider.menues = new List<string>();
		scenes = new List<string>();

		if(SingletonMonoBehaviour<DataManager>.Instance.is_invite) {
			gameObject.transform.FindGo("Bnr").SetActive(true);
		}

		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_friend_search"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_friend_list"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_battle_friend"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_friend_from_list"));
		provider.menues.Add(SingletonMonoBehaviour<LanguageManager>.Instance.lang("menu_friend_apply_list"));

		// Each scene name is at the same index as the label added above it, so inserting an entry
		// needs a matching insert in both lists.
		scenes.Add("FriendSearchScene");
		scenes.Add("FriendListScene");
		scenes.Add("BattleFriendScene");
		scenes.Add("FriendFromListScene");
		scenes.Add("FriendApplyListScene");
	}

	public void OnInvite()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("FriendInviteScene", null, true);
	}

	void Start()
	{
		this.OnStart();

		IDictionary data = SingletonMonoBehaviour<DataManager>.Instance.friend_summary;
		// Without a cached summary, no badges are drawn.
		if(data == null) return;

		// The (int) casts need the summary values to be boxed ints, otherwise they throw
		// InvalidCastException.
		SetBadge(3, (int) data["from_count"], 108f, 0.7f);
		SetBadge(4, (int) data["apply_count"], 108f, 0.7f);
	}
}
