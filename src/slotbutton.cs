using UnityEngine;

public class slotbutton : MonoBehaviour {

	public 		Script_SpriteStudio_PartsRoot spriteStudioRoot;
	private 	bool tapped;
	private 	Vector3 tapPoint;

	// Use this for initialization
	void Start () {
		tapped = false;
	    // Animation 1 loops from frame 0 until the tap.
	    spriteStudioRoot.AnimationPlay(1, 0, 0, 1.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE);	
	}
	
	// Update is called once per frame
	void Update () {
		// Only the first tap plays animation 0 once.
		if (!tapped && Input.GetMouseButtonDown(0)) {	//タップ検知（環境依存）
			tapped = true;
			spriteStudioRoot.AnimationPlay(0, 1, 0, 1.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty);	//タップされたらアニメ再生
		}
	}
}
