using UnityEngine;

/// <summary>
/// The indicator shown while a request is waiting: it pulses while playing and is hidden
/// otherwise. Play and Stop may be called any number of times.
/// </summary>
public class SleepLoading : MonoBehaviour
{
	private GoTween pulse;
	private Vector3 scale;

	void Awake()
	{
		scale = transform.localScale;
		gameObject.SetActive(false);
	}

	public void Play()
	{
		if (pulse != null)
		{
			return;
		}
		gameObject.SetActive(true);
		pulse = Go.to(transform, 0.5f, Factory.GoC().scale(scale.x * 1.2f).setIterations(-1, GoLoopType.PingPong));
	}

	public void Stop()
	{
		if (pulse != null)
		{
			pulse.destroy();
			pulse = null;
		}
		transform.localScale = scale;
		gameObject.SetActive(false);
	}
}
