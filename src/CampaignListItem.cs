/*
 * Defines a campaign row's data and the list item that shows it with a scaled thumbnail, a title
 * and a count label.
 */
using UnityEngine;

public class CampaignListData: ListData {
	public string master_id;
	public string title;
	public int    item_type;
	public string item_id;
	public int    item_count;
}

public class CampaignListItem : ListItem<CampaignListData>
{
	[SerializeField]protected GameObject ThumbItem;

	private ThumbItem thumb;

	private void Awake() {
		// Created once in Awake, so every later SetData reuses the same thumbnail.
		thumb = Factory.Instance.createGameObject(ThumbItem,gameObject).GetComponent<ThumbItem>();
		thumb.transform.SetLocalScaleXY(0.7f,0.7f);
		thumb.transform.SetLocalXY(45,-5);
	}

	protected override void SetData(CampaignListData value){
		base.SetData(value);
		transform.FindLabel("Title").text = value.title;
		thumb.SetItem (value.item_type, value.item_id, value.item_count);
		// The count label is the multiply sign followed by the count, e.g. count 3 gives MULTIPLY
		// + 3.
		transform.FindLabel("Count").text = LanguageManager.MULTIPLY + value.item_count;
	}
}
