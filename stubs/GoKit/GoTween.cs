// Stand-in for GoKit's tweens AbstractGoTween, GoTween, GoTweenChain and GoTweenFlow, timed on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween
{
	public bool autoRemoveOnComplete = true;
	internal float elapsed;
	internal bool paused, removed;
	bool began, completed;
	Action<AbstractGoTween> onInit, onBegin;
	protected Action<AbstractGoTween> onComplete;

	internal bool isComplete
	{
		get { return completed; }
	}

	// Infinity for a tween that loops for ever.
	internal abstract float totalDuration { get; }

	public void setOnInitHandler(Action<AbstractGoTween> handler)
	{
		onInit = handler;
	}

	public void setOnBeginHandler(Action<AbstractGoTween> handler)
	{
		onBegin = handler;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> handler)
	{
		onComplete = handler;
	}

	// Starts or resumes the tween; a finished one starts over only when it was kept (autoRemoveOnComplete off).
	public void play()
	{
		if (completed)
		{
			if (autoRemoveOnComplete) return;
			reset();
		}
		paused = false;
		removed = false;
		Go.addTween(this);
	}

	public void pause()
	{
		paused = true;
	}

	public void destroy()
	{
		Go.removeTween(this);
	}

	// Brings the tween to time t from its own start: it begins, sets its values, and completes once t reaches its end.
	internal void advance(float t)
	{
		if (completed) return;
		if (!began)
		{
			began = true;
			if (onInit != null) onInit(this);
			if (onBegin != null) onBegin(this);
			begin();
		}
		float total = totalDuration;
		apply(Math.Min(t, total));
		if (t < total || completed || removed) return;
		completed = true;
		if (onComplete != null) onComplete(this);
	}

	internal virtual void reset()
	{
		began = false;
		completed = false;
		elapsed = 0f;
	}

	protected virtual void begin()
	{
	}

	protected abstract void apply(float t);
}

public enum GoEaseType { Linear, QuadIn, QuadOut, CubicIn, CubicOut, QuintOut, SineIn, SineOut, BackOut, BackInOut, ElasticOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

public class GoTween : AbstractGoTween
{
	object target;
	float duration;
	GoTweenConfig config;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		onComplete = config.onCompleteHandler;
	}

	internal override float totalDuration
	{
		get { return config.iterations < 0 ? float.PositiveInfinity : duration * config.iterations; }
	}

	// Start values are read when the tween begins, so a tween placed later in a chain starts from where the earlier ones left off.
	protected override void begin()
	{
		if (IsGone()) return;
		foreach (GoTweenProperty p in config.properties) p.Begin(target);
	}

	protected override void apply(float t)
	{
		if (IsGone()) return;
		float f = 1f;
		if (duration > 0f)
		{
			int round = (int)(t / duration);
			float local = t - round * duration;
			if (config.iterations > 0 && round >= config.iterations)
			{
				round = config.iterations - 1;
				local = duration;
			}
			f = local / duration;
			if (config.loopType == GoLoopType.PingPong && round % 2 == 1) f = 1f - f;
		}
		f = Ease(config.easeType, f);
		foreach (GoTweenProperty p in config.properties) p.Apply(target, f);
	}

	// A destroyed Unity object's values are no longer set; the tween still runs to its end.
	bool IsGone()
	{
		UnityEngine.Object o = target as UnityEngine.Object;
		return target == null || ((object)o != null && o == null);
	}

	static float Ease(GoEaseType type, float t)
	{
		float u = t - 1f;
		switch (type)
		{
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return t * (2f - t);
			case GoEaseType.CubicIn: return t * t * t;
			case GoEaseType.CubicOut: return u * u * u + 1f;
			case GoEaseType.QuintOut: return u * u * u * u * u + 1f;
			case GoEaseType.SineIn: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.BackOut: return u * u * (2.70158f * u + 1.70158f) + 1f;
			case GoEaseType.BackInOut:
				{
					float s = 1.70158f * 1.525f, v = t * 2f;
					if (v < 1f) return 0.5f * v * v * ((s + 1f) * v - s);
					v -= 2f;
					return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
				}
			case GoEaseType.ElasticOut: return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
			default: return t;
		}
	}
}

// Children run in order; each starts when the one before it (or the delay) ends.
public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
	readonly List<float> delays = new List<float>();

	public GoTweenChain append(AbstractGoTween tween)
	{
		items.Add(tween);
		delays.Add(0f);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		items.Add(null);
		delays.Add(delay);
		return this;
	}

	internal override float totalDuration
	{
		get
		{
			float sum = 0f;
			for (int i = 0; i < items.Count; i++) sum += items[i] == null ? delays[i] : items[i].totalDuration;
			return sum;
		}
	}

	protected override void apply(float t)
	{
		float start = 0f;
		for (int i = 0; i < items.Count && start <= t && !removed; i++)
		{
			AbstractGoTween item = items[i];
			if (item == null)
			{
				start += delays[i];
				continue;
			}
			item.advance(t - start);
			start += item.totalDuration;
		}
	}

	internal override void reset()
	{
		base.reset();
		foreach (AbstractGoTween item in items) if (item != null) item.reset();
	}
}

// Children start at the times they were inserted at, overlapping freely.
public class GoTweenFlow : AbstractGoTween
{
	readonly List<AbstractGoTween> items = new List<AbstractGoTween>();
	readonly List<float> starts = new List<float>();

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		items.Add(tween);
		starts.Add(startTime);
		return this;
	}

	internal override float totalDuration
	{
		get
		{
			float end = 0f;
			for (int i = 0; i < items.Count; i++) end = Math.Max(end, starts[i] + items[i].totalDuration);
			return end;
		}
	}

	protected override void apply(float t)
	{
		for (int i = 0; i < items.Count && !removed; i++)
		{
			if (t >= starts[i]) items[i].advance(t - starts[i]);
		}
	}

	internal override void reset()
	{
		base.reset();
		foreach (AbstractGoTween item in items) item.reset();
	}
}
