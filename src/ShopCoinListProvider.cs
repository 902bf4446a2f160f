/*
 * applyList rebuilds the coin-shop rows from list: it returns at once while list is null, and
 * otherwise resets the data, adds one entry per row and refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopCoinListProvider : ListProvider<ShopCoinListData, ShopCoinListItem>
{
	public IList list;

	public void applyList()
	{
		if (this.list == null)
		{
			return;
		}

		resetData();
		foreach (IDictionary row in  this.list)
		{
			ShopCoinListData data = new ShopCoinListData();
			data.SetData(row);

			this.data_list.Add(data);
		}
		refresh();
	}
}
