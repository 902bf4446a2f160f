// Stand-in for the Google IAB event listener component that Prime31's plug-in reports to.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GoogleIAB reports to every listener that has woken and is not destroyed, so add it as a
/// component; the events it is sent fire in its next Update.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	public Action UnableBuyItem;
	public Action<List<GooglePurchase>, List<GoogleSkuInfo>> QueryInventorySucceeded;
	public Action<GooglePurchase> PurchaseSuccessful;
	public Action<string> PurchaseCancelled;
	public Action<string> PurchaseFailed;
	public Action<GooglePurchase> ConsumeSuccessful;

	static readonly List<GoogleIABEventListener> live = new List<GoogleIABEventListener>();
	readonly List<Action<GoogleIABEventListener>> pending = new List<Action<GoogleIABEventListener>>();

	internal static List<GoogleIABEventListener> Live()
	{
		live.RemoveAll(l => l == null);
		return new List<GoogleIABEventListener>(live);
	}

	internal void Post(Action<GoogleIABEventListener> ev)
	{
		pending.Add(ev);
	}

	void Awake()
	{
		live.Add(this);
	}

	void Update()
	{
		List<Action<GoogleIABEventListener>> now = new List<Action<GoogleIABEventListener>>(pending);
		pending.Clear();
		foreach (Action<GoogleIABEventListener> ev in now)
		{
			ev(this);
		}
	}

	void OnDestroy()
	{
		live.Remove(this);
	}
}
