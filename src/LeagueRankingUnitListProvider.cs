/*
 * Turns a server list of ranking tables into rows, one per entry, each titled with its name plus
 * the localized ranking word.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LeagueRankingUnitListProvider : ListProvider<LeagueRankingUnitListData,LeagueRankingUnitListItem>
{
	public LeagueRankingUnitListProvider()
	{
	}

	public void Set(IList list)
	{
		// Appends to data_list without resetting it; index stays 0, so apply numbers the rows by
		// position.
		foreach(IDictionary el in list) {

			LeagueRankingUnitListData data = new LeagueRankingUnitListData();
			data.name = (string)el["name"] + SingletonMonoBehaviour<LanguageManager>.Instance.lang("ranking");
			data.master_id = (string)el["master_id"];
			data.unit_master_id = (string)el["unit_master_id"];
			data.list = (IList)el["list"];
			data.point_name = (string)el["point_name"];
			this.data_list.Add(data);
		}
		apply();

	}


}
