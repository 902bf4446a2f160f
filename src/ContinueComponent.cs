/*
 * Sends the player home after login, or first asks whether to resume a quest the server reports as
 * unfinished. CheckQuest stores the flag and progress dictionary, then either goes straight home
 * or shows a confirm window. Cancelling posts the quest's master_id to the server and goes home
 * whether the call succeeds or fails. Resuming copies the saved quest state into DataManager
 * memory and fades into the quest ready scene. Both button callbacks read progress_data, so it
 * must be stored before the window opens.
 */
using UnityEngine;
using System;
using System.Collections;

public class ContinueComponent : MonoBehaviour
{
	private bool			is_progress;
	private IDictionary		progress_data;

	/*
	 * ユーザー情報取得後 途中のクエストがあるかチェックする
	 */
	public void CheckQuest(bool is_progress, IDictionary progress_data)
	{
		this.is_progress	= is_progress;
		this.progress_data	= progress_data;

		if(!is_progress)
		{
			OnNext();
		}else
		{
			SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
				"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("login_title"),
				"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("quest_progress_confirm_body"),
				"blackout", true,
				"type", WindowManager.TYPE_CONFIRM,
				"btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("retry"),
				"btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("destroy"),
				"callbackNg", (Action)delegate {
					QuestCancel();
				},
				"callbackOk", (Action)delegate {
					QuestExecute();
				}
			));
		}
	}

	private void QuestCancel()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("quest_finish/cancel"), SGUtil.StringDictionary(
			"master_id", progress_data["master_id"].ToString()
		), QuestCancelComplete, QuestCancelError);
	}

	private void QuestCancelComplete(int result, IDictionary data)
	{
		// Clears the saved step only after the server accepts the cancel, so a later resume does
		// not start from the cancelled quest's step.
		SingletonMonoBehaviour<DataManager>.Instance.Remove("tmp_step");
		OnNext();
	}

	private void QuestCancelError(int result)
	{
		OnNext();
	}

	private void QuestExecute()
	{
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("quest_master_id", progress_data["master_id"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("seeds", progress_data["seeds"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("logs", progress_data["logs"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drops", progress_data["drops"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drop_unit_list", progress_data["drop_unit_list"]);
		SingletonMonoBehaviour<DataManager>.Instance.setMemory("drop_unit", progress_data["drop_unit"]);
		int tmp_step = SingletonMonoBehaviour<DataManager>.Instance.getInt("tmp_step");
		// A stored step of 0 is sent as step 1, so the ready scene never receives step 0; a stored
		// 3 is passed on as 3.
		if(tmp_step == 0) tmp_step = 1;
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("QuestReadyScene", 1.0f, SGUtil.Hash("step", tmp_step), true);
	}

	private void OnNext()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.HomeScene();
	}
}
