using UnityEngine;
using System.Collections;

/// <summary>
/// The game list of LeagueGameListScene over a LeagueGameListProvider. Taps are passed on to
/// OnSelect and OnLongTap when they happen, because the scene sets them after the list is asked
/// for.
/// </summary>
public class LeagueGameListSubScene : MonoBehaviour
{
	[SerializeField]
	private LeagueGameListProvider provider;

	public LeagueGameListProvider.SelectHandler OnSelect;
	public LeagueGameListProvider.SelectHandler OnLongTap;

	public void SetHeight(int height)
	{
		provider.SetResize(height);
	}

	/// <summary>
	/// The provider keeps its old rows when it is set again, so they are removed first; in dates
	/// mode every page replaces the list.
	/// </summary>
	public void Set(IList list)
	{
		provider.clean();
		provider.onSelect = __OnSelect;
		provider.onLongTap = __OnLongTap;
		provider.Set(list);
	}

	private void __OnSelect(LeagueGameListData data)
	{
		if (OnSelect != null)
		{
			OnSelect(data);
		}
	}

	private void __OnLongTap(LeagueGameListData data)
	{
		if (OnLongTap != null)
		{
			OnLongTap(data);
		}
	}
}
