using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A horizontally paged scroll view: the pages of page_list sit one root width apart, and the
/// view shows one page at a time. Its pager and arrow are set up by the caller, which also
/// updates them from the page callback.
/// </summary>
public class SGPagingView : MonoBehaviour
{
	public delegate void OnFinish(int page);

	public List<GameObject> page_list = new List<GameObject>();
	public SGPager pager;
	public SGPagingArrow arrow;

	private OnFinish callback;
	private int page;

	/// <summary>
	/// Lays the pages out from x=0 one root width apart, shows startPage and reports it to cb
	/// (which may be null), kept to report each later page change too: the deck scenes take their
	/// current deck and its name from this call.
	/// </summary>
	public void InitPaging(OnFinish cb, int startPage)
	{
		callback = cb;
		int width = SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth;
		for (int i = 0; i < page_list.Count; i++)
		{
			page_list[i].transform.SetLocalX(i * width, false);
		}
		__Move(startPage);
		if (callback != null)
		{
			callback(page);
		}
	}

	/// <summary>
	/// Turns to the next page; the right arrow's handler.
	/// </summary>
	public void Next()
	{
		__Turn(page + 1);
	}

	/// <summary>
	/// Turns to the previous page; the left arrow's handler.
	/// </summary>
	public void Prev()
	{
		__Turn(page - 1);
	}

	/// <summary>
	/// Pages past either end are not turned to.
	/// </summary>
	private void __Turn(int to)
	{
		if (to < 0 || to >= page_list.Count)
		{
			return;
		}
		__Move(to);
		if (callback != null)
		{
			callback(page);
		}
	}

	/// <summary>
	/// Scrolls the content so that page to fills the clipped area, as NGUI scroll views move:
	/// the view goes left by the page's x and its clip offset right by the same.
	/// </summary>
	private void __Move(int to)
	{
		page = to;
		float x = page * SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth;
		transform.SetLocalX(-x, false);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipOffset = new Vector2(x, panel.clipOffset.y);
		}
	}
}
