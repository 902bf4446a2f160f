using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes GameObjects from prefabs (or from live objects used as templates) and GoKit tweens. The
/// tween helpers return tweens that are not started; the caller adds them to a chain or flow, or
/// plays them.
/// </summary>
public class Factory : SingletonMonoBehaviour<Factory>
{
	// Length of the fade each child of a scene gets when the scene starts or ends.
	private const float FADE_DURATION = 0.2f;

	public static GoTweenConfig GoC()
	{
		return new GoTweenConfig();
	}

	public static GoTweenChain GoChain()
	{
		return new GoTweenChain();
	}

	/// <summary>
	/// A flow that starts every given tween together; null arguments are skipped, so a caller can
	/// pad the list.
	/// </summary>
	public static GoTweenFlow GoFlow(params AbstractGoTween[] tweens)
	{
		GoTweenFlow flow = new GoTweenFlow();
		foreach (AbstractGoTween tween in tweens)
		{
			if (tween != null)
			{
				flow.insert(0f, tween);
			}
		}
		return flow;
	}

	/// <summary>
	/// A tween of target (a Transform, a widget...) that has not started; onComplete, when given,
	/// runs when it ends.
	/// </summary>
	public static GoTween GoT(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		if (onComplete != null)
		{
			config.onComplete(onComplete);
		}
		return new GoTween(target, duration, config);
	}

	/// <summary>
	/// Turns a parameterless callback into a tween completion handler.
	/// </summary>
	public static Action<AbstractGoTween> GoComplete(Action callback)
	{
		return (AbstractGoTween tween) => {
			if (callback != null)
			{
				callback();
			}
		};
	}

	/// <summary>
	/// A sample evolved unit card for scenes started on their own.
	/// </summary>
	public static IDictionary dummy()
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		d.Add("rhea", 3);
		d.Add("master_id", "000003");
		d.Add("attr", 1);
		return d;
	}

	/// <summary>
	/// Copies prefab (or any live object) as a child of parent, at the parent's origin with scale
	/// 1, no rotation and the parent's layer, as NGUI adds children. The copy is named name, or
	/// after the prefab without Unity's "(Clone)".
	/// </summary>
	public GameObject createGameObject(GameObject prefab, GameObject parent, string name = null)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		__Attach(go, parent, name != null ? name : prefab.name);
		return go;
	}

	/// <summary>
	/// Like createGameObject, but borrows the copy from the pool under owner (a scene's instance
	/// id), so the scene gives it back when it is destroyed instead of making a new one each time.
	/// </summary>
	public GameObject CreateGameObject(int owner, GameObject prefab, GameObject parent, string name)
	{
		GameObject go = SingletonMonoBehaviour<PoolManager>.Instance.BorrowObject(owner, prefab);
		__Attach(go, parent, name != null ? name : prefab.name);
		return go;
	}

	/// <summary>
	/// A root-level copy of any asset, such as a material or a GameObject.
	/// </summary>
	public T Create<T>(T original) where T : UnityEngine.Object
	{
		return (T)Instantiate(original);
	}

	/// <summary>
	/// Fades every direct child of go in from transparent to the alpha it had.
	/// </summary>
	public void fadeInForChildren(GameObject go)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
			{
				float alpha = widget.alpha;
				widget.alpha = 0f;
				GoFlow(GoT(widget, FADE_DURATION, GoC().floatProp("alpha", alpha))).play();
				continue;
			}
			UIPanel panel = child.GetComponent<UIPanel>();
			if (panel != null)
			{
				float alpha = panel.alpha;
				panel.alpha = 0f;
				GoFlow(GoT(panel, FADE_DURATION, GoC().floatProp("alpha", alpha))).play();
			}
		}
	}

	/// <summary>
	/// Fades every direct child of go out and calls onEach once per child as its fade ends; a
	/// child with nothing to fade ends after the same time. With no children onEach is called
	/// once, so the caller still hears the end.
	/// </summary>
	public void fadeOutForChildren(GameObject go, Action<AbstractGoTween> onEach)
	{
		int count = go.transform.childCount;
		if (count == 0)
		{
			__Wait(onEach);
			return;
		}

		for (int i = 0; i < count; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			UIWidget widget = child.GetComponent<UIWidget>();
			UIPanel panel = widget == null ? child.GetComponent<UIPanel>() : null;
			if (widget == null && panel == null)
			{
				__Wait(onEach);
				continue;
			}
			object target = widget != null ? (object)widget : panel;
			GoTweenFlow flow = GoFlow(GoT(target, FADE_DURATION, GoC().floatProp("alpha", 0f)));
			flow.setOnCompleteHandler(onEach);
			flow.play();
		}
	}

	/// <summary>
	/// Calls onComplete after as long as a fade takes.
	/// </summary>
	private void __Wait(Action<AbstractGoTween> onComplete)
	{
		GoTweenChain wait = GoChain();
		wait.appendDelay(FADE_DURATION);
		wait.setOnCompleteHandler(onComplete);
		wait.play();
	}

	private void __Attach(GameObject go, GameObject parent, string name)
	{
		go.name = name;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = new Vector3(1f, 1f, 1f);
		go.layer = parent.layer;
	}
}
