// Stand-in for GoKit's GoTweenConfig and its property tweens, which set the target's real properties or fields through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return vector3Prop("localPosition", endValue, isRelative);
	}

	public GoTweenConfig scale(float endValue)
	{
		return vector3Prop("localScale", new Vector3(endValue, endValue, endValue));
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		return Add(propertyName, GoTweenProperty.Kind.Vector3, endValue, isRelative);
	}

	public GoTweenConfig vector3XProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(propertyName, GoTweenProperty.Kind.X, new Vector3(endValue, 0f, 0f), isRelative);
	}

	public GoTweenConfig vector3YProp(string propertyName, float endValue, bool isRelative = false)
	{
		return Add(propertyName, GoTweenProperty.Kind.Y, new Vector3(0f, endValue, 0f), isRelative);
	}

	public GoTweenConfig floatProp(string propertyName, float endValue)
	{
		return Add(propertyName, GoTweenProperty.Kind.Float, new Vector3(endValue, 0f, 0f), false);
	}

	public GoTweenConfig intProp(string propertyName, int endValue)
	{
		return Add(propertyName, GoTweenProperty.Kind.Int, new Vector3(endValue, 0f, 0f), false);
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	// A negative count loops for ever.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	GoTweenConfig Add(string name, GoTweenProperty.Kind kind, Vector3 end, bool relative)
	{
		properties.Add(new GoTweenProperty(name, kind, end, relative));
		return this;
	}
}

// One tweened member. Numbers are kept in the x of a Vector3; X and Y tweens change only their own axis of a Vector3 member.
class GoTweenProperty
{
	internal enum Kind { Vector3, X, Y, Float, Int }

	readonly string name;
	readonly Kind kind;
	readonly Vector3 end;
	readonly bool relative;
	Vector3 from, to;

	internal GoTweenProperty(string name, Kind kind, Vector3 end, bool relative)
	{
		this.name = name;
		this.kind = kind;
		this.end = end;
		this.relative = relative;
	}

	internal void Begin(object target)
	{
		object value = Get(target);
		from = value is Vector3 ? (Vector3)value : new Vector3(Convert.ToSingle(value), 0f, 0f);
		to = relative ? from + end : end;
		if (kind == Kind.X) to = new Vector3(to.x, from.y, from.z);
		if (kind == Kind.Y) to = new Vector3(from.x, to.y, from.z);
	}

	internal void Apply(object target, float f)
	{
		Vector3 v = from + (to - from) * f;
		switch (kind)
		{
			case Kind.Float: Set(target, v.x); break;
			case Kind.Int: Set(target, (int)Math.Round(v.x)); break;
			case Kind.Vector3: Set(target, v); break;
			default:
				Vector3 now = (Vector3)Get(target);
				if (kind == Kind.X) now.x = v.x; else now.y = v.y;
				Set(target, now);
				break;
		}
	}

	object Get(object target)
	{
		PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		return p != null ? p.GetValue(target) : target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	void Set(object target, object value)
	{
		PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (p != null) p.SetValue(target, value);
		else target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}
}
