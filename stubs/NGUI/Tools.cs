// Stand-in for NGUI's NGUITools helpers and its UITweener with TweenScale (the tween runs on the engine's frames).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// One more than the highest widget depth under the object (0 when it has no widget).
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
		{
			if (w.depth > depth) depth = w.depth;
		}
		return depth + 1;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }

	public Method method;
	protected float duration = 1f;
	List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;
	bool playing;

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, new EventDelegate(del));
	}

	protected void Restart()
	{
		factor = 0f;
		playing = true;
	}

	void Update()
	{
		if (!playing) return;
		factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
		float f = method == Method.EaseInOut ? factor * factor * (3f - 2f * factor) : factor;
		OnUpdate(f);
		if (factor < 1f) return;
		// Cleared first: a finished handler may start this tween again.
		playing = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float f);
}

public class TweenScale : UITweener
{
	Vector3 from;
	Vector3 to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = go.GetComponent<TweenScale>();
		if (comp == null) comp = go.AddComponent<TweenScale>();
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.duration = duration;
		comp.Restart();
		return comp;
	}

	protected override void OnUpdate(float f)
	{
		transform.localScale = Vector3.Lerp(from, to, f);
	}
}
