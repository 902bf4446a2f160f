/*
 * Turns campaign dictionaries into rows numbered by their position, appends them to the provider's
 * data and applies the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampaignListProvider : ListProvider<CampaignListData, CampaignListItem>
{
	public void Set(IList list) {
		int i = 0;
		foreach (IDictionary data in list) {
			CampaignListData item = new CampaignListData ();
			item.master_id = data ["master_id"].ToString ();
			item.title = data ["title"].ToString ();
			item.item_type = (int)data ["item_type"];
			item.item_id = data ["item_id"].ToString ();
			// The source key is item_cnt, and item_type and item_cnt must be boxed ints or the
			// casts throw.
			item.item_count = (int)data ["item_cnt"];
			item.index = i;
			data_list.Add (item);
			i++;
		}
		
		apply ();
	}
}
