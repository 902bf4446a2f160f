/*
 * Stretches the object vertically while it is dragged down, and fires OnTrigger on release if the
 * stretch passed 2.
 */
using UnityEngine;

public class PullObject : MonoBehaviour
{
	private float dy;
	public EventDelegate.Callback OnTrigger;

	// Use this for initialization
	void Start()
	{
	}

	void OnDrag(Vector2 delta)
	{
		dy += delta.y;
		// For example, dy of -50 gives scale 2, so release must come past 50 units down; -100
		// reaches the cap of 3.
		float scale = (1f - dy / 50f);
		if (scale > 3)
		{
			scale = 3;
		}
		transform.SetLocalScaleY(scale);
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			return;
		}
		if (transform.localScale.y > 2)
		{
			if (OnTrigger != null)
			{
				OnTrigger();
			}
		}
		transform.SetLocalScaleY(1);
		dy = 0;
	}

	// Update is called once per frame
	void Update()
	{
	}
}
