/*
 * Turns server ranking entries into rows and gives every row the same point format string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;


public class LeagueRankingListProvider : ListProvider<LeagueRankingListData,LeagueRankingListItem>
{

	public LeagueRankingListProvider()
	{

	}

	public void Set(string entity , IList list)
	{
		// Entries are added to the existing data_list, which is not reset here, and apply then
		// builds rows for the whole list.
		foreach(IDictionary el in list) {
			LeagueRankingListData data = new LeagueRankingListData();
			data.captain = (IDictionary)el["captain"];
			data.user_id = el["user_id"].ToString();
			data.point = el["point"].ToString();
			data.rank = (int)el["rank"];
			data.name = (string)el["name"];
			data.entity = entity;
			this.data_list.Add(data);
		}

		this.apply();

	}

}
