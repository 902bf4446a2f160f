/*
 * Converts a server match list into LeagueGameListData rows and builds them. Each captain entry is
 * reduced to a master id and level and merged with its unit master so the tile can show it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LeagueGameListProvider : ListProvider<LeagueGameListData,LeagueGameListItem>
{

	public LeagueGameListProvider()
	{

	}

	public void Set(IList list )
	{
		this.resetData();


		int i = 0;

		foreach( IDictionary el in list ) {

			LeagueGameListData data = new LeagueGameListData();
			data.name1 = el["name1"].ToString();
			data.name2 = el["name2"].ToString();

			// Indices run 0, 1, 2 in server order.
			data.index = i;
			data.id = el["queue_id"].ToString();
			data.is_play = (bool)el["is_play"];
			data.is_finish = (bool)el["is_finish"];
			data.turn = (bool)el["turn"];
			data.user_id = el["user_id"].ToString();
			// These unboxing casts throw if s1, s2 or hour arrive as a type other than int.
			data.score1 = (int)el["s1"];
			data.score2 = (int)el["s2"];
			data.log = (IDictionary)el["game"];
			data.captain = GetCaptain((IDictionary)el["captain"]);
			data.hour = (int)el["hour"];
			data.stadium = el["stadium"].ToString();
			
			this.data_list.Add(data);

			i++;
		}

		this.apply();
		// Flags the grid to lay its children out again on its next update.
		gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	IDictionary GetCaptain(IDictionary captain)
	{

		Dictionary<string,object> hash = new Dictionary<string,object>();
		hash.Add("master_id",captain["mid"]);
		hash.Add("level",(int)captain["lv"]);
		// Adds the unit master fields for the id stored under master_id.
		Unit.MergeUnitMaster(hash,"master_id");
		return hash;
	}

}
