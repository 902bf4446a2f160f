using UnityEngine;
using System.Collections;

/// <summary>
/// Date pager of LeagueGameListScene: shows the current date, hides the previous and next buttons
/// at the ends, and reports the new page through OnPage.
/// </summary>
public class LeagueGameListNavigation : MonoBehaviour
{
	public delegate void PageHandler(int page);

	public PageHandler OnPage;

	[SerializeField]
	private UILabel date;
	[SerializeField]
	private GameObject prev;
	[SerializeField]
	private GameObject next;

	private IList dates;
	private int current;

	public void SetNav(IList dates, int current)
	{
		this.dates = dates;
		this.current = current;
		__Refresh();
	}

	public void OnPrev()
	{
		if (current <= 0)
		{
			return;
		}
		__Change(current - 1);
	}

	public void OnNext()
	{
		if (current >= dates.Count - 1)
		{
			return;
		}
		__Change(current + 1);
	}

	private void __Change(int page)
	{
		current = page;
		__Refresh();
		if (OnPage != null)
		{
			OnPage(current);
		}
	}

	private void __Refresh()
	{
		date.text = dates[current].ToString();
		prev.SetActive(current > 0);
		next.SetActive(current < dates.Count - 1);
	}
}
