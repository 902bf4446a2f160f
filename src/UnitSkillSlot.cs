using UnityEngine;
using System.Collections;

/// <summary>
/// The support skill slots "Skill1" to "Skill3" of a unit; only the unit's open slots are shown.
/// </summary>
public class UnitSkillSlot : MonoBehaviour
{
	// スキルスロットの最大
	private const int SLOT_MAX = 3;

	/// <summary>
	/// Entry 0 of skill_active is the unit's own skill, and entry n the support skill in slot n.
	/// An empty slot, or one whose unit has no skill, shows no_setting.
	/// </summary>
	public void SetSkillSlot(IDictionary unit, IList skill_active)
	{
		int slot_count = (int)unit["skill_active_slot"];
		for (int i = 1; i <= SLOT_MAX; i++)
		{
			transform.FindGo("Skill" + i.ToString()).SetActive(i <= slot_count);

			IDictionary skill = (i < skill_active.Count) ? (IDictionary)skill_active[i] : null;
			UILabel label = transform.FindLabel("Skill" + i.ToString() + "/Label");
			if (skill == null)
			{
				label.text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("no_setting");
			}
			else
			{
				label.text = skill["name"] + LanguageManager.SPACE + Unit.GetSkillLevelString(Unit.GetSkillActiveLevel((int)skill["unit_bag_id"]), "Lv:");
			}
		}
	}
}
