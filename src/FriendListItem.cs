/*
 * Shows a friend row with name, rank text, last login line and the captain as a tile thumbnail
 * created once in Awake.
 */
using UnityEngine;

public class FriendListItem : ListItem<FriendListData> {

	public GameObject TileItem;
	 
	private TileListItem thumb;

	private void Awake() {
		thumb = Factory.Instance.createGameObject(TileItem,gameObject,"Thumb").GetComponent<TileListItem>();
		thumb.gameObject.transform.SetLocalX(-108);
	}

	protected override void SetData(FriendListData value){
		transform.FindLabel("Label").text = value.text;
		transform.FindLabel("RankBg/Label").text = LanguageManager.Instance.lang("rank") + LanguageManager.SPACE + value.level;

		TileListData d = new TileListData();
		d.data = value.captain;
		thumb.data = d;

		transform.FindLabel("Sub").text = value.last_login;

		//  バグ対応
		thumb.onClick = __onClick;
		thumb.onLongTap = __onLongTap;
		
		base.SetData(value);
	}

	// バグ対応
	private void __onClick(TileListData data) {
		// The tile argument is ignored and the row's own data is passed on.
		onClick (this.data);
	}
	
	private void __onLongTap(TileListData data) {
		onLongTap (this.data);
	}
}
