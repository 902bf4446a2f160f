using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// League entry panel: the league's name and the entry button. LeagueScene marks it as entered
/// (is_entry) before Init when the player is already entered, and the button is then replaced by
/// the entered mark.
/// </summary>
public class LeagueEntrySubScene : MonoBehaviour
{
	public bool is_entry = false;

	[SerializeField]
	private UILabel league_name;
	[SerializeField]
	private GameObject entry_btn;
	[SerializeField]
	private GameObject entered;

	public void Init()
	{
		league_name.text = SingletonMonoBehaviour<DataManager>.Instance.league.league_data["name"].ToString();
		entry_btn.SetActive(!is_entry);
		entered.SetActive(is_entry);
	}

	public void OnEntry()
	{
		if (is_entry)
		{
			return;
		}
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"title", string.Empty,
			"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("league_entry_confirm_body"),
			"type", WindowManager.TYPE_CONFIRM,
			"height", 200,
			"callbackOk", (Action)Execute));
	}

	/// <summary>
	/// Enters the league with the active deck. On success LeagueScene is loaded again, so the top
	/// panel comes from a fresh league_top/index.
	/// </summary>
	private void Execute()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("league_entry/execute"), SGUtil.StringDictionary(new string[] {
			"deck_id", SingletonMonoBehaviour<DataManager>.Instance.unit_active_deck_id.ToString()
		}), delegate(int result, IDictionary res)
		{
			is_entry = true;
			entry_btn.SetActive(false);
			entered.SetActive(true);
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
				"title", string.Empty,
				"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("league_entry_complete_body"),
				"height", 200,
				"callbackOk", (Action)delegate
				{
					SingletonMonoBehaviour<SceneManager>.Instance.changeScene("LeagueScene", null, false);
				}));
		}, null, true);
	}
}
