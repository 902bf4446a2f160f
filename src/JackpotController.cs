using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The prize wheel "Jackpot/wheelcon/wheel". Its slots items/item_0 … item_{N-1} sit round it
/// clockwise, 360/N degrees apart, item_0 under the pointer at rest. The wheel turns until
/// wheelStop, then slows down over a little more than one turn so that slot resultIndex ends under
/// the pointer, and calls Finish.
/// </summary>
public class JackpotController : MonoBehaviour
{
	// Degrees per second at full speed, and the seconds the wheel takes to speed up and to stop.
	private const float SPEED = 720f;
	private const float SPEED_UP_TIME = 0.5f;
	private const float STOP_TIME = 2.5f;
	// Seconds between coming to rest and Finish.
	private const float FINISH_DELAY = 0.5f;

	public int resultIndex;
	public EventDelegate.Callback Finish;

	private enum STATE
	{
		IDLE,
		SPIN,
		STOP,
		DONE
	}

	private STATE state = STATE.IDLE;
	private Transform wheel;
	private int count = 0;
	private float angle = 0;
	private float time = 0;
	private float stop_from = 0;
	private float stop_distance = 0;

	/// <summary>
	/// Counts the slots (the scene has filled them by now) and sets the wheel at rest.
	/// </summary>
	public void Init()
	{
		wheel = transform.Find("Jackpot/wheelcon/wheel");
		count = wheel.Find("items").childCount;
		angle = 0;
		state = STATE.IDLE;
		wheel.localEulerAngles = new Vector3(0f, 0f, angle);
	}

	public void wheelStart()
	{
		if (state != STATE.IDLE)
		{
			return;
		}
		state = STATE.SPIN;
		time = 0;
		SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopSE(SoundManager.SE_LIST.JACKPOT_LOTE, 0f);
	}

	/// <summary>
	/// The wheel turns by negative angles (clockwise), so slot i is under the pointer at -360*i/N.
	/// The stop covers at least one more turn and eases out from the current speed.
	/// </summary>
	public void wheelStop()
	{
		if (state != STATE.SPIN)
		{
			return;
		}
		state = STATE.STOP;
		time = 0;
		float target = count == 0 ? 0 : -360f * resultIndex / count;
		float distance = Mod(angle - target, 360f);
		stop_from = angle;
		stop_distance = distance + 360f;
	}

	void Update()
	{
		if (state == STATE.SPIN)
		{
			time += Time.deltaTime;
			float speed = SPEED * Math.Min(1f, time / SPEED_UP_TIME);
			angle -= speed * Time.deltaTime;
			wheel.localEulerAngles = new Vector3(0f, 0f, Mod(angle, 360f));
		}
		else if (state == STATE.STOP)
		{
			time += Time.deltaTime;
			float t = Math.Min(1f, time / STOP_TIME);
			// Quadratic ease out: the speed falls to zero as t reaches 1.
			angle = stop_from - stop_distance * (1f - (1f - t) * (1f - t));
			wheel.localEulerAngles = new Vector3(0f, 0f, Mod(angle, 360f));
			if (t >= 1f)
			{
				state = STATE.DONE;
				SingletonMonoBehaviour<SoundManager>.Instance.StopSE();
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_LIST.JACKPOT_LOTE_STOP, 0f);
				Invoke("__Finish", FINISH_DELAY);
			}
		}
	}

	private void __Finish()
	{
		if (Finish != null)
		{
			Finish();
		}
	}

	private static float Mod(float a, float b)
	{
		float r = a % b;
		return r < 0 ? r + b : r;
	}
}
