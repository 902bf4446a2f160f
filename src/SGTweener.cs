using System;
using UnityEngine;

/// <summary>
/// The tween presets of SGWidgetAnimation for any GameObject, without adding a component. Every
/// method returns a tween that has not started: the caller appends or inserts it, or plays it.
/// Fades act on the object's UIWidget.
/// </summary>
public static class SGTweener
{
	// Off-screen x that objects slide in from and out to.
	private const float OFFSCREEN_X = 640f;

	/// <summary>
	/// Moves to x=640 at once and slides back to where it was; call it from the resting position.
	/// </summary>
	public static GoTween Admission(GameObject go, float duration)
	{
		float x = go.transform.localPosition.x;
		go.transform.SetLocalX(OFFSCREEN_X, false);
		return Factory.GoT(go.transform, duration, Factory.GoC().vector3XProp("localPosition", x, false));
	}

	/// <summary>
	/// Slides to x=-640 from wherever it is.
	/// </summary>
	public static GoTween Leave(GameObject go, float duration)
	{
		return Factory.GoT(go.transform, duration, Factory.GoC().vector3XProp("localPosition", -OFFSCREEN_X, false));
	}

	public static GoTween Fade(GameObject go, float duration, float alpha = 1f)
	{
		return Factory.GoT(go.GetComponent<UIWidget>(), duration, Factory.GoC().floatProp("alpha", alpha));
	}

	/// <summary>
	/// Offsets by dx and turns transparent now, then slides back while fading in.
	/// </summary>
	public static AbstractGoTween FadeInX(GameObject go, float duration, float dx)
	{
		float x = go.transform.localPosition.x;
		go.transform.SetLocalX(x + dx, false);
		go.GetComponent<UIWidget>().alpha = 0f;

		return Factory.GoFlow(
			Fade(go, duration, 1f),
			Factory.GoT(go.transform, duration, Factory.GoC().vector3XProp("localPosition", x, false))
		);
	}

	/// <summary>
	/// Fades out while moving dx from where it is when the tween starts.
	/// </summary>
	public static AbstractGoTween FadeOutX(GameObject go, float duration, float dx)
	{
		return Factory.GoFlow(
			Fade(go, duration, 0f),
			Factory.GoT(go.transform, duration, Factory.GoC().vector3XProp("localPosition", dx, true))
		);
	}

	/// <summary>
	/// Fades out while moving dy (up for a positive dy) from where it is when the tween starts.
	/// </summary>
	public static AbstractGoTween FadeOutY(GameObject go, float duration, float dy)
	{
		return Factory.GoFlow(
			Fade(go, duration, 0f),
			Factory.GoT(go.transform, duration, Factory.GoC().vector3YProp("localPosition", dy, true))
		);
	}

	public static GoTween Scale(GameObject go, float duration, float scale, GoEaseType ease = GoEaseType.Linear)
	{
		return Factory.GoT(go.transform, duration, Factory.GoC().scale(scale).setEaseType(ease));
	}

	public static GoTween ScaleY(GameObject go, float duration, float y)
	{
		return Factory.GoT(go.transform, duration, Factory.GoC().vector3YProp("localScale", y));
	}

	/// <summary>
	/// Moves the local x to x, or by x when isRelative is true.
	/// </summary>
	public static GoTween TweenX(GameObject go, float duration, float x, GoEaseType ease = GoEaseType.Linear, bool isRelative = false)
	{
		return Factory.GoT(go.transform, duration, Factory.GoC().vector3XProp("localPosition", x, isRelative).setEaseType(ease));
	}

	/// <summary>
	/// Moves the local y to y, or by y when isRelative is true.
	/// </summary>
	public static GoTween TweenY(GameObject go, float duration, float y, GoEaseType ease = GoEaseType.Linear, bool isRelative = false)
	{
		return Factory.GoT(go.transform, duration, Factory.GoC().vector3YProp("localPosition", y, isRelative).setEaseType(ease));
	}

	/// <summary>
	/// Shows go by shrinking it from three times its scale while it fades in (elastic fade, back
	/// easing on the scale, 0.3 s), then holds 0.5 s. callback, when given, runs at the end.
	/// </summary>
	public static GoTweenChain EffectC(GameObject go, Action<AbstractGoTween> callback)
	{
		return __Pop(go, 0.3f, GoEaseType.ElasticOut, 0.3f, GoEaseType.BackInOut, callback);
	}

	/// <summary>
	/// The draw banner: shrinks from three times its scale while fading in over 0.2 s, then holds
	/// 0.5 s. callback, when given, runs at the end.
	/// </summary>
	public static GoTweenChain EffectDraw(GameObject go, Action<AbstractGoTween> callback)
	{
		return __Pop(go, 0.2f, GoEaseType.Linear, 0.2f, GoEaseType.Linear, callback);
	}

	/// <summary>
	/// The lose or failure banner: drops dy from above its resting place while fading in over
	/// duration. callback, when given, runs at the end.
	/// </summary>
	public static GoTweenChain EffectLose(GameObject go, Action<AbstractGoTween> callback, float duration = 0.8f, float dy = 30f)
	{
		go.SetActive(true);

		GoTweenChain c = Factory.GoChain();
		float y = go.transform.localPosition.y;

		go.GetComponent<UIWidget>().alpha = 0f;
		go.transform.SetLocalY(y + dy, false);

		c.append(Factory.GoFlow(
			Fade(go, duration, 1f),
			TweenY(go, duration, y, GoEaseType.CubicOut)
		));

		if (callback != null)
		{
			c.setOnCompleteHandler(callback);
		}

		return c;
	}

	/// <summary>
	/// Pops go in: it turns transparent now, takes three times its scale when the chain starts,
	/// then fades in and shrinks back together, and holds 0.5 s.
	/// </summary>
	private static GoTweenChain __Pop(GameObject go, float fade, GoEaseType fadeEase, float scale, GoEaseType scaleEase, Action<AbstractGoTween> callback)
	{
		go.SetActive(true);

		GoTweenChain c = Factory.GoChain();
		GoTweenFlow f = Factory.GoFlow();

		go.GetComponent<UIWidget>().alpha = 0f;

		// Only the x scale is read, so go is assumed to be uniformly scaled.
		float ds = go.transform.localScale.x;

		f.setOnInitHandler((AbstractGoTween gt) => {
			go.transform.SetLocalScaleXY(ds * 3f, ds * 3f);
		});

		f.insert(0f, Factory.GoT(go.GetComponent<UIWidget>(), fade, Factory.GoC().floatProp("alpha", 1f).setEaseType(fadeEase)));
		f.insert(0f, Scale(go, scale, ds, scaleEase));

		c.append(f).appendDelay(0.5f);

		if (callback != null)
		{
			c.setOnCompleteHandler(callback);
		}

		return c;
	}
}
