using UnityEngine;
using System.Collections;

/// <summary>
/// One page of the featured units of a draw list: the unit's picture, its stars, its name and the
/// stats it reaches at its maximum level, with its ability and active skill.
/// </summary>
public class GachaArrivedUnit : MonoBehaviour
{
	[SerializeField]
	private UITexture texture;
	[SerializeField]
	private UnitStars stars;
	[SerializeField]
	private UILabel name_label;
	[SerializeField]
	private UILabel body_label;

	public void Set(string unit_master_id)
	{
		IDictionary master = Unit.GetMaster(unit_master_id);
		Unit.LoadImg(texture, unit_master_id);
		stars.SetRhea((int)master["rhea"]);
		name_label.text = master["name"].ToString();
		body_label.text = GetUnitString(master);
	}

	/// <summary>
	/// The nickname, the _max stats (the two pitching ones for position 1, the four fielding ones
	/// otherwise), the ability and the name of the active skill.
	/// </summary>
	private string GetUnitString(IDictionary master)
	{
		LanguageManager lm = SingletonMonoBehaviour<LanguageManager>.Instance;
		string body = master["nickname"] + LanguageManager.BR + LanguageManager.BR;

		if ((int)master["position"] != 1)
		{
			body += lm.lang("unit_attr_1") + LanguageManager.SPACE + master["meet_max"].ToString() + LanguageManager.SPACE;
			body += lm.lang("unit_attr_2") + LanguageManager.SPACE + master["power_max"].ToString() + LanguageManager.BR;
			body += lm.lang("unit_attr_3") + LanguageManager.SPACE + master["speed_max"].ToString() + LanguageManager.SPACE;
			body += lm.lang("unit_attr_4") + LanguageManager.SPACE + master["fielding_max"].ToString() + LanguageManager.BR;
		}
		else
		{
			body += lm.lang("unit_attr_5") + LanguageManager.SPACE + master["throw_max"].ToString() + LanguageManager.SPACE;
			body += lm.lang("unit_attr_6") + LanguageManager.SPACE + master["ballpower_max"].ToString() + LanguageManager.BR;
		}

		body += LanguageManager.BR;
		body += lm.lang("ability") + LanguageManager.SPACE + Unit.GetAbilityName(master) + LanguageManager.BR;
		body += lm.lang("active_skill") + LanguageManager.BR;

		IDictionary skill = Unit.GetSkillActiveMaster(master["skill_active_master_id"].ToString());
		body += skill["name"].ToString();

		return body;
	}
}
