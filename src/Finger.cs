using UnityEngine;

public class Finger : MonoBehaviour {
	private float start_y;
	private int index;
	private int wait;

	private bool is_play;
	private UIWidget widget;

	/// <summary>
	/// The finger slides 80 units down over 36 frames, then fades out during the 60-frame pause.
	/// </summary>
	private float slide_y		= -80f;
	private int slide_frames		= 36;

	void Start () {
		start_y			= transform.localPosition.y;
		widget = GetComponent<UIWidget>();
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
				widget.alpha -= 1f / 29;
			}
			wait--;
			return;
		}
		widget.alpha = 1f;

		index ++;
		transform.SetLocalY(start_y + slide_y * index / slide_frames);
		if (index >= slide_frames) {
			index = 0;
			wait = 60;
		}
	}
}
