/*
 * Fills a friend confirmation window with the friend's name, rank, last login and a captain
 * thumbnail, which Awake creates at a fixed offset before SetData can run.
 */
using UnityEngine;

public class SGWindowFriendConfirm : SGWindowContent {
	[SerializeField] private GameObject Thumb;
	private TileListItem thumb;

	void Awake(){
		thumb = Factory.Instance.createGameObject(Thumb,gameObject,"Thumb").GetComponent<TileListItem>();
		thumb.transform.SetLocalXY(-90,60);
	}

	// Use this for initialization
	void Start () {
	
	}

	public void SetData( FriendListData data ){
		this.transform.FindLabel("Bg/Name").text = data.text;
		// The thumbnail takes a TileListData that wraps the captain, not the friend record itself.
		TileListData d = new TileListData();
		d.data = data.captain;
		thumb.data = d;

		this.transform.FindLabel("Bg/RankBg/Label").text = LanguageManager.Instance.lang("rank") + LanguageManager.SPACE + data.level.ToString();

		this.transform.FindLabel("LastDate").text = data.last_login;
	}
}
