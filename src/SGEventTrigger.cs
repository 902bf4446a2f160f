/*
 * Callbacks are kept in a list per event and run in the order they were added; NGUI's OnClick
 * message fires them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs callbacks on the NGUI events that reach this object.
/// </summary>
public class SGEventTrigger : MonoBehaviour
{
	public enum Event
	{
		OnClick,
	}

	private Dictionary<Event, List<EventDelegate.Callback>> callbacks = new Dictionary<Event, List<EventDelegate.Callback>>();

	/// <summary>
	/// Adding the same callback twice makes it run twice per event.
	/// </summary>
	public void Add(Event e, EventDelegate.Callback callback)
	{
		if (!callbacks.ContainsKey(e))
		{
			callbacks[e] = new List<EventDelegate.Callback>();
		}
		callbacks[e].Add(callback);
	}

	void OnClick()
	{
		__Fire(Event.OnClick);
	}

	private void __Fire(Event e)
	{
		if (!callbacks.ContainsKey(e))
		{
			return;
		}
		// Loops over a copy, so a callback that calls Add does not break the loop; the new
		// callback runs from the next event on.
		foreach (EventDelegate.Callback callback in callbacks[e].ToArray())
		{
			callback();
		}
	}
}
