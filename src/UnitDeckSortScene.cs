/*
 * Lists one deck's units and lets two successive taps exchange their places in the order.
 */
using UnityEngine;
using System.Collections;

public class UnitDeckSortScene : ListSceneObject<UnitSortListProvider, TileListData, UnitSortListItem> {
	
	protected int deck_number;
	protected IList deck;

	public GameObject ListSelected;
	/// <summary>
	/// List index of the first-tapped item, or -1 when none is picked.
	/// </summary>
	protected int _selected = -1;

	// Use this for initialization
	void Start () {
		deck_number = getParam<int>("deck_number");
		is_hide_footer = true;
		is_back_btn = true;

		deck = (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
		provider.SetDeck(deck);
		provider.onLongTap = onLongTap;
		OnStart();
	}

	public override bool backScene()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckScene", SGUtil.Hash("deck_number", deck_number), true);
		return false;
	}

	protected void onLongTap(TileListData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDetailScene", SGUtil.Hash("data", data.data), true);
	}

	protected override void onSelect(TileListData data)
	{
		TileListItem item = (TileListItem)data.view;
		GameObject parent = item.transform.parent.gameObject;

		if(_selected < 0)
		{
			_selected = data.index;

			GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(ListSelected, parent, "Selected");
			go.transform.SetLocalScaleXY(0.5f, 0.5f);
			return;
		}

		// The marker is found through item_list at the stored index, so it is removed even when
		// the second tap lands on another item.
		Destroy(provider.item_list[_selected].gameObject.transform.Find("Selected").gameObject);
		int old_index = _selected;
		_selected = -1;

		if(old_index == data.index)
		{
			return;
		}

		// The two items exchange their index and order values, then the provider re-sorts the list
		// to show the new order.
		int before_index = data.index;
		provider.getItem(old_index).index = data.index;
		provider.getItem(old_index).SetOrder(data.index);
		provider.getItem(before_index).index = old_index;
		provider.getItem(before_index).SetOrder(old_index);
		provider.sort();
	}
}
