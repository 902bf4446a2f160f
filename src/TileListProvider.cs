/*
 * Lays out tile items with multi-select and sorts them by attribute, character, rhea or newness,
 * remembering the choice per scene. After apply, a deferred CacheSorting reapplies any sort saved
 * under the current scene name plus "_sort". OnSorting reorders the rendered items, updates each
 * item and the sort button, saves the choice and repositions.
 */
using System;
using UnityEngine;

public class TileListProvider : MultiSelectListProvider<TileListData, TileListItem>
{
    [SerializeField] private UnitSortButton sortbutton;
    
    protected override void OnAwake()
    {
    }
    
    void Start()
    {
        // Falls back to the TileItemRenderer prefab only when no renderer is assigned; 76 is the
        // row spacing.
        if (itemRenderer == null)
        {
            itemRenderer = Loader.Load<GameObject>("Prefabs/TileItemRenderer");
        }
        dy = 76f;
        if (sortbutton != null)
        {
            sortbutton.OnSorting = OnSorting;
        }
    }
    
    public override void apply() {
        base.apply();
        // Invoked by name after 0.1 seconds, so renaming CacheSorting silently breaks the restore.
        Invoke("CacheSorting", 0.1f);
    }
    
    void CacheSorting()
    {
        if (DataManager.Instance.exist(SceneManager.Instance.current() + "_sort")) {
            Debug.Log(DataManager.Instance.Load(SceneManager.Instance.current() + "_sort").ToString());
            OnSorting(TileListData.str2sort(DataManager.Instance.Load(SceneManager.Instance.current() + "_sort").ToString()));
        }
    }
    
    public void SortDefault()
    {
        // Orders the data list with the same rule as the NEW sort.
        data_list.Sort(CompareDefault);
    }
    
    public void OnSorting(TileListData.SORT sort)
    {
        if (sort == TileListData.SORT.ATTR) {
            // Sorts item_list, the rendered items, not data_list.
            item_list.Sort(__CompareAttr);
        } else if (sort == TileListData.SORT.CHARA) {
            item_list.Sort(__CompareChara);
        } else if (sort == TileListData.SORT.RHEA) {
            item_list.Sort(__CompareRhea);
        } else {
            item_list.Sort(__CompareNew);
        }
        foreach (TileListItem item in item_list) {
            item.ChangeSort(sort);
        }
        if (sortbutton != null) {
            sortbutton.ChangeText(sort);
        }
        DataManager.Instance.Save(SceneManager.Instance.current() + "_sort", TileListData.sort2str(sort));
        Reposition();
    }
    
    private int __CompareAttr(TileListItem a, TileListItem b)
    {
        if (a.data.attr == b.data.attr) {
            return a.data.master_id.CompareTo(b.data.master_id);
        }
        return a.data.attr.CompareTo(b.data.attr);
    }
    
    private int __CompareChara(TileListItem a, TileListItem b)
    {
        if (a.data.character == b.data.character) {
            return a.data.master_id.CompareTo(b.data.master_id);
        }
        return a.data.character.CompareTo(b.data.character);
    }
    
    private int __CompareRhea(TileListItem a, TileListItem b)
    {
        if (a.data.rhea == b.data.rhea) {
            return a.data.master_id.CompareTo(b.data.master_id);
        }
        // Arguments are swapped so higher rhea comes first; ties fall back to ascending master_id.
        return b.data.rhea.CompareTo(a.data.rhea);
    }
    
    private int __CompareNew(TileListItem a, TileListItem b)
    {
        // Entries whose use is true go first, then higher id first.
        if (a.data.use && !b.data.use) {
            return -1;
        }
        if (!a.data.use && b.data.use) {
            return 1;
        }
        return b.data.id.CompareTo(a.data.id);
    }
    
    private int CompareDefault(TileListData a, TileListData b)
    {
        if (a.use && !b.use) {
            return -1;
        }
        if (!a.use && b.use) {
            return 1;
        }
        return b.id.CompareTo(a.id);
    }
    
    protected override void Resize(float h)
    {
        base.Resize(h);
        // Shifts the list left by 120 and sets the clip offset x to 110, keeping the clip y.
        transform.SetLocalX(-120f);
        panel.clipOffset = new Vector2(110f, panel.clipOffset.y);
    }
}
