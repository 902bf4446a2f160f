/*
 * Tracks server time by pairing a server timestamp with the local clock at InitTime, so time
 * checks use now plus Elapsed. It also measures the time since login against a server-given
 * boundary, and calls the registered tick callbacks every frame after InitTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimeManager : SingletonMonoBehaviour<TimeManager>
{
	public delegate void OnTick();

	protected float current;
	protected int from_next_day;
	protected bool is_tick = false;
	protected List<OnTick> onTicks;
	private int tomorrow_time = 0;
	public int now = 0;
	private DateTime _login_time;
	protected DateTime _now;

	void Awake()
	{
	}

	public void SetLoginTime(IDictionary data)
	{
		if (!data.Contains("tomorrow")) return;
		this.tomorrow_time = (int)data["tomorrow"];
		this._login_time = DateTime.Now;
	}

	public string GetLoginTime()
	{
		return this._login_time.Second.ToString();
	}


	public void InitTime(int now)
	{
		this.now = now;
		this._now = DateTime.Now;
		this.is_tick = true;
		// Each call starts a fresh list, dropping any callbacks added earlier.
		this.onTicks = new List<OnTick>();
	}

	public void AddTick(OnTick onTick)
	{
		onTicks.Add(onTick);
	}

	public void RemoveTick(OnTick onTick)
	{
		onTicks.Remove(onTick);
	}

	public bool IsValidTimer(int start, int end)
	{
		// Both bounds are exclusive; with now 1000, start 1010 and end 1100, this holds while
		// Elapsed is from 11 to 99.
		return Elapsed() > start - now && Elapsed() < end - now;
	}

	public bool IsValidStart(int start)
	{
		return Elapsed() > start - now;
	}

	public bool IsTomorrow()
	{
		return (DateTime.Now - _login_time).TotalSeconds > tomorrow_time;
	}

	public string GetDebug()
	{
		return "t=" + (DateTime.Now - _login_time).TotalSeconds + " tmr=" + tomorrow_time;
	}

	public int Elapsed()
	{
		return (int)(DateTime.Now - _now).TotalSeconds;
	}

	void Update()
	{
		if (!is_tick) return;
		if (onTicks == null) return;
		foreach (OnTick onTick in onTicks) {
			onTick();
		}
	}
}
