/*
 * Animates a player card that swaps between units. Init records the card's resting position and
 * moves the card off-screen, to the left when first is true and to the right otherwise. ShowPlayer
 * slides the card out, changes its picture once it is hidden, and slides it back in. isShow
 * compares a player's master_id with the last one passed to ShowPlayer.
 */
using System.Collections;
using UnityEngine;

public class BBPlayer : MonoBehaviour {
	Vector3 p;
	public bool first=true;

	string _id = string.Empty;
	UnitParameter param;

	// Use this for initialization
	void Awake () {
		param = transform.Find<UnitParameter>("UnitParameter");
	}

	void Start () {
	}

	/// <summary>
	/// Init must run before ShowPlayer, because p is the position ShowPlayer returns the card to.
	/// </summary>
	public void Init(bool is_first){
		p = transform.localPosition;
		first = is_first;
		transform.SetLocalX(GetFromDx());
	}

	float GetFromDx(){
		return first ? -SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth : SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth;
	}

	public bool isShow(IDictionary player){
		return _id == player["master_id"].ToString();
	}

	public AbstractGoTween ShowPlayer(IDictionary player, bool turn){
		_id = player["master_id"].ToString();
		Vector3 from = p;
		from.x = GetFromDx();
		// The labels change at once, while the old card is still sliding out; only the picture
		// waits for the completion handler on f1.
		SetPlayerLabel (player, turn);

		var tw1 = Factory.GoT (transform, 0.3f, Factory.GoC ().localPosition (from));
		var tw2 = new GoTween (GetComponent<UIWidget> (), 0.3f, Factory.GoC ().floatProp ("alpha", 0f));
		var f1 = Factory.GoFlow (tw1, tw2);
		f1.setOnCompleteHandler(Factory.GoComplete (()=>{
			transform.Find<UnitView>("UnitView").SetImg(player["master_id"].ToString());
		}));


		var tw3 = Factory.GoT (transform, 0.3f, Factory.GoC ().localPosition (p));
		var tw4 = new GoTween (GetComponent<UIWidget> (), 0.3f, Factory.GoC ().floatProp ("alpha", 1f));
		var f2 = Factory.GoFlow (tw3, tw4);

		return Factory.GoChain ()
			.append (f1)
			.append (f2);
	}

	void SetImage(IDictionary player){
	}

	void SetPlayerLabel(IDictionary player, bool turn){

		// The batting layout is used when turn matches first. Otherwise the label shows the
		// unit_pos_1 text, and SetGameData gets true.
		if ((turn && first) || (!turn && !first)) {
			param.SetGameData (player, false);

			transform.FindLabel ("Nickname").text = player ["n"].ToString() + SingletonMonoBehaviour<LanguageManager>.Instance.lang ("bat_num") + LanguageManager.SPACE + player ["nickname"].ToString();
		} else {
			param.SetGameData (player, true);
			transform.FindLabel ("Nickname").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("unit_pos_1") + LanguageManager.SPACE + player ["nickname"].ToString();
		}


		var skill_active_master_id = player["skill_active_master_id"].ToString();
		var skill = Unit.GetSkillActiveMaster(skill_active_master_id);

		// Without an active skill the Skill label is cleared.
		if (skill == null) {
			transform.FindLabel ("Skill").text = string.Empty;
			return;
		}

		transform.FindLabel ("Skill").text = skill["name"].ToString();

	}
}
