// Stand-in for NGUI's EventDelegate (a callback with list helpers), UIButton and UIInput.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public void Execute()
	{
		if (callback != null) callback();
	}

	// Runs a copy of the list, so handlers may change the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list.Exists(d => d != null && d.callback == callback)) return;
		list.Add(new EventDelegate(callback));
	}

	public static void Remove(List<EventDelegate> list, Callback callback)
	{
		list.RemoveAll(d => d != null && d.callback == callback);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// NGUI's camera sends OnClick to the tapped object; the button then runs its onClick list.
	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}
