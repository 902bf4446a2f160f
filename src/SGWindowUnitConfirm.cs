/*
 * Builds a unit confirmation view from a unit dictionary: SetData creates a parameter panel and a
 * thumbnail, then fills in the name, level, active skill and skill slots. The dictionary needs
 * name and skill_active entries, and its skill_active list goes to the skill slot.
 */
using System.Collections;

using UnityEngine;

public class SGWindowUnitConfirm : SGWindowContent {
        public GameObject unitparameter;
        public GameObject thumbitem;

        void Start() {
                this.transform.SetLocalY(40);
        }

        public void SetData( IDictionary data ) {
                UnitParameter up =
                        Factory.Instance.createGameObject(unitparameter,gameObject).GetComponent<UnitParameter>();
                ThumbItem ti = Factory.Instance.createGameObject(thumbitem,gameObject).GetComponent<ThumbItem>();

                up.transform.SetLocalXY(-30,26);
                ti.transform.SetLocalXY(-90,10);
                
                transform.FindLabel("Name").text = data["name"] as string;
                transform.FindLabel("Level").text = Unit.GetLevelString(data,"Lv:");
                transform.FindLabel("Skill").text = GetSkillString(Unit.GetSkillActive(data));
                transform.Find<UnitSkillSlot>("SkillSlot").SetSkillSlot(data,(IList)data["skill_active"]);
                
                ti.SetUnitItem(data,true);
                up.SetData(data);
        }

        /// <summary>
        /// Returns the pipe text when the unit has no active skill. Otherwise it returns the skill
        /// name, a space, and the skill level looked up by the skill's unit_bag_id, which must be
        /// an int.
        /// </summary>
        private string GetSkillString(IDictionary skill){
                if( skill == null )
                        return LanguageManager.PIPE;
                return skill["name"]
                    + LanguageManager.SPACE
                    + Unit.GetSkillLevelString(Unit.GetSkillActiveLevel((int)skill["unit_bag_id"]),
                                              "Lv:");
        }
}
