using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trail behind the ball: its children are placed on the ball's latest positions, the first
/// child on the newest, each fainter than the one before.
/// </summary>
public class SGTrail : MonoBehaviour
{
	private List<Vector3> points = new List<Vector3>();

	/// <summary>
	/// Takes the ball's position for this frame.
	/// </summary>
	public void Sync(float x, float y)
	{
		int count = transform.childCount;
		points.Insert(0, new Vector3(x, y, 0f));
		if (points.Count > count)
		{
			points.RemoveRange(count, points.Count - count);
		}

		for (int i = 0; i < points.Count; i++)
		{
			Transform child = transform.GetChild(i);
			child.localPosition = points[i];
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.alpha = 1f - (float)i / count;
			}
		}
	}
}
