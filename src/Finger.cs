using UnityEngine;

public class Finger : MonoBehaviour {
	private float dy;
	private int index;
	private int wait;

	private bool is_play;
	private UIWidget w;

	/// <summary>
	/// The finger slides 80 units down over 36 frames, then fades out during the 60-frame pause.
	/// </summary>
	private float ty		= -80f;
	private int offset		= 36;

	void Start () {
		dy			= transform.localPosition.y;
		w = GetComponent<UIWidget>();
		Play();
	}

	public void Play(){
		is_play = true;
	}

	void Update () {
		if(!is_play){
			return;
		}
		if (wait > 0) {
			if (wait < 30) {
				// Fades to nothing over the last 29 pause frames; alpha snaps back to 1 when the
				// motion resumes.
				w.alpha -= 1f / 29;
			}
			wait--;
			return;
		}
		w.alpha = 1f;

		index ++;
		transform.SetLocalY(dy + ty * index / offset);
		if (index >= offset) {
			index = 0;
			wait = 60;
		}
	}
}
