/*
 * Lists units for skill editing, tags each tile with a status and routes taps to the skill
 * material scene. A unit whose skill is used by another unit opens that scene directly for the
 * other unit. Any other unit first shows a confirmation window built from windowcontent.
 */
using UnityEngine;
using System.Collections;
using System;

public class UnitSkillScene : UnitListSceneObject<TileListProvider, TileListItem>
{
	public GameObject windowcontent;
	
	// Use this for initialization
	void Start ()
	{
		back_scene = "UnitScene";
		OnStart ();
	}
	
	protected override void Sort ()
	{
		provider.SortDefault ();
	}
	
	protected override TileListData ConfigureData (TileListData data)
	{
		IDictionary unit = data.data;
		// Status precedence is in use, then equipped skill, then used skill; a unit matching none
		// keeps its existing status.
		if ((bool)unit ["use"]) {
			data.status = TileListData.STATUS.USE;
		} else if (Unit.ExistEquipSkill ((int)unit ["id"])) {
			data.status = TileListData.STATUS.SKILL_EQUIP;
		} else if (Unit.ExistUseSkill ((int)unit ["id"])) {
			data.status = TileListData.STATUS.SKILL_USE;
		}
		data.mode = TileListData.MODE.TILE;
		return data;
	}
	
	protected override void onSelect (TileListData data)
	{
		if (data.status == TileListData.STATUS.SKILL_USE) {
			// Opens the scene for the unit that GetUnitFromUseId finds from this tile's id, not
			// for the tapped unit.
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene ("UnitSkillMaterialScene", new Hashtable { { "unit", Unit.GetUnitFromUseId (data.id)}
			}, true);
			return;
		}
		SGWindow win = SingletonMonoBehaviour<WindowManager>.Instance.createWindow (new Hashtable {
			{"height",260},
			{"type",WindowManager.TYPE_CONFIRM},
			{"callbackNg",new Action(()=>{
			SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
			return;
			})},
			{"callbackOk",new Action(()=>{
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitSkillMaterialScene",new Hashtable{{"unit",data.data}}, true);
			return;})}
		});
		GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent,win.gameObject, null);
		SGWindowUnitConfirm confirm = go.GetComponent<SGWindowUnitConfirm> ();
		confirm.SetData (data.data);
	}
	
	protected override bool isValidData (IDictionary data)
	{		
		// Only units with zero active skill slots are filtered out; every other unit is valid.
		if ((int)data ["skill_active_slot"] == 0) {
			return false;
		}

		if (Unit.ExistUseSkill((int)data ["id"])){
			return true;
		}

		return true;
	}
}
