/*
 * Row that shows one ranking table: a title, a fixed set of record views filled from the entry
 * list, and a unit image loaded on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class LeagueRankingUnitListData : ListData
{
	public string name;
	public string unit_master_id;
	public string point_name;
	public string master_id;
	public IList list;
	public LeagueRankingUnitListData()
	{

	}
}

public class LeagueRankingUnitListItem : ListItem<LeagueRankingUnitListData>
{
	[SerializeField] UILabel title;
	[SerializeField] UITexture texture;
	[SerializeField] List<LeagueRankingUnitRecord> list;

	protected override void SetData(LeagueRankingUnitListData value )
	{
		base.SetData(value);
		texture.gameObject.SetActive(false);
		title.text = value.name;

		int i = 0;
		foreach(LeagueRankingUnitRecord record in list) {
			// Record views beyond the entry count are left as they were, e.g. 3 views and 2
			// entries leave the third one untouched.
			if( value.list.Count <= i ) continue;
			record.SetData( (IDictionary) value.list[i] , value.point_name );
			i++;
		}

		// The texture stays hidden until loading completes, and nothing is loaded for an empty id.
		if(value.unit_master_id != string.Empty ) {
			Unit.LoadImg(texture , value.unit_master_id , Complete );
		}
	}

	private void Complete()
	{
		texture.gameObject.SetActive(true);
	}

}
