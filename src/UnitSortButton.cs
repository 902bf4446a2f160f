using UnityEngine;

/// <summary>
/// Sort button of the unit lists, the unit counterpart of EquipSortButton.
/// </summary>
public class UnitSortButton : MonoBehaviour
{
	public delegate void Sorting(TileListData.SORT sort);
	public Sorting OnSorting;
	private int index;

	public void Tap()
	{
		// index cycles 0→1→2→3→0, which maps to NEW, CHARA, ATTR, RHEA and back to NEW.
		index++;
		if (index > 3)
		{
			index = 0;
		}
		TileListData.SORT s = GetSort(index);
		if (OnSorting != null)
		{
			OnSorting(s);
		}
	}

	public void ChangeText(TileListData.SORT sort)
	{
		transform.FindLabel("Label").text = GetText(sort);
		// Keeps index in step with the shown sort, including one restored from the saved choice.
		this.index = GetIndex(sort);
	}

	private int GetIndex(TileListData.SORT sort)
	{
		if (sort == TileListData.SORT.CHARA)
		{
			return 1;
		}

		if (sort == TileListData.SORT.ATTR)
		{
			return 2;
		}

		if (sort == TileListData.SORT.RHEA)
		{
			return 3;
		}

		return 0;
	}

	private TileListData.SORT GetSort(int index)
	{
		if (index == 1)
		{
			return TileListData.SORT.CHARA;
		}

		if (index == 2)
		{
			return TileListData.SORT.ATTR;
		}

		if (index == 3)
		{
			return TileListData.SORT.RHEA;
		}

		return TileListData.SORT.NEW;
	}

	private string GetText(TileListData.SORT sort)
	{
		LanguageManager lang = SingletonMonoBehaviour<LanguageManager>.Instance;
		if (sort == TileListData.SORT.CHARA)
		{
			return lang.lang("unit_sort_chara");
		}

		if (sort == TileListData.SORT.ATTR)
		{
			return lang.lang("unit_sort_attr");
		}

		if (sort == TileListData.SORT.RHEA)
		{
			return lang.lang("unit_sort_rhea");
		}

		return lang.lang("unit_sort_new");
	}
}
