/*
 * Measures the real-time frame rate, unaffected by time scale: Update counts frames and, once more
 * than half a second has passed, divides the count by the elapsed seconds; OnGUI shows the latest
 * value to two decimals.
 */
using UnityEngine;

public class SsFpsCounter : MonoBehaviour
{
	public void Start()
	{
		this.lastInterval = Time.realtimeSinceStartup;
		this.frames        = 0;
	}
 
	
	
	
	public void OnGUI()
	{
		GUILayout.Label (""+fps.ToString ("f2"));
	}
	
	
	
	
	
	
	public void Update()
	{
		++this.frames;
		float timeNow = Time.realtimeSinceStartup;
		
		if (timeNow > this.lastInterval + this.updateInterval)
		{
			this.fps = this.frames / (float)(timeNow - this.lastInterval);
			this.frames = 0;
			this.lastInterval = timeNow;
		}
	}
	
	
	private double lastInterval;
	
	private int frames;
	
	private float fps;
	
	private float updateInterval = 0.5f;
}
