/*
 * applyList rebuilds the exchange rows from list: it returns while list is null, and otherwise
 * resets the data, adds one entry per dictionary row and refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopExchangeListProvider : ListProvider<ShopExchangeListData, ShopExchangeListItem>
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
			ShopExchangeListData data = new ShopExchangeListData();
			data.SetData(row);

			this.data_list.Add(data);
		}
		refresh();
	}
}
