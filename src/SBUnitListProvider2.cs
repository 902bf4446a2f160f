/*
 * Turns each row of a list of dictionaries into an SBUnitListData and appends it to the inherited
 * data_list, then calls apply once after the loop. Each entry takes its name and nickname from the
 * unit master found by the row's mid, and its integer batting and pitching counts from the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SBUnitListProvider2 : ListProvider<SBUnitListData, SBUnitListItem>
{
	public void Set(IList list)
	{
		int i = 0;

		foreach (IDictionary row in list)
		{
			SBUnitListData data = new SBUnitListData();

			Debug.Log(row["mid"].ToString());

			// The master record is looked up by the row's mid, and name and nickname come from
			// that master rather than from the row.
			data.unit = Unit.GetUnitMaster(row["mid"].ToString());

			data.name = data.unit["name"].ToString();
			data.nickname = data.unit["nickname"].ToString();

			// Each (int) cast unboxes, so it throws if the row value is missing or is boxed as any
			// other type, long included.
			data.uid = (int)row["unit_bag_id"];

			data.bat = (int)row["bat"];
			data.hit = (int)row["hit"];
			data.h1b = (int)row["1b"];
			data.h2b = (int)row["2b"];
			data.h3b = (int)row["3b"];
			data.hr = (int)row["hr"];
			data.run = (int)row["run"];
			data.rbi = (int)row["rbi"];
			data.hp = (int)row["hp"];
			data.bb = (int)row["bb"];
			data.sb = (int)row["sb"];
			data.so = (int)row["so"];
			data.f_c = (int)row["f_c"];
			data.f_o = (int)row["f_o"];
			data.p_bb = (int)row["p_bb"];
			data.p_hit = (int)row["p_hit"];
			data.p_hp = (int)row["p_hp"];
			data.p_inn = (int)row["p_inn"];
			data.p_hr = (int)row["p_hr"];
			data.p_run = (int)row["p_run"];
			data.p_so = (int)row["p_so"];

			data_list.Add(data);
			i++;
		}
		apply();
	}
}
