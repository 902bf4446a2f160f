/*
 * Builds Go tweens for a UIWidget's alpha, scale and x position. EffectA, B and C make the widget
 * active and transparent. When the flow starts it jumps to three times its current x scale, then
 * shrinks back while fading in, followed by a 0.5 s hold. The three differ only in durations and
 * easing. Admission, Leave and FadeInX slide along local x. Fade and Scale are the building blocks
 * the others share.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class SGWidgetAnimation : MonoBehaviour
{
	public AbstractGoTween EffectA(Action<AbstractGoTween> callback = null)
	{
		gameObject.SetActive(true);

		GoTweenChain c = Factory.GoChain();
		GoTweenFlow f = Factory.GoFlow();

		GetComponent<UIWidget>().alpha = 0f;

		// Only the x scale is read. A widget at 0.5 starts at 1.5 in x and y and is tweened back
		// toward 0.5.
		float ds = transform.localScale.x;

		// The 3x jump happens in the init handler, so the widget keeps its normal scale, at zero
		// alpha, until the flow starts.
		f.setOnInitHandler((AbstractGoTween gt)=>{
			GetComponent<UIWidget>().transform.SetLocalScaleXY(ds*3f, ds*3f);
		});

		f.insert(0.0f, Fade(0.2f, 1f, GoEaseType.Linear));
		f.insert(0.0f, Scale(0.2f,ds, GoEaseType.Linear));

		c.append(f).appendDelay(0.5f);

		// The handler sits on the chain, so it runs after the 0.5 s hold, not when the fade ends.
		if(callback!=null) {
			c.setOnCompleteHandler( callback );
		}

		return c;
	}

	public AbstractGoTween EffectB(Action<AbstractGoTween> callback = null)
	{
		gameObject.SetActive(true);

		GoTweenChain c = Factory.GoChain();
		GoTweenFlow f = Factory.GoFlow();

		GetComponent<UIWidget>().alpha = 0f;

		float ds = transform.localScale.x;

		f.setOnInitHandler((AbstractGoTween gt)=>{
			GetComponent<UIWidget>().transform.SetLocalScaleXY(ds*3f, ds*3f);
		});

		// Here the fade takes 0.3 s with elastic easing and the scale 0.2 s.
		f.insert(0.0f, Fade(0.3f, 1f, GoEaseType.ElasticOut));
		f.insert(0.0f, Scale(0.2f,ds, GoEaseType.ElasticOut));

		c.append(f).appendDelay(0.5f);

		if(callback!=null) {
			c.setOnCompleteHandler( callback );
		}

		return c;
	}

	public AbstractGoTween EffectC(Action<AbstractGoTween> callback = null)
	{
		gameObject.SetActive(true);

		GoTweenChain c = Factory.GoChain();
		GoTweenFlow f = Factory.GoFlow();

		GetComponent<UIWidget>().alpha = 0f;

		float ds = transform.localScale.x;

		f.setOnInitHandler((AbstractGoTween gt)=>{
			GetComponent<UIWidget>().transform.SetLocalScaleXY(ds*3f, ds*3f);
		});

		// Here both take 0.3 s, and the scale uses BackInOut easing.
		f.insert(0.0f, Fade(0.3f, 1f, GoEaseType.ElasticOut));
		f.insert(0.0f, Scale(0.3f,ds, GoEaseType.BackInOut));

		c.append(f).appendDelay(0.5f);

		if(callback!=null) {
			c.setOnCompleteHandler( callback );
		}

		return c;
	}

	public AbstractGoTween EffectAFadeOut(float delay)
	{
		// The total length is 0.2 + 0.5 + delay + 0.3 seconds; a delay of 1 gives 2.0 s.
		return Factory.GoChain()
			.append(EffectA())
			.appendDelay(delay)
			.append(Fade(0.3f, 0f, GoEaseType.Linear));
	}

	public AbstractGoTween Admission(float duration)
	{
		float x = transform.localPosition.x;
		// The widget jumps to x 640 and slides back to its original x over duration.
		transform.SetLocalX( 640, false );
		return Factory.GoT(transform, duration, Factory.GoC().vector3XProp("localPosition", x, false));
	}

	public AbstractGoTween Leave(float duration)
	{
		// The widget always ends at x -640, wherever it starts.
		float x = -640;
		return Factory.GoT(transform, duration, Factory.GoC().vector3XProp("localPosition", x, false));
	}

	public AbstractGoTween FadeInX(float duration, float dx)
	{
		float x = transform.localPosition.x;
		// The widget is offset by dx and made transparent at once; the flow then fades it in and
		// slides it back to x together.
		transform.SetLocalX( x + dx, false );
		GetComponent<UIWidget>().alpha = 0f;

		return Factory.GoFlow(
			Fade(duration, 1f),
			Factory.GoT(transform, duration, Factory.GoC().vector3XProp("localPosition", x, false))
		);
	}

	public AbstractGoTween Fade(float duration, float alpha, GoEaseType easeType = GoEaseType.Linear)
	{
		return Factory.GoT(GetComponent<UIWidget>(), duration, Factory.GoC().floatProp("alpha", alpha).setEaseType(easeType));
	}

	public AbstractGoTween Scale(float duration, float scale, GoEaseType easeType = GoEaseType.Linear)
	{
		return Factory.GoT(transform, duration, Factory.GoC().scale(scale).setEaseType(easeType));
	}
}
