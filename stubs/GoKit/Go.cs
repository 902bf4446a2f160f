// Stand-in for GoKit's Go manager and its Transform extension scaleTo: running tweens advance on the engine's frames.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoKitDriver driver;

	// Makes a tween of the target's properties and starts it.
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	public static void removeTween(AbstractGoTween tween)
	{
		tweens.Remove(tween);
		tween.removed = true;
	}

	internal static void addTween(AbstractGoTween tween)
	{
		// A missing driver means the engine's objects were all destroyed, so older tweens are stale.
		if (driver == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("GoKit");
			Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<GoKitDriver>();
		}
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	internal static void update(float deltaTime)
	{
		foreach (AbstractGoTween tween in tweens.ToArray())
		{
			if (tween.removed || tween.paused) continue;
			tween.elapsed += deltaTime;
			tween.advance(tween.elapsed);
			if (tween.isComplete && tween.autoRemoveOnComplete) removeTween(tween);
		}
	}
}

// The hidden object whose Update drives GoKit.
class GoKitDriver : MonoBehaviour
{
	void Update()
	{
		Go.update(Time.deltaTime);
	}
}

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative)
	{
		return Go.to(self, duration, new GoTweenConfig().vector3Prop("localScale", endValue, isRelative));
	}
}
