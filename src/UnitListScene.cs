/*
 * Lists every bag unit with lock icons in the default order. A tap behaves like a long tap and
 * opens the detail scene.
 */
using UnityEngine;

public class UnitListScene : UnitListSceneObject<TileListProvider, TileListItem>
{

	// Use this for initialization
	void Start ()
    {
        OnStart();
	}

    protected override void Sort()
    {
        provider.SortDefault();
    }

    protected override TileListData ConfigureData(TileListData data)
    {
        data.show_lock = true;
        data.mode = TileListData.MODE.TILE;
        return data;
    }

    protected override void onSelect(TileListData data)
    {
        onLongTap(data);
    }

}
