/*
 * Base for scenes that list the units of DataManager.unit_bag as tiles. InitList builds one tile
 * per unit, asks isValidData whether it is enabled, lets subclasses mark disabled tiles and set
 * display options, then sorts and applies the list. A long tap remembers the tile and attaches the
 * detail scene. When that scene detaches, DetachScene re-checks only that tile, because its lock
 * or other state may have changed there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitListSceneObject<P, I> : TileListSceneObject<P, TileListData, I>
    where P : ListProvider<TileListData, I>
    where I : ListItem<TileListData>
{

    private TileListData __long_tap_data;

    protected override void OnStart()
    {
        is_back_btn = true;
        InitList();
        provider.onLongTap = onLongTap;
        base.OnStart();
    }

    protected override void InitList()
    {

        // Clearing first keeps a rebuild from adding a second tile for each unit.
        provider.clean();

        foreach (string id in DataManager.Instance.unit_bag.Keys) {



            IDictionary d = (IDictionary)DataManager.Instance.unit_bag[id];

            TileListData tile_data = new TileListData();
            tile_data.enabled = isValidData(d);
            tile_data.data = d;

            if (!tile_data.enabled) {
                DisabledData(tile_data);
            }

            // Runs on every tile after DisabledData. Its return value is ignored, so overrides
            // must change the object they are given.
            ConfigureData(tile_data);

            provider.data_list.Add(tile_data);
        }
        Sort();
        provider.apply();

    }

    protected virtual void Sort()
    {

    }

    protected virtual void DisabledData(TileListData data)
    {

    }

    public override void DetachScene()
    {
        
        // Nothing is re-checked until a long tap has stored a tile.
        if (__long_tap_data != null) {
            __long_tap_data.enabled = isValidData(__long_tap_data.data);
            if ( ! __long_tap_data.enabled ) {
                DisabledData(__long_tap_data);
            }
			
            provider.updateData(__long_tap_data);
        }
    }



    protected virtual void onLongTap(TileListData data)
    {
        __long_tap_data = data;
        SceneManager.Instance.attachScene("UnitDetailScene", SGUtil.Hash(
            "data", data.data));

    }

}
