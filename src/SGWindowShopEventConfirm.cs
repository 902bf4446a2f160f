/*
 * Builds a confirmation view for an event shop entry from a TileListData whose tag must be a
 * ShopEventListData. It shows the name, the required and held counts, a thumbnail and unit
 * parameters.
 */
using UnityEngine;

public class SGWindowShopEventConfirm : SGWindowContent {
	public GameObject unitparameter;
	public GameObject thumbitem;

	void Start() {
	        this.transform.SetLocalY(40);
	}

	public void SetData( TileListData data,bool is_need ){
		UnitParameter up = Factory.Instance.createGameObject(unitparameter,gameObject).GetComponent<UnitParameter>();
		ThumbItem ti = Factory.Instance.createGameObject(thumbitem,gameObject).GetComponent<ThumbItem>();

		up.transform.SetLocalXY(-30,26);
		ti.transform.SetLocalXY(-90,10);

		ShopEventListData shop_data = (ShopEventListData)data.tag;

		transform.FindLabel("Name").text = data.data["name"] as string;
		// need_cnt and cnt are placed on separate lines, joined by LanguageManager.BR.
		transform.FindLabel("Value").text = shop_data.need_cnt.ToString()
			+ LanguageManager.BR + shop_data.cnt.ToString();

		UILabel text = transform.FindLabel("Text");
		// When is_need is true, the Text label's existing text serves as a format string with the
		// name as {0}; otherwise it is replaced by the not-enough message.
		if( is_need ){
			text.text = string.Format(text.text,data.data["name"].ToString());
		}
		else{
			text.text = LanguageManager.Instance.lang("err_shop_event_not_enougth");
		}
		ti.SetUnitItem(data.data,true);
		up.SetMaster(data.data);
	}
}
