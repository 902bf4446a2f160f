/*
 * After delay seconds, moves the local position back and forth on y (PINGPON) or x (PINGPONX) by
 * value, using duration, ease and loop.
 */
using UnityEngine;

public class SGAnimator : MonoBehaviour
{
	public enum TYPE
	{
		PINGPON,
		PINGPONX,
	}

	public TYPE type;

	public float duration;
	public GoEaseType ease;
	public float delay = 0.3f;
	public float value = 2;
	public int loop = -1;

	// Use this for initialization
	void Start ()
	{
		if (type == TYPE.PINGPON)
		{
			Invoke("pinpon", delay);
		}
		if (type == TYPE.PINGPONX)
		{
			Invoke("pinponx", delay);
		}
	}

	private void pinpon(){
		// The true flag makes value an offset from the current position, so the object swings
		// between its start and start plus value.
		Go.to (transform, duration, Factory.GoC().vector3YProp("localPosition", value, true).setIterations(loop, GoLoopType.PingPong).setEaseType(ease));
	}
	private void pinponx(){
		Go.to (transform, duration, Factory.GoC().vector3XProp("localPosition", value, true).setIterations(loop, GoLoopType.PingPong).setEaseType(ease));
	}
}
