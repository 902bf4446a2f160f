/*
 * Holds a player's league state read from dictionaries and formats pitching and batting figures as
 * strings. SetData and SetCommonData both copy the known keys into fields, but only SetData keeps
 * the whole dictionary for later GetParam lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class LeagueData
{
	public bool league_entry_status;
	public bool league_entry_next;
	public IDictionary league_data;
	public IDictionary league_summary;
	public IList league_game_list;
	public int league_active_deck;
	public IDictionary league_schedule;
	private IDictionary res;

	public LeagueData()
	{
	}

	public void SetData(IDictionary data)
	{
		SetData__(data);
		this.res = data;
	}

	public void SetCommonData(IDictionary data)
	{
		SetData__(data);
	}

	/// <summary>
	/// Each key is optional, and an absent key leaves its field as it was. Flags arrive as boxed
	/// ints where 1 means true, and the unboxing casts need values boxed as int exactly.
	/// </summary>
	private void SetData__(IDictionary data)
	{
		if (data.Contains("league_entry_status")) {
			this.league_entry_status = (int)data["league_entry_status"] == 1;
		}
		if (data.Contains("league_data")) {
			this.league_data = (IDictionary)data["league_data"];
		}
		if (data.Contains("league_summary")) {
			this.league_summary = (IDictionary)data["league_summary"];
		}
		if (data.Contains("league_game_list")) {
			this.league_game_list = (IList)data["league_game_list"];
		}
		if (data.Contains("league_active_deck")) {
			this.league_active_deck = (int)data["league_active_deck"];
		}
		if (data.Contains("league_schedule")) {
			league_schedule = (IDictionary)data["league_schedule"];
		}
		if (data.Contains("league_entry_next")) {
			league_entry_next = (int)data["league_entry_next"] == 1;
		}
	}

	public T GetParam<T>(string key)
	{
		if (res.Contains(key)) {
			return (T)res[key];
		}
		return default(T);
	}

	/// <summary>
	/// Computes run * 27 / (inn * 3), which equals run * 9 / inn; e.g. inn 18 and run 4 give 108 /
	/// 54 = "2.00". Zero in either argument gives "0.00".
	/// </summary>
	public string GetPitAvg(int inn, int run)
	{
		if (inn == 0) return "0.00";
		if (run == 0) return "0.00";
		return ((run * 9f * 3f) / (inn * 3f)).ToString("F2");
	}

	public string GetBatAvg(int bat, int hit, int bb_hp)
	{
		// bb_hp at-bats are taken out of bat first; e.g. 10 at-bats, 1 excluded, 3 hits gives 3/9 =
		// ".333".
		bat = bat - bb_hp;
		if (bat == 0) return "0.00";
		if (bat == hit) return "1.00";
		string avg = ((float)hit / (float)bat).ToString("F3");
		return avg.Substring(1);
	}
}
