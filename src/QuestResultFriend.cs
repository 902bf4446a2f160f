using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Last frame of the quest result, shown only when the helper was not a friend yet: the helper's
/// name, rank and captain, and an offer to send a friend request (user_friend_apply/execute, as
/// FriendSearchIdResultScene sends it). Sending or declining both end with OnNext.
/// </summary>
public class QuestResultFriend : MonoBehaviour
{
	public EventDelegate.Callback OnNext;

	[SerializeField]
	private UILabel name_label;
	[SerializeField]
	private UILabel rank_label;
	[SerializeField]
	private GameObject tileitem;

	private string user_id;
	private TileListItem thumb;

	/// <summary>
	/// quest_assist is the helper row of the assist list: name, level, user_id and captain. The
	/// offer opens once the frame has slid in.
	/// </summary>
	public void SetFriend(IDictionary quest_assist)
	{
		user_id = quest_assist["user_id"].ToString();
		name_label.text = quest_assist["name"] as string;
		rank_label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("rank") + LanguageManager.SPACE + quest_assist["level"].ToString();

		IDictionary captain = (IDictionary)quest_assist["captain"];
		Unit.MergeUnitMaster(captain, "master_id");
		if (thumb == null)
		{
			thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(tileitem, gameObject, "Thumb").GetComponent<TileListItem>();
		}
		TileListData data = new TileListData();
		data.data = captain;
		data.show_rhea = true;
		thumb.data = data;

		Invoke("Offer", 0.5f);
	}

	private void Offer()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_title"),
			"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_confirm_body"),
			"type", WindowManager.TYPE_CONFIRM,
			"height", 180,
			"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply"),
			"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("close"),
			"callbackOk", (Action)Apply,
			"callbackNg", (Action)Next
		));
	}

	private void Apply()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("user_friend_apply/execute"), SGUtil.StringDictionary(new string[] {
			"friend_user_id", user_id
		}), delegate(int result, IDictionary res)
		{
			SingletonMonoBehaviour<DataManager>.Instance.friend_summary = (IDictionary)res["friend_summary"];
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
				"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_complete_title"),
				"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("friend_apply_complete_body"),
				"type", WindowManager.TYPE_DEFAULT,
				"height", 180,
				"callbackOk", (Action)Next
			));
		}, delegate(int result)
		{
			// A failed request offers again, as the search result screen does.
			Offer();
		}, true);
	}

	private void Next()
	{
		OnNext();
	}
}
