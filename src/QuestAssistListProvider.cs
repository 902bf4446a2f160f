/*
 * Builds helper entries from menues on Start and shows each one with a name, a rank, an optional
 * point badge, a captain tile and the description of the captain's skill. Tap and long-tap on the
 * tile are forwarded as the item's own click and long-tap, carrying the item's list data.
 */
using UnityEngine;
using System.Collections;

public class QuestAssistListData : LabelListData
{
	public string user_id; 
	public string name;  
	public int level;
	public IDictionary captain;
	public bool is_friend;
	public int point;
}

public class QuestAssistListItem : ListItem<QuestAssistListData>
{
	public GameObject TileItem;
	TileListItem thumb;

	void Awake() {
		// An existing "Thumb" child is reused, so a prefab that already has a tile does not get a
		// second one.
		if(transform.Find("Thumb") == null) {
			thumb = SingletonMonoBehaviour<Factory>.Instance.createGameObject(TileItem, this.gameObject, "Thumb").GetComponent<TileListItem>();
			thumb.gameObject.transform.SetLocalXY(-108f, 5f);
		} else {
			thumb = transform.Find<TileListItem>("Thumb");
		}
	}
	
	void Start () {
	}
	
	protected override void SetData (QuestAssistListData value)
	{
		transform.FindLabel("Label").text = value.name;
		transform.FindLabel("RankBg/Label").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("rank") + LanguageManager.SPACE + value.level.ToString();
		// A point value of 0 hides the badge. Otherwise the text is the number followed by the
		// localized "pt", for example 120 plus that text.
		if(value.point == 0) {
			transform.FindGo("PointBg").SetActive(false);
		} else {
			transform.FindLabel("PointBg/Label").text = value.point.ToString() +
				SingletonMonoBehaviour<LanguageManager>.Instance.lang("pt");
		}
		TileListData tile_list_data = new TileListData();
		tile_list_data.data = value.captain;
		tile_list_data.show_rhea = true;
		thumb.data = tile_list_data;
		thumb.GetLevelLabel().transform.SetLocalY(-34f, false);
				   
		// The captain dictionary must contain "skill_captain". A null value puts
		// LanguageManager.PIPE in place of the description.
		IDictionary skill = (IDictionary)value.captain["skill_captain"];
		if(skill != null) {
			transform.FindLabel("Sub").text = skill["description"] as string;
		} else {
			transform.FindLabel("Sub").text = LanguageManager.PIPE;
		}
		
		// Both handlers ignore the tile's TileListData and pass this item's QuestAssistListData
		// instead.
		thumb.onLongTap = __onLongTap;
		thumb.onClick = __onClick;
		base.SetData(value);
	}
	
	void __onClick(TileListData data) {
		onClick(this.data);
	}
	
	void __onLongTap(TileListData data) {
		onLongTap(this.data);
	}
}

public class QuestAssistListProvider : ListProvider<QuestAssistListData, QuestAssistListItem>
{
	public IList menues;
	
	void Start () {
		if(menues == null) {
			return;
		}

		foreach(IDictionary row in menues) {
			QuestAssistListData data = new QuestAssistListData();
			data.name = row["name"] as string; 
			data.level = (int)row["level"];
			data.user_id = row["user_id"].ToString();
			// is_friend is taken from the "is_committed" key.
			data.is_friend = (bool)row["is_committed"];
			data.point = (int)row["pt"];
			data.captain = (IDictionary)row["captain"];
			data_list.Add(data);
		}
		apply();
	}
}
