/*
 * Turns a game log into rows for one player. SetData filters the log through __GetDataList, gives
 * each row camera2, and calls apply. Each item fills format templates already held in its Label1
 * and Label2 text. Label1 gets the inning, turn name, result name and skill names, with any
 * attached steal rows appended to it. Label2 gets the ps and fs skill lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SBGameListData : ListData
{
	public Camera camera;
	
	public bool turn;
	public int r1;
	public int r2;

	public int pid;

	public int d1;
	public int d2;
	public int fid;
	public int fr1;
	public int fr2;

	public int first;
	public int second;
	public int third;

	public int b1;
	public int b2;
	public int b3;

	public int sc;
	public int tsc;
	public int ot;
	public int inn;
	public string bs;
		
	public string ps;
	public string fs;
					
	public string rfs;
	public string rss;
	public string rts;
	
	public int be;
	public int pe;
	
	/// <summary>
	/// Holds the steal plays attached to this row by __GetDataList. Those nested entries are never
	/// listed themselves.
	/// </summary>
	public List<SBGameListData> steals = new List<SBGameListData>();
}   

public class SBGameListItem : ListItem<SBGameListData>
{
	protected override void SetData (SBGameListData value) {
		base.SetData (value);
		transform.FindLabel("Label1").text = __GetBody1(value);
		transform.FindLabel("Label2").text = __GetBody2(value);
		// value.camera must not be null, or this line throws.
		GetComponent<UIDragCamera>().draggableCamera = value.camera.GetComponent<UIDraggableCamera>();
	}
	
	/// <summary>
	/// The label's current text is the template: {0} inning, {1} turn name, {2} result name, {3}
	/// skill names followed by the steal lines.
	/// </summary>
	string __GetBody1(SBGameListData value) {
		string text = transform.FindLabel("Label1").text;
		string skillName = __GetSkillNameList(value.bs);
		if(value.steals.Count > 0) {
			skillName += __GetSteals(value.steals);
		}
		return string.Format(text,
			value.inn.ToString(),
			Config.GetTurnName(value.turn),
			Config.GetResultName(value.r1, value.r2, value.fr1, value.d1, value.d2),
			skillName
		);
	}
	
	/// <summary>
	/// Joins ps and fs with '&amp;' so __GetSkillNameList splits them into lines. Example: ps "A"
	/// and fs "B" give "A&amp;B". An empty ps leaves fs alone.
	/// </summary>
	string __GetBody2(SBGameListData value) {
		string text = transform.FindLabel("Label2").text;
		string skillName = value.ps;
		if(value.fs.Length > 0) {
			if(skillName.Length == 0) {
				skillName = value.fs;
			} else {
				skillName = skillName + "&" + value.fs;
			}
		}
		return string.Format(text, __GetSkillNameList(skillName));
	}
	
	/// <summary>
	/// For each steal it appends a space and the localized "bb_stl" text. It then adds rfs, rss or
	/// rts, depending on whether b1, b2 or b3 equals the owning row's pid, and ends with a line
	/// break.
	/// </summary>
	string __GetSteals(List<SBGameListData> list) {
		string text = string.Empty;
		int pid = data.pid;
		foreach(SBGameListData steal in list) {
			text += LanguageManager.SPACE + SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_stl");
			if(steal.b1 == pid) {
				text += LanguageManager.SPACE + __GetSkillNameList(steal.rfs);
			} else if(steal.b2 == pid) {
				text += LanguageManager.SPACE + __GetSkillNameList(steal.rss);
			} else if(steal.b3 == pid) {
				text += LanguageManager.SPACE + __GetSkillNameList(steal.rts);
			}
			text += LanguageManager.BR;
		} 
		return text;
	}
	
	/// <summary>
	/// Splits on '&amp;' and puts a line break between names but none after the last. Example:
	/// "X&amp;Y" becomes name(X), BR, name(Y). An empty string returns empty.
	/// </summary>
	string __GetSkillNameList(string s) {
		if(s.Length == 0) {
			return string.Empty;
		}  
		string[] array = s.Split('&');
		string text = string.Empty;
		int len = array.Length;
		int count = 0;
		foreach(string skill in array) {
			count++;
			text += __GetSkillName(skill);
			if(count == len) {
				continue;
			}
			text += LanguageManager.BR;
		}
		return text;
	}
	
	/// <summary>
	/// The first six characters are the skill id. A shorter string throws, and so does an id
	/// missing from unit_skill_active_master.
	/// </summary>
	string __GetSkillName(string skill) {
		string id = skill.Substring(0, 6);
		IDictionary skill_active = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.unit_skill_active_master["id" + id];
		return skill_active["name"] as string;
	}
}
 
public class SBGameListProvider : ItemProvider<SBGameListData, SBGameListItem>
{
	[SerializeField]
	Camera camera2;
	 
	public void SetData(int id, IDictionary data) {
		List<SBGameListData> rows = __GetDataList(id, (IList)data["log"]);
		int index = 0;
		foreach(SBGameListData row in rows) {
			row.camera = camera2;
			data_list.Add(row);
			index ++;
		}
		apply();
	} 
	 
	/// <summary>
	/// Keeps only this player's own plays. Plays with r1 4 are kept only when they are this
	/// player's steal of the matching base, and those are attached to the preceding kept entry
	/// rather than becoming rows; one with no kept entry before it becomes a row.
	/// </summary>
	List<SBGameListData> __GetDataList(int id, IList log) {
		List<SBGameListData> list = new List<SBGameListData>();
		foreach(IDictionary entry in log) {
			bool is_steal = false;
			// An entry by another player survives only as this player's steal. That means r1 is 4,
			// r2 is the steal constant for a base, and that base's runner field equals id.
			if((int)entry["pid"] != id) {
				if(((int)entry["r1"] == 4 && (int)entry["r2"] == Config.BB_1B_STL && (int)entry["b1"] == id) ||
					((int)entry["r1"] == 4 && (int)entry["r2"] == Config.BB_2B_STL && (int)entry["b2"] == id) ||
					((int)entry["r1"] == 4 && (int)entry["r2"] == Config.BB_3B_STL && (int)entry["b3"] == id)) {
					is_steal = true;
				} else {
					continue;
				}
			}
			
			// This player's own entries with r1 of 4 are dropped.
			if(!is_steal && (int)entry["r1"] == 4) {
				continue;
			}
			
			SBGameListData data = new SBGameListData();
			data.pid = id;
			data.inn = (int)entry["inn"];
			data.turn = (bool)entry["turn"];
			data.r1 = (int)entry["r1"];
			data.r2 = (int)entry["r2"];
			data.d1 = (int)entry["d1"];
			data.d2 = (int)entry["d2"];
			data.fid = (int)entry["fid"];
			data.fr1 = (int)entry["fr1"];
			data.fr2 = (int)entry["fr2"];
			data.first = (int)entry["first"];
			data.second = (int)entry["second"];
			data.third = (int)entry["third"];
			// Runner ids come from "b1" to "b3" when present, and from "b1id" to "b3id" otherwise.
			if(entry.Contains("b1")) {
				data.b1 = (int)entry["b1"];
				data.b2 = (int)entry["b2"];
				data.b3 = (int)entry["b3"];
			} else {
				data.b1 = (int)entry["b1id"];
				data.b2 = (int)entry["b2id"];
				data.b3 = (int)entry["b3id"];
			}
			data.sc = (int)entry["sc"];
			data.tsc = (int)entry["tsc"];
			// The out count is read from the "out" key.
			data.ot = (int)entry["out"];
			data.bs = entry["bs"].ToString();
			data.ps = entry["ps"].ToString();
			data.fs = entry["fs"].ToString();
			data.rfs = entry["rfs"].ToString();
			data.rts = entry["rts"].ToString();
			data.rss = entry["rss"].ToString();
			  
			if(is_steal && list.Count > 0) {
				list[list.Count - 1].steals.Add(data);
			} else {
				list.Add(data);
			}
		}  
		return list;
	}
}
