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
	
	public List<SBGameListData> steals = new List<SBGameListData>();
}   

public class SBGameListItem : ListItem<SBGameListData>
{
	protected override void SetData (SBGameListData value) {
		base.SetData (value);
		transform.FindLabel("Label1").text = __GetBody1(value);
		transform.FindLabel("Label2").text = __GetBody2(value);
		GetComponent<UIDragCamera>().draggableCamera = value.camera.GetComponent<UIDraggableCamera>();
	}
	
	string __GetBody1(SBGameListData value) {
		// The label's prefab text is used as a format string with {0} inning, {1} turn, {2} result
		// and {3} skills. Format is run only once per row.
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
	
	string __GetBody2(SBGameListData value) {
		string text = transform.FindLabel("Label2").text;
		// Combines the pitcher and fielder skill lists with "&", e.g. "a" and "b" give "a&b".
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
	
	string __GetSteals(List<SBGameListData> list) {
		string text = string.Empty;
		int b1 = data.pid;
		foreach(SBGameListData i in list) {
			text += LanguageManager.SPACE + SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_stl");
			// Picks the runner-skill list matching the base this player started on.
			if(i.b1 == b1) {
				text += LanguageManager.SPACE + __GetSkillNameList(i.rfs);
			} else if(i.b2 == b1) {
				text += LanguageManager.SPACE + __GetSkillNameList(i.rss);
			} else if(i.b3 == b1) {
				text += LanguageManager.SPACE + __GetSkillNameList(i.rts);
			}
			text += LanguageManager.BR;
		} 
		return text;
	}
	
	string __GetSkillNameList(string s) {
		if(s.Length == 0) {
			return string.Empty;
		}  
		// Entries are separated by "&", and each entry starts with a 6-character skill id; the
		// joined names are split by line breaks.
		string[] array = s.Split('&');
		string text = string.Empty;
		int len = array.Length;
		int count = 0;
		foreach(string i in array) {
			count++;
			text += __GetSkillName(i);
			if(count == len) {
				continue;
			}
			text += LanguageManager.BR;
		}
		return text;
	}
	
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
		List<SBGameListData> l = __GetDataList(id, (IList)data["log"]);
		int index = 0;
		foreach(SBGameListData i in l) {
			i.camera = camera2;
			data_list.Add(i);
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
		foreach(IDictionary i in log) {
			bool is_steal = false;
			if((int)i["pid"] != id) {
				if(((int)i["r1"] == 4 && (int)i["r2"] == 9 && (int)i["b1"] == id) ||
					((int)i["r1"] == 4 && (int)i["r2"] == 10 && (int)i["b2"] == id) ||
					((int)i["r1"] == 4 && (int)i["r2"] == 11 && (int)i["b3"] == id)) {
					is_steal = true;
				} else {
					continue;
				}
			}
			
			if(!is_steal && (int)i["r1"] == 4) {
				continue;
			}
			
			SBGameListData data = new SBGameListData();
			data.pid = id;
			data.inn = (int)i["inn"];
			data.turn = (bool)i["turn"];
			data.r1 = (int)i["r1"];
			data.r2 = (int)i["r2"];
			data.d1 = (int)i["d1"];
			data.d2 = (int)i["d2"];
			data.fid = (int)i["fid"];
			data.fr1 = (int)i["fr1"];
			data.fr2 = (int)i["fr2"];
			data.first = (int)i["first"];
			data.second = (int)i["second"];
			data.third = (int)i["third"];
			// Older logs use the b1id/b2id/b3id keys instead of b1/b2/b3.
			if(i.Contains("b1")) {
				data.b1 = (int)i["b1"];
				data.b2 = (int)i["b2"];
				data.b3 = (int)i["b3"];
			} else {
				data.b1 = (int)i["b1id"];
				data.b2 = (int)i["b2id"];
				data.b3 = (int)i["b3id"];
			}
			data.sc = (int)i["sc"];
			data.tsc = (int)i["tsc"];
			data.ot = (int)i["out"];
			data.bs = i["bs"].ToString();
			data.ps = i["ps"].ToString();
			data.fs = i["fs"].ToString();
			data.rfs = i["rfs"].ToString();
			data.rts = i["rts"].ToString();
			data.rss = i["rss"].ToString();
			  
			if(is_steal && list.Count > 0) {
				list[list.Count - 1].steals.Add(data);
			} else {
				list.Add(data);
			}
		}  
		return list;
	}
}
