/*
 * Accepts one tap and plays the end animation; only when is_loop is set does it then restart the
 * start animation and accept taps again.
 */
using UnityEngine;

public class StopButtonSSObject : SSObject {

	bool tapped;
	public bool is_loop;//second_attackではループする

	// Use this for initialization
	void Start () {
	
	}

	//ボタンが押された
	protected override void _OnTap () {
		if (tapped) {
			return;
		}
		tapped = true;
		ChangeAnime ("slotbutton_end_ssa", 1, _ReStart);
		base._OnTap ();
	}

	void _ReStart(SsSprite sp)
	{//終わったら初期状態に戻す
		if (!is_loop) {
			return;
		}
		tapped = false;
		ChangeAnime ("slotbutton_start_ssa", 0);
	}
}
