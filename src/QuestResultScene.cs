/*
 * Shows the quest result screens in order: user rewards, unit experience, then the assisting
 * friend. Start reads the result dictionary stored in memory and starts the deck and user
 * animations. OnNext slides in the next frame. It skips the friend frame when the result is marked
 * committed, and after the last frame it clears the stored result and returns to QuestScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestResultScene : SceneObject {
	public GameObject thumbnail;

	/// <summary>
	/// Index into frames of the frame currently shown; current_frame holds the matching name.
	/// </summary>
	private int current = 0;

	List<string> frames = new List<string>() {"User", "Unit", "Friend"};
	private string current_frame = "User";
	private IDictionary data;

	[SerializeField] QuestResultFriend result_friend;
	[SerializeField] QuestResultUnit result_unit;
	[SerializeField] QuestResultUser result_user;
	[SerializeField] QuestResultScorebook result_scorebook;

	void Awake () {
		is_hide_footer = true;
		is_hide_header = true;
		is_fade = false;
		OnAwake();

		data = (IDictionary)DataManager.Instance.getMemory("tmp_result_data");
  }

	void Start () {
		OnStart();

		int gain_exp = (int)data["gain_exp"];
		int gain_coin = (int)data["gain_coin"];
		int gain_premium = (int)data["gain_premium"];
		
		int b_exp = (int)data["b_exp"];
		int b_level = (int)data["b_level"];
		int b_need = (int)data["b_need"];
		IList drops  = (IList)data["drops"];

		bool first_clear = (bool)data["first_clear"];

		IDictionary b_deck = (IDictionary)data["b_deck"];
		int gain_unit_exp = (int)data["gain_unit_exp"];

		result_unit.SetDeck(b_deck, gain_unit_exp);

		result_user.SetTitle(data["quest_name"].ToString());
		result_user.StartAnimation(gain_exp, gain_coin, gain_premium, drops, b_exp, b_level, b_need, first_clear);
	}

	public void OnNext() {
		Debug.Log(current);
		// On the last frame the temporary result is removed before leaving, so it is not read
		// again.
		if(current == frames.Count - 1) {
			DataManager.Instance.Remove("tmp_result_data");
			SceneManager.Instance.changeScene("QuestScene");
			return;
		}
		// Moving to the friend frame. When is_committed is set, current is advanced to the last
		// index and the recursive call exits the screen.
		if(current == 1) {
			if((bool)data["is_committed"]) {
				current++;
				OnNext();
				return;
			}

			// The friend panel's own advance calls back here to move on.
			result_friend.OnNext = OnNext;
			result_friend.SetFriend((IDictionary)data["quest_assist"]);
		}

		GoTweenChain chain = Factory.GoChain();

		transform.Find(frames[current+1]).SetLocalX(0);

		chain.append(Factory.GoFlow(
			SGTweener.Leave(transform.FindGo(current_frame), 0.2f),
			SGTweener.Admission(transform.FindGo(frames[current+1]), 0.2f),
			null, null
		));

		switch(current) {
			// Leaving the user frame starts the unit experience animation once the slide
			// completes.
			case 0:
				chain.setOnCompleteHandler(Factory.GoComplete(UnitAnimation));
				break;
			case 1:
				break;
			case 2:
				break;
			default:
				break;
		}
		
		chain.play();

		current++;
		current_frame = frames[current];
		Debug.Log(current_frame);
	}

	private void UnitAnimation() {
		result_unit.StartAnimation();
	}

}
