// Stand-in for NGUI's layout and scrolling parts UIPanel, UIDrawCall.Clipping, UIRoot, UIGrid, UIScrollView, UIScrollBar, UIDragScrollView, UIDragCamera and UIDraggableCamera.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping;
	public Vector2 clipOffset;
	public Rect clipRect;

	public void SetRect(float x, float y, float width, float height)
	{
		clipRect = new Rect(x, y, width, height);
	}

	// Rebuilds the panel's draw calls in NGUI; nothing is drawn here.
	public void Refresh()
	{
	}
}

public class UIDrawCall
{
	public enum Clipping { None, ConstrainButDontClip }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return manualHeight; }
	}
}

// Lays its active children out in one column, cellHeight apart, in child order or by x when sorted horizontally.
public class UIGrid : MonoBehaviour
{
	public enum Sorting { None, Horizontal }

	public Sorting sorting;
	public bool repositionNow;
	public float cellHeight = 200f;

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Horizontal)
		{
			List<Transform> order = new List<Transform>(list);
			list.Sort((a, b) => a.localPosition.x != b.localPosition.x ? a.localPosition.x.CompareTo(b.localPosition.x) : order.IndexOf(a) - order.IndexOf(b));
		}
		for (int i = 0; i < list.Count; i++)
		{
			list[i].localPosition = new Vector3(0f, -i * cellHeight, list[i].localPosition.z);
		}
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	// No drag input reaches the stand-in, so the view is never being dragged.
	public bool isDragging
	{
		get { return false; }
	}
}

public class UIScrollBar : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView { get; set; }
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera { get; set; }
}

public class UIDraggableCamera : MonoBehaviour
{
}
