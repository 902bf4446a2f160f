/*
 * Plays a flipbook on a UITexture by stepping uvRect through a grid of width-by-height cells in UV
 * units, left to right, starting from the top row. Update waits out delay frames, then shows a new
 * cell every targetFrameRate/framerate frames. After frame cells it repeats, forever when loop is
 * 0 or a counted number of times when loop is above 1, or else stops and calls finish, optionally
 * after Last shows finish_rect.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour {

	[SerializeField] protected float width;
	[SerializeField] protected float height;
	[SerializeField] protected int frame;
	[SerializeField] protected bool is_start = true;
	[SerializeField] private int framerate = 30;
	[SerializeField] private int delay;
	[SerializeField] private int loop = 1;
	[SerializeField] private bool finish_back;
	[SerializeField] private Vector2 finish_rect;

	UITexture texture;
	int x = 0;
	int y = 1;
	int index = 0;
	int offset = 1;
	bool is_playing;

	EventDelegate.Callback finish;

	int _loop;

	// Use this for initialization
	void Awake () {
		texture = GetComponent<UITexture>();
		_loop = loop;
	}

	public bool IsPlaying()
	{
		return is_playing;
	}

	public void Play(EventDelegate.Callback finish = null)
	{
		is_playing = true;
		x = 0;
		y = 1;
		index = 0;
		this.finish = finish;
	}

	void Start () {
		if (is_start) {
			Play();
		}
	}

	void Update () {
		if (!is_playing) {
			return;
		}
		if (delay > 0) {
			delay--;
			return;
		}

		if (offset > 0) {
			offset--;
			return;
		}

		// With targetFrameRate 60 and framerate 30, offset becomes 2, so a new cell appears on
		// every third Update.
		offset = Application.targetFrameRate/framerate;
		// y starts at 1, so the first rect begins at 1 - height, the top row in UV space.
		texture.uvRect = new Rect (x * width, 1.0f-(y * height), width, height);
		x++;
		if (x * width >= 1.0f) {
			x = 0;
			y++;
		}
		if (y * height > 1.0f) {
			y = 0;
		}
		index++;
		if (index >= frame) {
			// Play() clears finish, so an endless loop drops any callback passed earlier.
			if (_loop == 0) {
				Play();
			} else if (_loop > 1) {
				_loop--;
				Play(finish);
			} else {
				is_playing = false;
				_loop = loop;
				if (finish_back) {
					Invoke("Last", 1.0f/Application.targetFrameRate*framerate);
				} else if (finish != null) {
					finish();
				}
			}
		}
	}

	/// <summary>
	/// Forcing _loop to 1 makes the current pass the last one; it takes effect when index reaches
	/// frame.
	/// </summary>
	public void Finish(EventDelegate.Callback finish = null)
	{
		this.finish = finish;
		_loop = 1;
	}

	void Last()
	{
		texture.uvRect = new Rect (finish_rect.x, finish_rect.y, width, height);
		if (finish != null) {
			finish();
		}
	}
}
