/*
 * Lists the player's equipment bag and switches between a browse mode and a multi-select sell
 * mode. InitList builds one ItemEquipListData per bag entry, filters it by slot position and
 * region, and leaves the inherited apply to build the rows a moment later. In browse mode a tapped
 * row opens a window that offers intensify or sell; choosing sell calls ChangeMode, and after that
 * taps only refresh the sell summary. Sell posts the selected ids joined by colons, and OnSell
 * reloads the game data and rebuilds the list. Resize records the panel's y position and clip
 * offset so that InitList can restore them on each rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVan;

public class ItemEquipListProvider : MultiSelectListProvider<ItemEquipListData, ItemEquipListItem>
{
	[SerializeField] GameObject windowcontent;
	[HideInInspector] public bool sell_mode;
	[SerializeField] GameObject NumberObject;
	[SerializeField] EquipSellComponent sellcontent;
	[SerializeField] GameObject summary;
	[SerializeField] EquipSortButton sortbutton;
	/// <summary>
	/// Panel y position and clip offset captured at the end of Resize; InitList puts them back so a
	/// rebuilt list starts from the same place.
	/// </summary>
	private float _dy;
	private Vector2 _dv;

	/// <summary>
	/// Content of the most recently opened item window; ChangeIntensify acts on it, so OnSelect
	/// must have set it before the OK callback runs.
	/// </summary>
	private SGWindowEquipContent equip_content;

	public GameObject GetWindowContent()
	{
		return this.windowcontent;
	}
	
	protected override void Resize(float h)
	{
		base.Resize(h);
		// Runs after the base resize, so the fixed x shift and clip x offset override whatever the
		// base set.
		transform.SetLocalX(-120);
		panel.clipOffset = new Vector2(110, panel.clipOffset.y);
		_dy = transform.localPosition.y;
		_dv= this.GetComponent<UIPanel>().clipOffset;
	}

	string GetSelectedIdString()
	{
		// Joins the selected ids with colons and drops the trailing one, e.g. ids 5 and 12 give
		// "5:12:" and then "5:12".
		List<ItemEquipListData> selected = this.getMultSelectList();
		string str = string.Empty;
		foreach( var d in selected ) {
			str = str + d.id + ":";
		}
		return str.Substring(0,str.Length - 1);
	}

	public void Sell()
	{

		// A confirmation comes first; only its OK callback closes every window and posts the
		// selected ids, and OnSell handles the reply.
		SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_sell_confirm_title"),
			"blackout", true,
			"body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("equip_sell_confirm_body"),
			"type", WindowManager.TYPE_CONFIRM,
			"callbackOk",  new System.Action(() => {
									SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
				string url = Config.getUrl("item_equip_sell/execute");
				SingletonMonoBehaviour<NetworkManager>.Instance.POST(url, SGUtil.StringDictionary(
					"id_list", this.GetSelectedIdString() 
					), OnSell , null ,true );
			})
		));


	}

	private void OnSell(int result , IDictionary data )
	{
		// The server reply replaces the cached game data, then the list is rebuilt from the
		// updated bag with no region or position filter and the sell summary is recomputed.
		SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
		this.ResetMultiSelect();
		this.InitList(0,0);
		sellcontent.UpdateResult();
	}

	public void ChangeMode()
	{
		if( sell_mode == false ) {
			// dy is set before Resize so the new layout is computed from it; entering sell mode
			// gives a shorter panel, turns multi-select on and hides the summary.
			dy = Config.Android() ? 116 : 156;
			Resize(200);
			this.SetMultiSelect(NumberObject,10);
			summary.SetActive(false);
		} else {
			dy = Config.Android() ? 86 : 136;
			Resize(256);
			ResetMultiSelect();
			is_multi_select = false;
			summary.SetActive(true);
		}
		// Uses the value from before the flip, so the sell panel is shown when entering sell mode
		// and hidden when leaving it.
		sellcontent.gameObject.SetActive(!sell_mode);
		sell_mode = !sell_mode;
	}

	public void InitList(int region = 0 , int pos = 0)
	{
		// Clears the selection, old rows and data before the bag is read, so every rebuild starts
		// empty.
		this.ResetMultiSelect();
		this.onSelect = OnSelect;
		this.clean();
		this.resetData();
		// Restores the position recorded by the last Resize, undoing any scrolling.
		transform.SetLocalY(this._dy);
		GetComponent<UIPanel>().clipOffset = this._dv;
		if( sortbutton != null ) {
			sortbutton.OnSorting = OnSorting;
		}
		Debug.Log(SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag.Count);
		foreach(string i in SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag.Keys) {

			IDictionary el = SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag[i] as IDictionary;
			ItemEquipListData data = new ItemEquipListData();
			data.Init( el );


			// An item is skipped only when both it and the request name a position and the two do
			// not fit; pos 0 on either side keeps it, and region 0 keeps every region.
			if( (int)data.master["pos"] != 0 && pos != 0 && ! Config.IsValidPosition( pos , (int)data.master["pos"] )) continue;
			if( region > 0 && data.region != region ) continue;

			data_list.Add(data);
		}
		// Rows are built 0.1 s later through Invoke by method name, not during this call.
		Invoke("apply",0.1f);
	}

	private void OnSelect(ItemEquipListData data)
	{
		// In sell mode a tap only refreshes the sell summary and no window opens.
		if( sell_mode ) {
			sellcontent.UpdateResult();
			return;
		}

		SGWindow w = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"height",260,
			"type", WindowManager.TYPE_CONFIRM,
			"btn_ok_txt" , SingletonMonoBehaviour<LanguageManager>.Instance.lang("intensify") , 
			"btn_ng_txt" , SingletonMonoBehaviour<LanguageManager>.Instance.lang("sell") , 
			"outside_close",true,
			"callbackNg", new System.Action(() => {
				SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
				ChangeMode();
			}),
			"callbackOk", new System.Action(() => {
				ChangeIntensify();
			})

		));

		w.auto_close = false ;

		// The window content is created from windowcontent inside the new window and kept in
		// equip_content for ChangeIntensify.
		equip_content = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent,w.gameObject).GetComponent<SGWindowEquipContent>();

		equip_content.SetData( data );
	}

	/// <summary>
	/// Opens the item window directly in intensify view for the given unit, with no sell choice;
	/// unit_bag_id is set before SetData and ChangeIntensify, and the callback is attached last.
	/// </summary>
	public void Intensify(ItemEquipListData data , SGWindowEquipContent.IntensifyDelegate callback , string unit_bag_id )
	{
		SGWindow w = SingletonMonoBehaviour<WindowManager>.Instance.createWindow(SGUtil.Hash(
			"height",260,
			"type", WindowManager.TYPE_CONFIRM
		));

		w.auto_close = false ;

		equip_content = SingletonMonoBehaviour<Factory>.Instance.createGameObject(windowcontent,w.gameObject).GetComponent<SGWindowEquipContent>();
		
		equip_content.unit_bag_id = unit_bag_id;
		equip_content.SetData( data );
		equip_content.ChangeIntensify();

		equip_content.Callback = callback;
	}

	void ChangeIntensify()
	{
		equip_content.ChangeIntensify();
	}

	public void OnSorting(ItemEquipListData.SORT sort)
	{
		// Only item_list is reordered and data_list keeps its order; the choice is saved under the
		// current scene name plus "_sort", and Reposition lays the rows out in the new order.
		if( sort == ItemEquipListData.SORT.ATTR ) {
			item_list.Sort(__CompareAttr);
		} else if( sort == ItemEquipListData.SORT.RHEA ) {
			item_list.Sort(__CompareRhea);
		} else if( sort == ItemEquipListData.SORT.LEVEL ) {
			item_list.Sort(__CompareLevel);
		} else {
			item_list.Sort(__CompareNew);
		}

		if( sortbutton != null ) {
			sortbutton.ChangeText(sort);
		}
		SingletonMonoBehaviour<DataManager>.Instance.Save(SingletonMonoBehaviour<SceneManager>.Instance.current() + "_sort",ItemEquipListData.sort2str(sort));
		Reposition();

	}

	/// <summary>
	/// Level and rhea sort descending and attr ascending; a tie in any of them falls back to newest
	/// id first.
	/// </summary>
	private int __CompareLevel(ItemEquipListItem a, ItemEquipListItem b)
	{
		return (a.data.level==b.data.level)? __CompareNew(a, b) : b.data.level.CompareTo(a.data.level);
	}

	private int __CompareAttr(ItemEquipListItem a, ItemEquipListItem b)
	{
		return (a.data.attr==b.data.attr)? __CompareNew(a, b) : a.data.attr.CompareTo(b.data.attr);
	}

	private int __CompareRhea(ItemEquipListItem a, ItemEquipListItem b)
	{
		return (a.data.rhea==b.data.rhea)? __CompareNew(a, b) : b.data.rhea.CompareTo(a.data.rhea);
	}

	/// <summary>
	/// Compares ids as numbers, descending, so "10" sorts before "9".
	/// </summary>
	private int __CompareNew(ItemEquipListItem a, ItemEquipListItem b)
	{
		return int.Parse(b.data.id).CompareTo(int.Parse(a.data.id));
	}

}
