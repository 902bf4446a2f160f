/*
 * Drives the equipment detail, enhancement, stat, sell, sort and summary widgets from
 * ItemEquipListData and DataManager values. Each component fills its own labels: the detail view
 * adds a thumbnail on first use, the enhancement panel shows a before/after value and a price that
 * Alert can replace, and the stat panel hides zero values. The sell panel totals prices of the
 * provider's multi-selected items. The sort button cycles four sort modes and reports each to its
 * OnSorting subscriber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipDetailComponent : MonoBehaviour
{
    [SerializeField] private GameObject Item;
    [SerializeField] private UILabel Name;
    [SerializeField] private UILabel DescT;
    [SerializeField] private UILabel DescV;

    private ItemEquipListItem item;
    
    void Awake()
    {
        
    }
    
    public void SetData(ItemEquipListData data)
    {
        // The thumbnail is instantiated only on the first call and reused afterwards, so repeated
        // SetData calls just refill it through Set.
        if (item == null) {
            item = Factory.Instance.createGameObject(Item, gameObject).GetComponent<ItemEquipListItem>();
            item.transform.SetLocalXY(-90f, 45f);
        }
        
        Name.text = data.master["name"].ToString() + data.plus;
        
        DescT.text = data.GetParamTitle(true);
        DescV.text = data.GetParamValue(0);
        item.Set(data);
    }
}

public class EquipIntensify : MonoBehaviour
{
    [SerializeField] private UILabel price_title;
    [SerializeField] private UILabel price_label;
    [SerializeField] private UILabel coin_title;
    [SerializeField] private UILabel coin_label;
    [SerializeField] private UILabel param_label;
    [SerializeField] private UILabel before_label;
    [SerializeField] private UILabel after_label;
    [SerializeField] private UILabel alert;
    [SerializeField] private List<GameObject> arrows;
    [SerializeField] private GameObject success;
    
    public void SetData(ItemEquipListData data)
    {
        // Price labels are turned back on and the alert hidden here, undoing any earlier Alert
        // call.
        gameObject.SetActive(true);

        price_title.gameObject.SetActive(true);
        price_label.gameObject.SetActive(true);
        alert.gameObject.SetActive(false);
        price_label.text = Equip.GetIntensifyPrice(data.master) + LanguageManager.Instance.lang("coin");
        param_label.text = data.GetParamTitle(false);
        // Value 0 is the current parameter and value 1 the one after enhancement.
        before_label.text = data.GetParamValue(0);
        after_label.text = data.GetParamValue(1);
        
        SetCoin();

        // With count 2 and three arrows, the first two are shown and the third hidden.
        int count = data.GetParamCount();
        int i = 0;
        // Arrows are switched on for the first count entries of the list and off for the rest.
        foreach (GameObject arrow in arrows) {
            if (count > i) {
                arrow.SetActive(true);
            } else {
                arrow.SetActive(false);
            }
            ++i;
        }
    }
    
    public void SetCoin()
    {
        // Public so the coin balance can be refreshed on its own, without resetting the rest of
        // the panel.
        coin_label.text = DataManager.Instance.currency["coin"].ToString() + LanguageManager.Instance.lang("coin");        
    }
    
    public void Alert(string text)
    {
        // Swaps the price row for the alert text; the next SetData swaps it back.
        price_title.gameObject.SetActive(false);
        price_label.gameObject.SetActive(false);
        alert.text = text;
        alert.gameObject.SetActive(true);
    }
}

public class EquipParamItem : MonoBehaviour
{
    [SerializeField] private UILabel label;
    [SerializeField] private UISprite arrow;
    
    public void Init(int value)
    {
        // Zero hides the row; any other value, negative included, is shown as plain text.
        if (value == 0) {
            gameObject.SetActive(false);
            return;
        }
        label.text = value.ToString();
        gameObject.SetActive(true);
    }
}

public class EquipParameter : MonoBehaviour
{
    [SerializeField] private EquipParamItem meet;
    [SerializeField] private EquipParamItem power;
    [SerializeField] private EquipParamItem speed;
    [SerializeField] private EquipParamItem fielding;
    [SerializeField] private EquipParamItem throws;
    [SerializeField] private EquipParamItem ballpower;
    
    public void Init(Dictionary<string, int> e)
    {
        // A null map hides all six rows instead of showing zeros.
        if (e == null) {
            meet.gameObject.SetActive(false);
            power.gameObject.SetActive(false);
            speed.gameObject.SetActive(false);
            fielding.gameObject.SetActive(false);
            throws.gameObject.SetActive(false);
            ballpower.gameObject.SetActive(false);
            return;
        }
        
        // Every key must exist, otherwise the Dictionary indexer throws KeyNotFoundException; note
        // the throws row reads key "throw".
        meet.Init(e["meet"]);
        power.Init(e["power"]);
        speed.Init(e["speed"]);
        fielding.Init(e["fielding"]);
        throws.Init(e["throw"]);
        ballpower.Init(e["ballpower"]);
    }
}

public class EquipSellComponent : MonoBehaviour
{
    [SerializeField] private ItemEquipListProvider provider;
    [SerializeField] private UILabel Result;
    
    public void OnReset()
    {
        provider.ResetMultiSelect();
    }
    
    public void OnExecute()
    {
        provider.Sell();
    }
    
    public void UpdateResult()
    {
        List<ItemEquipListData> list = provider.getMultSelectList();
        int value = 0;
        foreach (ItemEquipListData item in list) {
            // Each master "price" must be a boxed int for the cast; two items priced 100 and 250
            // give 350.
            value += (int)item.master["price"];
        }
        string string_stock = DataManager.Instance.item_equip_bag.Count.ToString() + "/" + DataManager.Instance.equip_limit.ToString();
        // Three lines: selected count, bag size over the equipment limit, and the total sell
        // price.
        Result.text = list.Count.ToString() + LanguageManager.BR + string_stock + LanguageManager.BR + value.ToString();
    }
    
    protected string GetSelectedIdString()
    {
        string ret = string.Empty;
        return ret.Length > 0 ? ret.Substring(0, ret.Length - 1) : ret;
    }
}

public class EquipSortButton : MonoBehaviour
{
    public delegate void Sorting(ItemEquipListData.SORT sort);
    public Sorting OnSorting;
    private int index;
    
    public void Tap()
    {
        // Cycles 0 → 1 → 2 → 3 → 0, which GetSort maps to NEW, ATTR, LEVEL, RHEA.
        index ++;
        if (index > 3) {
            index = 0;
        }
        ItemEquipListData.SORT s = GetSort(index);
        if (OnSorting != null){
            OnSorting(s);
        }
    }
    
    public void ChangeText(ItemEquipListData.SORT sort)
    {
        transform.FindLabel("Label").text = GetText(sort);
        // Keeps the cycle in step with a sort chosen elsewhere: after ChangeText(LEVEL) sets index
        // 2, the next Tap moves to RHEA.
        this.index = GetIndex(sort);
    }
    
    private int GetIndex(ItemEquipListData.SORT sort)
    {
        if (sort == ItemEquipListData.SORT.ATTR) {
            return 1;
        }
        
        if (sort == ItemEquipListData.SORT.LEVEL) {
            return 2;
        }
        
        if (sort == ItemEquipListData.SORT.RHEA) {
            return 3;
        }
        
        // Any other sort value, NEW included, maps to position 0.
        return 0;
    }
    
    private ItemEquipListData.SORT GetSort(int index)
    {
        if (index == 1) {
            return ItemEquipListData.SORT.ATTR;
        }
        
        if (index == 2) {
            return ItemEquipListData.SORT.LEVEL;
        }

        if (index == 3) {
            return ItemEquipListData.SORT.RHEA;
        }
        
        return ItemEquipListData.SORT.NEW;
    }
    
    private string GetText(ItemEquipListData.SORT sort)
    {
        LanguageManager lang = LanguageManager.Instance;
        if (sort == ItemEquipListData.SORT.ATTR) {
            return lang.lang("unit_sort_attr");
        }
        
        if (sort == ItemEquipListData.SORT.LEVEL) {
            return lang.lang("unit_sort_level");
        }
        
        if (sort == ItemEquipListData.SORT.RHEA) {
            return lang.lang("unit_sort_rhea");
        }
        
        return lang.lang("unit_sort_new");
    }
}

public class EquipSummary : MonoBehaviour
{
    void Start()
    {
        DataManager mana = DataManager.Instance;
        string stock = string.Empty;
        if (Equip.IsLimitOver()) {
            // An NGUI color tag that turns the count red when the equipment limit is exceeded; the
            // text is built only once, in Start.
            stock = "[FF0000]";
        }
        
        stock += mana.item_equip_bag.Count.ToString() + "/" + mana.equip_limit.ToString();
        transform.FindLabel("Value").text = stock;
    }
}
