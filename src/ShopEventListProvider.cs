/*
 * Shows TileListData as ThumbItems. Each tile's tag must hold a ShopEventListData, whose master_id
 * and need_cnt draw an event item before the base setup runs.
 */
using UnityEngine;

public class ShopEventListProvider : ListProvider<TileListData, ThumbItem>
{
	void Start () {
	
	}

	override protected ThumbItem setItemProperty(ThumbItem item, TileListData data)
	{
		ShopEventListData shop_data = (ShopEventListData)data.tag;
		item.SetItem(Config.ITEM_TYPE_EVENT, shop_data.master_id, shop_data.need_cnt);
		return base.setItemProperty(item, data);
	}
}
