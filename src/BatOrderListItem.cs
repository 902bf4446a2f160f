/*
 * Renders batting-order rows, builds the sortable list behind them, and gates a birth-year/month
 * form. UnitSortListProvider wraps each deck dictionary, orders the rows by "sort_num" and numbers
 * them before apply. SetOrder writes a new position back into the shared dictionary.
 * BirthDayComponent keeps its button disabled until Change sees a valid year and month, and Submit
 * posts them.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnitSortListItem : ListItem<TileListData>
{
    public GameObject TileItem;
    private TileListItem thumb;

    private void Awake()
    {
        // Created under the name "Thumb", which setItemProperty looks up to attach the long-tap
        // handler.
        thumb = Factory.Instance.createGameObject(TileItem, gameObject, "Thumb").GetComponent<TileListItem>();
        thumb.gameObject.transform.SetLocalX(-60f);
        thumb.gameObject.transform.SetLocalScaleXY(0.8f, 0.8f);
    }
    
    public override void update()
    {
        IDictionary dic = data.data;
        transform.FindLabel("Label").text = dic["nickname"].ToString();
        transform.FindLabel("Num/Label").text = dic["sort_num"].ToString() + LanguageManager.Instance.lang("bat_num");
        transform.FindLabel("Meet/Value").text = dic["meet"].ToString();
        transform.FindLabel("Power/Value").text = dic["power"].ToString();
        transform.FindLabel("Speed/Value").text = dic["speed"].ToString();
        thumb.data = data;
    }
    
    public void SetOrder(int index)
    {
        // The index is zero-based but stored one-based, so index 0 becomes sort_num 1 and the
        // label reads "1" plus the "bat_num" text; storing a boxed int keeps the (int) cast in
        // CompareBatOrderBySort valid.
        data.data["sort_num"] = index+1;
        transform.FindLabel("Num/Label").text = (index+1).ToString() + LanguageManager.Instance.lang("bat_num");
    }
}

public class UnitSortListProvider : ListProvider<TileListData, UnitSortListItem>
{
    public void SetDeck(IList deck)
    {
        foreach (IDictionary item in deck) {
            TileListData data = new TileListData();
            data.data = item;
            data_list.Add(data);
        }
        
        // Ascending by sort_num, so rows with sort_num 3, 1, 2 come out as 1, 2, 3 before indexes
        // are assigned.
        data_list.Sort(CompareBatOrderBySort);
        
        int i = 0;
        foreach (TileListData data in data_list) {
            data.index = i;
            i++;
        }

        
        apply();
    }
    
    private int CompareBatOrderBySort(TileListData a, TileListData b)
    {
        // Each sort_num must be a boxed int, or the cast throws; 3 vs 1 returns 2, placing a after
        // b.
        return (int)a.data["sort_num"] - (int)b.data["sort_num"];
    }
    
    protected override UnitSortListItem setItemProperty(UnitSortListItem item, TileListData data)
    {
        item.gameObject.transform.Find("Thumb").gameObject.GetComponent<TileListItem>().onLongTap = _onLongTap;
        return base.setItemProperty(item, data);
    }
}

public class BirthDayComponent : MonoBehaviour
{
    public EventDelegate.Callback OnCallback;
    
    private UIInput year;
    private UIInput month;
    private SGTapObject btn;
    static NetworkManager.ErrorHandler fk;

    void Start()
    {
        year = transform.Find<UIInput>("Year");
        month = transform.Find<UIInput>("Month");
        btn = transform.Find<SGTapObject>("Btn");
        btn.enabled = false;
    }
    
    public void Change()
    {
        bool valid = IsValidValue();
        btn.enabled = valid;
    }
    
    private bool IsValidValue()
    {
        string y = year.value;
        string m = month.value;
        
        // Rejects anything but a four-character year and a month of more than two characters,
        // before parsing the pair as day 1 of that month.
        if (y.Length != 4) {
            return false;
        }
        if (m.Length > 2) {
            return false;
        }
        DateTime birthday;
        if (!DateTime.TryParse(y + LanguageManager.SLASH + m + LanguageManager.SLASH + "1", out birthday)) {
            return false;
        }
        // A year equal to or later than the current year is rejected.
        if (DateTime.Now.Year - birthday.Year < 1) {
            return false;
        }
        return true;
    }
    
    public void Submit()
    {
        string y = year.value;
        string m = month.value;
        
        NetworkManager.Instance.POST(Config.GetSSLUrl("user_age/execute"), SGUtil.StringDictionary("y", y, "m", m),
                                     delegate(int result, IDictionary data) {
            // Only the success callback records the birthday locally and then raises OnCallback.
            User.SetBirthDay(y, m);
            OnCallback();
        }, delegate(int result) {
            
        }, true);
    }
}
