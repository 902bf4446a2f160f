/*
 * When a quest or quest-stage scene change is announced and the unit bag or the equipment is over
 * its limit, a hook is placed on SceneManager.ChangeSceneHack. The hook clears itself and opens
 * UnitLimitOverScene with type 1 for units or type 2 for equipment.
 */
using System.Collections;
using UnityEngine;

public class ErrorMoniterObserver : Observer
{
	protected override void UpdateChangeScene(Hashtable p)
	{
		string name = p["name"].ToString();
		if (name == "QuestScene" || name == "QuestStageScene")
		{
			if (Unit.IsUnitBagOver())
			{
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = changeSceneHackUnit;
			}
			// This check runs after the unit check, so when both limits are over, the equipment
			// hook replaces the unit hook.
			if (Equip.IsLimitOver())
			{
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = changeSceneHackEquip;
			}
		}
	}

	private void changeSceneHackUnit(string name, Hashtable param = null, bool is_save = true)
	{
		// The hook is cleared first so that it acts once and is not left installed for later scene
		// changes.
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = null;
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitLimitOverScene", SGUtil.Hash("type", 1), true);
	}

	private void changeSceneHackEquip(string name, Hashtable param = null, bool is_save = true)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.ChangeSceneHack = null;
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitLimitOverScene", SGUtil.Hash("type", 2), true);
	}
}
