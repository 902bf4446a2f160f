using UnityEngine;

/// <summary>
/// Waits for the player: after delay seconds a tap calls the callback, and with no tap it is
/// called anyway once wait seconds have passed since Set. The callback runs once.
/// </summary>
public class SGDelayOrTap : MonoBehaviour
{
	private EventDelegate.Callback callback;
	private float delay;
	private float wait;
	private float time;

	public void Set(float delay, float wait, EventDelegate.Callback callback)
	{
		this.delay = delay;
		this.wait = wait;
		this.callback = callback;
		time = 0f;
	}

	void Update()
	{
		if (callback == null)
		{
			return;
		}

		time += Time.deltaTime;
		bool tapped = time >= delay && Input.GetMouseButtonDown(0);
		if (tapped || time >= wait)
		{
			// Cleared before the call, so the callback may Set again.
			EventDelegate.Callback cb = callback;
			callback = null;
			cb();
		}
	}
}
