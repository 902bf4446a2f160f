using UnityEngine;

/// <summary>
/// The fireworks behind the victory banner: every child is a SpriteStudio burst, started one after
/// another and then looping. The sound is played by GameResult.
/// </summary>
public class FireworksController : MonoBehaviour
{
	// Seconds between the starts of two bursts.
	private const float INTERVAL = 0.3f;

	private int next = -1;
	private float wait = 0;

	public void Play()
	{
		next = 0;
		wait = 0;
	}

	void Update()
	{
		if (next < 0)
		{
			return;
		}
		if (next >= transform.childCount)
		{
			next = -1;
			return;
		}
		wait -= Time.deltaTime;
		if (wait > 0)
		{
			return;
		}
		wait = INTERVAL;
		SSObject burst = transform.GetChild(next).GetComponent<SSObject>();
		if (burst != null)
		{
			burst.PlayLoop();
		}
		next++;
	}
}
