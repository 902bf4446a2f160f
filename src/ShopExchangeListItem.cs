/*
 * Binds a ShopExchangeListData to a list row. Awake creates the ThumbItem child, and SetData fills
 * the labels, shows the offer's icon sprite and toggles rest_bg.
 */
using UnityEngine;

public class ShopExchangeListItem : ListItem<ShopExchangeListData>
{
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel sub;
	[SerializeField]
	private UILabel rest;
	[SerializeField]
	private GameObject Thumb;
	[SerializeField]
	private GameObject rest_bg;
	private ThumbItem item;

	void Awake()
	{
		item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(this.Thumb, this.gameObject, "Thumb").GetComponent<ThumbItem>();
		item.transform.SetLocalX(-108f);
	}

	protected override void SetData(ShopExchangeListData value)
	{
		this.title.text = value.name;
		this.sub.text = value.price_str;
		this.rest.text = value.rest;
		// The icon is a sprite name in the Currency atlas, so no item-type dispatch happens here.
		item.SetSprite(value.icon);
		// rest_bg shows only for an offer with a rest text.
		if (value.rest != string.Empty)
		{
			rest_bg.SetActive(true);
		}
		else
		{
			rest_bg.SetActive(false);
		}
		base.SetData(value);
	}
}
