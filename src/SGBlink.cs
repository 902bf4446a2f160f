/*
 * Fades a widget down and back up in a loop, by speed per frame. It pauses 20 frames when faded
 * and 40 frames at full, and calls OnChange each time it reaches the bottom. Stop and Play pause
 * and resume the loop. Reset sets full alpha and restarts with a fade out.
 */
using UnityEngine;

public class SGBlink : MonoBehaviour
{
	private UIWidget widget;
	protected float speed	= 0.05f;
	private float f;
	private int __wait;
	private bool fadein;

	private bool is_update	= true;

	public EventDelegate.Callback OnChange;

	public void Stop()
	{
		is_update			= false;
	}
	public void Play()
	{
		is_update			= true;
	}
	public void Reset()
	{
		widget					= GetComponent<UIWidget>();
		widget.alpha			= 1;
		__wait				= 0;
		fadein				= false;
	}

	// Use this for initialization
	void Start ()
	{
		widget					= GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (!gameObject.activeSelf){
	        return;
	    }
		if (!is_update)
		{
			return;
		}

		if (__wait > 0) {
			__wait--;
			return;
		}

		if (fadein) {
			widget.alpha += speed;
			if (widget.alpha >= 1.0f) {
				fadein		= false;
				__wait		= 40;
			}
		} else {
			widget.alpha -= speed;
			if (widget.alpha <= 0.01f) {
				// Alpha is held at 0.01 instead of 0 at the bottom. At speed 0.05, fading from
				// full takes about 20 frames.
				widget.alpha = 0.01f;
				if (OnChange != null)
				{
					OnChange();
				}
				fadein		= true;
				__wait		= 20;
			}
		}
	}
}
