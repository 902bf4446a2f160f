/*
 * Lists the units in the bag for evolution. A unit is selectable only if its evolve list is
 * non-empty and no entry in it is marked final. Units in use get the USE status, and picking a
 * unit opens the confirm scene with its data.
 */
using UnityEngine;
using System.Collections;


public class UnitEvolveScene : UnitListSceneObject<TileListProvider, TileListItem>
{
    // Use this for initialization
    void Start()
    {
        is_back_btn = true;
        back_scene = "UnitScene";
        OnStart();
    }

    protected override void Sort()
    {
        provider.SortDefault();
    }

    protected override TileListData ConfigureData(TileListData data)
    {
        if ((bool)data.data ["use"]) {
            data.status = TileListData.STATUS.USE;
        } 

        data.mode = TileListData.MODE.TILE;
        return data;
    }

    protected override void onSelect(TileListData data)
    {
        SceneManager.Instance.changeScene("UnitEvolveConfirmScene", SGUtil.Hash(
            "unit", data.data
            ),true);


    }

    protected override bool isValidData(IDictionary data)
    {

        // A missing or empty evolve list disables the tile, and so does any single final entry.
        // For example, entries [final=false, final=true] disable the unit.
        IList evolve = (IList)data ["evolve"];

        if (evolve == null || evolve.Count == 0) {
            return false;
        }


        foreach (IDictionary entry in evolve) {

            if ((bool)entry ["final"]) {
                return false;
            }



        }
        return true;
    }
}
