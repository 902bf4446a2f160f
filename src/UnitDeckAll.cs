using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every deck of the player, one page each in a paging view. A page holds the tiles "Tile1" to
/// "Tile10" (a deck entry sits on the tile of its "no"; tile 10 is the helper's) and beside them
/// the position labels "P1" to "P10".
/// </summary>
public class UnitDeckAll : MonoBehaviour
{
	public delegate void DeckCallback(int deck);
	public delegate void TileItemCallback(IDictionary unit, TileListItem item);
	public delegate TileListData TileDataCallback(IDictionary unit, TileListData data);

	// 1ページのスロット数(9人+助っ人)
	private const int SLOT_MAX = 10;

	public SGPagingView sv;

	/// <summary>
	/// Called once per page after its tiles are set, with the zero-based deck index.
	/// </summary>
	public DeckCallback OnDeckCallback;
	/// <summary>
	/// Called for each tile after its data is set.
	/// </summary>
	public TileItemCallback OnTileItemCallback;
	/// <summary>
	/// May change the tile data before it is set on the tile.
	/// </summary>
	public TileDataCallback OnTileDataCallback;
	public ListItem<TileListData>.SelectHandler OnSelect;
	public ListItem<TileListData>.SelectHandler OnLongTap;

	private List<GameObject> pages = new List<GameObject>();

	/// <summary>
	/// The scene's "Deck0" is the first page, and later decks clone it one screen width apart. The
	/// page list is rebuilt so the pager can be set up on it afterwards.
	/// </summary>
	public void SetDeckAll()
	{
		IList decks = SingletonMonoBehaviour<DataManager>.Instance.unit_deck;
		GameObject first = sv.transform.FindGo("Deck0");

		pages.Clear();
		sv.page_list.Clear();
		for (int i = 0; i < decks.Count; i++)
		{
			GameObject page = first;
			if (i > 0)
			{
				page = SingletonMonoBehaviour<Factory>.Instance.createGameObject(first, sv.gameObject, "Deck" + i.ToString());
			}
			page.transform.SetLocalX(i * SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
			pages.Add(page);
			sv.page_list.Add(page);
		}

		// Tiles are filled in a second pass, after every clone is made from the still empty first
		// page.
		for (int i = 0; i < decks.Count; i++)
		{
			IList deck = (IList)decks[i];
			for (int j = 0; j < SLOT_MAX; j++)
			{
				if (j < deck.Count)
				{
					SetTileItem(i, j, (IDictionary)deck[j]);
				}
				else
				{
					// The helper's tile stays hidden until a caller sets it.
					GetTile(i, j, null).gameObject.SetActive(false);
				}
			}
			if (OnDeckCallback != null)
			{
				OnDeckCallback(i);
			}
		}
	}

	public GameObject GetDeckObject(int deck)
	{
		return pages[deck];
	}

	/// <summary>
	/// slot is the index in the deck list, which taps report back as the data's index; 9 is the
	/// helper.
	/// </summary>
	public void SetTileItem(int deck, int slot, IDictionary unit)
	{
		TileListItem tile = GetTile(deck, slot, unit);
		tile.gameObject.SetActive(true);

		TileListData data = new TileListData();
		data.data = unit;
		data.index = slot;
		if (OnTileDataCallback != null)
		{
			data = OnTileDataCallback(unit, data);
		}
		tile.data = data;
		tile.index = slot;
		tile.onClick = __OnSelect;
		tile.onLongTap = __OnLongTap;

		if (OnTileItemCallback != null)
		{
			OnTileItemCallback(unit, tile);
		}
	}

	/// <summary>
	/// A deck entry sits on the tile of its "no"; an entry without one, the helper, on the tile of
	/// its slot number.
	/// </summary>
	private TileListItem GetTile(int deck, int slot, IDictionary unit)
	{
		string no = (unit != null && unit.Contains("no")) ? unit["no"].ToString() : (slot + 1).ToString();
		return pages[deck].transform.Find<TileListItem>("Tile" + no);
	}

	// The handlers are read at tap time, since callers set them after SetDeckAll.
	private void __OnSelect(TileListData data)
	{
		if (OnSelect != null)
		{
			OnSelect(data);
		}
	}

	private void __OnLongTap(TileListData data)
	{
		if (OnLongTap != null)
		{
			OnLongTap(data);
		}
	}
}
