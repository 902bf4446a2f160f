/*
 * Uses a child widget named Bar as a fill bar. It sets the bar's width as a fraction of the width
 * read at Init, either at once or through Go tweens that the caller gets back.
 */
using UnityEngine;
using System;

public class SGBar : MonoBehaviour {
	protected float full_width;
	protected EventDelegate.Callback MaxCallback;
	protected UIWidget bar;

	private void Awake()
	{
		if (bar == null)
		{
			Init();
		}
	}

	protected void Init(){
		bar		= transform.Find<UIWidget>("Bar");
		full_width		= bar.width;
	}

	public void Value(int value, int max){
		if (bar == null)
		{
			Init();
		}
		// A max of 0 draws a full bar. For example, full width 200 at 3 of 4 gives 150, truncated
		// to int.
		float v		= max == 0 ? 1 : (float)value / (float)max;
		bar.width	= (int)(full_width * v);
	}

	public void Scale(float s)
	{
		if (bar == null)
		{
			Init();
		}
		bar.width = (int)(full_width * s);
	}

	public AbstractGoTween ValueAnimation(float duration, int value, int max)
	{
		// This uses full_width without calling Init, so it relies on Awake having run first.
		float v 	= max == 0 ? 0 : (float)value / (float)max;
		// Here a max of 0 gives an empty bar.
		int width	= (int)(full_width * v);

		var p		= Factory.GoC().intProp("width", width);
		return Factory.GoT(bar, duration, p);
	}

	public AbstractGoTween ScaleAnimation(float duration, float s, Action onComplete = null)
	{
		int width	= (int)(full_width * s);

		AbstractGoTween t;
		if (onComplete != null)
		{
			var p		= Factory.GoC().intProp("width", width).onComplete(Factory.GoComplete(onComplete));
			t			= Factory.GoT(bar, duration, p);
		}else{
			var p		= Factory.GoC().intProp("width", width);
			t			= Factory.GoT(bar, duration, p);
		}
		return t;
	}

	public AbstractGoTween ResetAnimation()
	{
		var p		= Factory.GoC().intProp("width", 0);
		// A 0.01 s tween to width 0 empties the bar almost at once.
		return Factory.GoT(bar, 0.01f, p);
	}
}
