/*
 * Binds a ShopCoinListData to a list row. Awake creates a ThumbItem child from the Thumb prefab.
 * SetData fills the title, price and rest labels, draws the icon through ThumbItem.SetItem, and
 * switches the row between its sold-out and tappable states before it passes the data to the base
 * class.
 */
using UnityEngine;

public class ShopCoinListItem : ListItem<ShopCoinListData>
{
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel sub;
	[SerializeField]
	private UILabel rest;
	[SerializeField]
	private UISprite result;
	[SerializeField]
	private GameObject Thumb;
	private ThumbItem item;

	void Awake()
	{
		item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.Thumb, this.gameObject, "Thumb").GetComponent<ThumbItem>();
		item.transform.SetLocalX(-108f);
	}

	protected override void SetData(ShopCoinListData value)
	{
		this.title.text = value.name;
		this.sub.text = value.price_str;
		this.rest.text = value.rest;
		item.SetItem(value.item_type, value.item_id, value.item_cnt);
		// For a sold-out offer the result sprite is shown, SGDisableSwitcher greys the row and
		// taps are turned off.
		if (value.soldout)
		{
			result.gameObject.SetActive(true);
			GetComponent<SGDisableSwitcher>().Apply();
			GetComponent<SGTapObject>().enabled = false;
			rest.gameObject.SetActive(false);
			transform.FindGo("Sprite").SetActive(false);
		}
		else
		{
			GetComponent<SGDisableSwitcher>().Revert();
			GetComponent<SGTapObject>().enabled = true;
		}
		base.SetData(value);
	}
}
