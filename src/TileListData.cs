/*
 * Describes one tile in a unit list. It holds display options (mode, sort, level and lock
 * visibility, rarity stars, status badge, enabled) plus typed getters that read the wrapped data
 * dictionary on every access. sort2str and str2sort convert sort keys to and from strings, and any
 * unknown value falls back to NEW.
 */
using UnityEngine;

public class TileListData : LabelListData
{
	public enum MODE
	{
		TILE,
		SINGLE		/** single mode*/
	}

	public enum SORT
	{
		NEW,
		CHARA,
		ATTR,
		RHEA
	}

	public enum STATUS
	{
		NO = 0,
		USE = 1,
		SKILL_EQUIP = 2,
		SKILL_USE = 3
	}

	public SORT sort = TileListData.SORT.NEW;

	public bool hide_level = false;
	public bool show_lock = false;
	public bool show_rhea = false;
	public STATUS status = TileListData.STATUS.NO;
	public bool enabled = true;

	public MODE mode = TileListData.MODE.SINGLE;

	/// <summary>
	/// str2sort(sort2str(s)) returns s for every SORT value, and any other string, including a
	/// different letter case, maps to NEW.
	/// </summary>
	static public string sort2str(SORT sort)
	{
		if (sort == SORT.ATTR) return "attr";
		else if (sort == SORT.CHARA) return "chara";
		else if (sort == SORT.RHEA) return "rhea";
		else return "new";
	}

	static public SORT str2sort(string str)
	{
		if (str == "attr") return SORT.ATTR;
		else if (str == "chara") return SORT.CHARA;
		else if (str == "rhea") return SORT.RHEA;
		else return SORT.NEW;
	}

	/** ロック */
	public bool is_lock { get { return ((bool)data["is_lock"]); } }
	/** 装備中か */
	public bool use { get { return ((bool)data["use"]); } }
	/** レベル */
	public int level { get { return ((int)data["level"]); } }
	/// <summary>
	/// master_id is parsed from its string form, so a non-numeric id throws FormatException.
	/// </summary>
	public int master_id { get { return int.Parse(data["master_id"].ToString()); } }
	/** 属性 */
	public int attr { get { return ((int)data["attr"]); } }
	/** キャラクター */
	public int character { get { return ((int)data["character"]); } }
	/** レア */
	public int rhea { get { return ((int)data["rhea"]); } }
	/** ユニットのID */
	public int id { get { return ((int)data["id"]); } }
	/** ニックネーム */
	public string nickname { get { return (data["nickname"] as string); } }
	/** 属性の名前 */
	public string attr_name { get { return SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_type" + data["attr"].ToString()); } }
	/** キャラクターの名前 */
	public string character_name { get { return SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_chara_" + data["character"].ToString()); } }
}
