/*
 * Wraps one owned equipment entry. Init copies id, level and flags from a dictionary and resolves
 * the main and sub master records through Equip.GetMaster. The param methods read each attribute's
 * _min and _max from those records to count, name and format the bonuses. The sub record is used
 * only when is_sub is set and its master was found. GetParamTitle and GetParamValue walk the same
 * six attributes in the same order, so their lines match up one to one. The SORT enum maps to and
 * from the strings new, attr, rhea and level.
 */
using System.Collections;
using System.Collections.Generic;

public class ItemEquipListData: ListData {
	public enum SORT : int
	{
		NEW,
		ATTR,
		RHEA,
		LEVEL,
	}
	
	public SORT sort;

	public string id;

	public string master_id;

	public IDictionary sub;
	public int    level;
	public IDictionary master;
	public IDictionary data;

	public int region;
	public bool is_sub;

	// get
	public int  attr {
		get {
			// The first character of master_id; a non-digit makes int.Parse throw.
			return int.Parse(master_id.Substring(0,1));
		}
	}

	public string plus {
		get {
			// Level 1 shows nothing; level 4 shows PLUS followed by 3.
			if(level == 1) { return string.Empty; }
			return LanguageManager.PLUS + (level - 1);
		}
	}

	public int rhea {
		get {
			return (int)master["rhea"];
		}
	}
	
	/// <summary>
	/// NEW and any other value map to "new"; str2sort maps back, turning any unrecognised string
	/// into NEW.
	/// </summary>
	public static string sort2str(SORT sort) {
		if (sort == SORT.ATTR) { return "attr"; }
		if (sort == SORT.RHEA) { return "rhea"; }
		if (sort == SORT.LEVEL) { return "level"; }
		return "new";
	}


	// construct
	public ItemEquipListData Init(IDictionary data) {
		this.id      = data ["id"].ToString();
		master_id    = data ["master_id"].ToString();
		level        = (int)data["level"];
		// The stored sub number is prefixed with "0000" to form a master id, e.g. sub 12 gives
		// "000012".
		sub          = Equip.GetMaster("0000" + data["sub"].ToString());
		master       = Equip.GetMaster(master_id);
		// If GetMaster returns null for master_id, this indexer throws.
		region       = (int)master["region"];
		is_sub       = (bool)data["is_sub"];
		this.data = data;
		return this;
	}

	public void Refresh()
	{
		// Re-reads the stored dictionary, so both master records are looked up again and changes
		// to data are picked up.
		Init (data);
	}

	public static SORT str2sort(string str)
	{
		if (str == "attr") { return SORT.ATTR; }
		if (str == "rhea") { return SORT.RHEA; }
		if (str == "level") { return SORT.LEVEL; }
		return SORT.NEW;
	}

	public int GetParamCount(IDictionary p = null) {
		// Only the top call, made without p, adds the sub record, so the recursion stops after one
		// level. Example: master with meet and power plus a sub with speed gives 3.
		bool is_top = (p == null);
		if (p == null) { p = master; }
		int count = 0;
		if ((int)p["meet_min"] > 0) { count++; }
		if ((int)p["power_min"] > 0) { count++; }
		if ((int)p["speed_min"] > 0) { count++; }
		if ((int)p["fielding_min"] > 0) { count++; }
		if ((int)p["throw_min"] > 0) { count++; }
		if ((int)p["ballpower_min"] > 0) { count++; }
		if (is_top && sub != null && is_sub) { return count + GetParamCount(sub); }
		return count;
	}

	public string GetParamTitle(bool is_color = true) {
		string o = string.Empty;

		if ((int)master["meet_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_1") + LanguageManager.BR;
		}
		if ((int)master["power_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_2") + LanguageManager.BR;
		}
		if ((int)master["speed_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_3") + LanguageManager.BR;
		}
		if ((int)master["fielding_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_4") + LanguageManager.BR;
		}
		if ((int)master["throw_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_5") + LanguageManager.BR;
		}
		if ((int)master["ballpower_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_6") + LanguageManager.BR;
		}
		// With is_color, the sub lines are wrapped in the color tag from GetSubColor and closed
		// with [-].
		if (sub == null || !is_sub) { return o; }
		if (is_color) { o += GetSubColor (sub); }
		if ((int)sub["meet_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_1") + LanguageManager.BR;
		}
		if ((int)sub["power_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_2") + LanguageManager.BR;
		}
		if ((int)sub["speed_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_3") + LanguageManager.BR;
		}
		if ((int)sub["fielding_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_4") + LanguageManager.BR;
		}
		if ((int)sub["throw_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_5") + LanguageManager.BR;
		}
		if ((int)sub["ballpower_min"] > 0) {
			o += LanguageManager.Instance.lang("unit_attr_6") + LanguageManager.BR;
		}
		if (is_color) { o += "[-]"; }
		return o;
	}

	public double GetParam(string attr,int lv,IDictionary m = null) {
		if (m == null) { m = master; }
		UnityEngine.Debug.Log (m[attr+"_min"]);
		// A total above 10 ignores lv, e.g. level 9 with lv 2 is computed at level 9.
		if (level + lv > 10) { lv = 0; }
		// The Config.Liner result for level + lv out of 10, between the _min and _max values, is
		// divided by 10.
		double o = Config.Liner(level + lv, 10, (int)m[attr+"_min"] ,(int)m[attr+"_max"]) / 10.0d;
		// At exactly level 10 a rarity bonus is added: rhea 1 to 5 add 0.1, 0.3, 0.5, 1.0 and 1.5,
		// and any other rhea adds nothing.
		if (level + lv == 10) {
			int r = (int)m["rhea"];
			switch (r) {
			case 1: o += 0.1f; break;
			case 2: o += 0.3f; break;
			case 3: o += 0.5f; break;
			case 4: o += 1.0f; break;
			case 5: o += 1.5f; break;
			}
		}
		return o;
	}
	
	public string GetParamValue(int lv = 0) {
		string o = string.Empty;
		if ((int)master["meet_min"] > 0) {
			// Each line is PLUS, the value to one decimal, PER, then BR; the lv preview is applied
			// to every attribute.
			o += LanguageManager.PLUS + GetParam("meet",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)master["power_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("power",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)master["speed_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("speed",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)master["fielding_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("fielding",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)master["throw_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("throw",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)master["ballpower_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("ballpower",lv).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if (sub == null || !is_sub) { return o; }
		// Unlike GetParamTitle, the color tag is always added here, and [-] closes it even when no
		// sub line was written.
		o += GetSubColor (sub);
		if ((int)sub["meet_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("meet",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)sub["power_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("power",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)sub["speed_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("speed",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)sub["fielding_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("fielding",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)sub["throw_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("throw",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		if ((int)sub["ballpower_min"] > 0) {
			o += LanguageManager.PLUS + GetParam("ballpower",lv,sub).ToString("F1") + LanguageManager.PER + LanguageManager.BR;
		}
		o += "[-]";
		return o;
	}

	private string GetSubColor(IDictionary sub) {
		// The sixth character of the sub master id picks the color; 1 to 4 each have one, and
		// anything else gets the same color as 3. Ids shorter than six characters make Substring
		// throw.
		string region = sub ["master_id"].ToString ().Substring (5, 1);
		if (region == "1") {
			return "[7bfe71]";
		} else if (region == "2") {
			return "[88fffe]";
		} else if (region == "3") {
			return "[FBD449]";
		} else if (region == "4") {
			return "[ec3895]";
		}
		return "[FBD449]";
	}
}
