/*
 * Shows an equipment entry as a thumbnail from the Equip atlas, an optional plus-level label and
 * rarity stars. The stars are created on the first SetData and reused, and SetDepth keeps them one
 * step above the thumbnail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemEquipListItem : ListItem<ItemEquipListData>
{
	[SerializeField] private UILabel Level;
	[SerializeField] private UISprite Thumb;

	[SerializeField] private GameObject Stars;
	private UnitStars stars;

	public bool is_show_level = true;

	protected override void SetData(ItemEquipListData value){
		base.SetData(value);
		Thumb.atlas = PrefabManager.Instance.Load ("Equip").GetComponent<UIAtlas> ();
		if (is_show_level) {
			Level.text = value.plus;
		} else {
			Level.text = string.Empty;
		} 
		// The sprite name uses the first two characters of master_id, e.g. "3105" gives
		// equip_31.png.
		Thumb.spriteName = "equip_" + data.master_id.Substring(0,2) + ".png";
		__ShowRhea(value);
	}

	public void Set(ItemEquipListData data) {
		SetData (data);
	}

	public void SetDepth(int depth) {
		Thumb.depth = depth;
		if (stars != null) {
			stars.SetDepth(depth + 1);
		}
	}

	public void SetThumbBg(UISprite bg, IDictionary data) {
		// Any data with an attr key gets the thumb sprite; all other data gets thumb_bg.
		if(data.Contains("attr")) {
			bg.spriteName = "thumb";
		} else {
			bg.spriteName = "thumb_bg";
		}
	}
	
	private void __ShowRhea(ItemEquipListData value) {
		if (stars == null) {
			stars = Factory.Instance.createGameObject(Stars,gameObject,"UnitStars").GetComponent<UnitStars>();
		}
		stars.SetRhea((int)value.master["rhea"]);
		// The stars sit 5 above the next free depth under this item.
		stars.SetDepth(NGUITools.CalculateNextDepth(gameObject)+5);
		stars.transform.SetLocalXY(-20,-20);
	}

	public override void click()
	{
		// Set before base.click, so the data already refers to this item when the base click logic
		// runs.
		_data.view = this;
		base.click();
	}
}
