/*
 * Lets the player confirm evolving a unit into one of the targets listed in unit["evolve"]. Start
 * fills the content object from the first target. When there are two or more targets, it clones
 * that object as a second page for the second target. Each page's submit asks for confirmation,
 * posts the chosen evolve_master_id, reloads all data and moves to the evolution motion scene with
 * the old master id and the updated unit.
 */
using UnityEngine;
using System.Collections;
using System;

public class UnitEvolveConfirmScene : SceneObject {

    private IList evolve;
    private IDictionary unit;

	// Use this for initialization
	void  Start ()
    {
        is_back_btn = true;
        this.unit = getParam<IDictionary>("unit");
        this.evolve = (IList)unit["evolve"];

        SGPagingView sv = this.transform.Find<SGPagingView>("ScrollView");
        GameObject baseObject = this.transform.FindGo("ScrollView/Content");

        int index = 0;
        // Only targets 0 and 1 are shown. With a single target, the original page gets index 0.
        // With more, the clone shows target 1 with index 2 and the original shows target 0 with
        // index 1.
        if (evolve.Count > 1) {

            GameObject newObject =
                Factory.Instance.createGameObject(baseObject, sv.gameObject, null);

            newObject.GetComponent<UnitEvolveContent>().SetEvolve(unit,GetEvolve(1),2);
            newObject.GetComponent<UnitEvolveContent>().SetSubmit(Submit2);
            sv.page_list.Add(newObject);

            sv.arrow.InitPaging(2, 0);
            sv.InitPaging(null, 0);
            index = 1;

        }
        
        baseObject.GetComponent<UnitEvolveContent>().SetEvolve(unit,GetEvolve(0),index);
        baseObject.GetComponent<UnitEvolveContent>().SetSubmit(Submit1);

		OnStart();
	}

    void Submit1()
    {
        Submit(0);
    }

    void Submit2()
    {
        Submit(1);
    }


    void Submit(int index)
    {
        WindowManager.Instance.createWindow(SGUtil.Hash(
            "title", LanguageManager.Instance.lang ("unit_evolve_confirm_title"),
            "blackout", true,
            "body", LanguageManager.Instance.lang ("unit_evolve_confirm_body"),
            "type", WindowManager.TYPE_CONFIRM,
            "callbackOk", (System.Action)delegate() {
            WindowManager.Instance.closeWindowAll();
            OnSubmit(index);
        }, "callbackNg", (System.Action)delegate() {
            WindowManager.Instance.closeWindowAll();
        }
        ));
    }
    void OnSubmit(int index)
    {

        IDictionary evolve = (IDictionary)this.evolve[index];
 
        NetworkManager.Instance.POST(Config.getUrl("unit_evolve/execute"),
            SGUtil.StringDictionary(new string[] {
            "unit_bag_id",unit["id"].ToString(),
            "evolve_master_id",evolve["evolve_master_id"].ToString()
        }), Callback, null, true
        );
    }

    void Callback(int result,IDictionary data)
    {

        // The old master id is read before SetAllData replaces the data. The evolved unit is then
        // read back from unit_bag under the key "id" + id.
        string before_master_id = unit["master_id"].ToString();

        DataManager.Instance.SetAllData(data);
        IDictionary after = (IDictionary)DataManager.Instance.unit_bag["id" + unit["id"].ToString()];

        SceneManager.Instance.ChangeFadeScene("UnitEvolveMotionScene",0.5f,SGUtil.Hash(
            "before",before_master_id,
            "after",after
        ),true);


    }

    IDictionary GetEvolve(int index)
    {
        IDictionary evolve = (IDictionary)this.evolve[index];
        return GetEvolveMaster(evolve);

    }

    IDictionary GetEvolveMaster(IDictionary  evolve)
    {
        // Changes the evolve entry in place. A final evolution keeps the unit's current level, and
        // any other starts at level 1. The master data is then merged by evolve_master_id, and
        // master_id is set, so the entry reads like a unit dictionary.
        evolve["level"] = ((bool)evolve["final"] ? (int)unit["level"] : 1);

        Unit.MergeUnitMaster(evolve,"evolve_master_id");

        evolve["master_id"] = evolve["evolve_master_id"];
        return evolve;
    }

}
