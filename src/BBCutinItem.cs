/*
 * Drives one skill cut-in panel. Init finds the child widgets and parks the picture and label
 * off-screen on the side chosen by turn. SetText and SetTexture then fill the panel, and the
 * caller runs the tweens from Begin, Wait and Finish in that order. Begin raises _is_playing and
 * the completion handler set in Finish lowers it, so IsPlaying reports whether a cut-in is between
 * those two points.
 */
using UnityEngine;

public class BBCutinItem : MonoBehaviour {
	UITexture texture;
	UILabel label;
	GameObject effect;
	GameObject inazuma;

	float endTexPos;
	float endLblPos;
	float direction;
	float finishPos;

	bool turn;
	bool _is_playing;

	public bool IsPlaying(){
		return _is_playing;
	}

	public void Init(bool turn = true){
		texture = transform.FindGo("Texture").GetComponent<UITexture>();
		label = transform.FindLabel("Effect/Label");
		effect = transform.FindGo("Effect");
		inazuma = transform.FindGo("Inazuma");

		effect.transform.SetLocalScaleY(0f);
		inazuma.transform.SetLocalScaleY(0.0f);
		this.turn = turn;

		// When turn is true the panel enters from the right, the picture is mirrored by a -1 X
		// scale, and the panel leaves to twice the UI width on the left; the else branch is the
		// mirror image.
		if (turn) {
			texture.transform.SetLocalX (SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
			label.transform.SetLocalX (SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
			finishPos = -SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth*2;
			texture.transform.SetLocalScaleX (-1);
			endTexPos = -80f;
			endLblPos = -80f;
			// Begin adds direction to the end positions, so the picture's slide-in stops 5 units
			// short (at -75 here, 75 in the else branch) and Wait covers the last 5 units over
			// 0.4s.
			direction = 5f;

		} else {
			texture.transform.SetLocalX (-SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
			label.transform.SetLocalX (-SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
			finishPos = SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth*2;
			texture.transform.SetLocalScaleX (1);
			endTexPos = 80f;
			endLblPos = -300f;
			direction = -5f;
		}
	}

	public void SetText(string skill){
		label.text = skill;

		// Only in turn mode, each character past seven moves the label's end 56 units further
		// left: a 10-character name gives -80 - 3*56 = -248. The subtraction accumulates, so Init
		// must run again before another SetText.
		if (turn && skill.Length>7) {
			endLblPos -= (skill.Length-7)*56;
		}

		label.transform.SetLocalX (endLblPos);
	}

	public void SetTexture(string master_id){
		Unit.LoadImg (texture, master_id);
	}

	public AbstractGoTween Begin(){
		GetComponent<UIWidget>().alpha = 0f;
		_is_playing = true;
		return GoSE.Go(Factory.GoFlow()
			.insert(0f, SGTweener.Fade(gameObject, 0.2f, 1f))
			.insert(0f,SGTweener.ScaleY(effect.gameObject, 0.2f, 0.5f))
			.insert(0f, SGTweener.ScaleY (inazuma.gameObject, 0.2f, 0.4f))
			.insert(0f, SGTweener.TweenX (texture.gameObject, 0.3f, endTexPos+ direction))
			.insert(0f, SGTweener.TweenX (label.gameObject, 0.3f, endLblPos+ direction)),SoundManager.SE_LIST.GAME_SKILL);
	}

	public AbstractGoTween Wait(){
		return Factory.GoFlow()
			.insert(0f,SGTweener.TweenX(texture.gameObject, 0.4f, endTexPos))
			.insert(0f,SGTweener.TweenX(label.gameObject, 0.4f, endLblPos));
	}

	/// <summary>
	/// Clears the playing flag when the exit tween ends.
	/// </summary>
	public GoTweenFlow Finish(){
		GoTweenFlow flow = Factory.GoFlow()
			.insert(0f, Factory.GoT(texture.transform, 0.2f, Factory.GoC().vector3XProp("localPosition",finishPos)))
			.insert(0f, Factory.GoT(label.transform, 0.2f, Factory.GoC().vector3XProp("localPosition",finishPos)))
			.insert(0f, SGTweener.ScaleY(inazuma.gameObject, 0.2f, 0f))
			.insert(0f, SGTweener.Fade(gameObject, 0.2f, 0f))
			.insert(0f, SGTweener.ScaleY(effect.gameObject, 0.2f, 0f));
		flow.setOnCompleteHandler(Factory.GoComplete(()=>{
			_is_playing = false;
		}));
		return flow;
	}
}
