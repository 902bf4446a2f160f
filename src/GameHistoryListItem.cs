/*
 * Shows a past game with VS and the opponent name, the score line, a lose or draw icon, and the
 * captain tile under the child Thumb made in Awake.
 */
using UnityEngine;

public class GameHistoryListItem : ListItem<GameHistoryListData>
{
	private string VS = "VS " ;
	private string PIPE = " - ";

	public GameObject TileItem;

	private void Awake() {
		GameObject o = Factory.Instance.createGameObject(TileItem,gameObject,"Thumb");
		o.transform.SetLocalX(-108);
	}

	protected override void SetData(GameHistoryListData value){
		base.SetData(value);
		transform.FindLabel("Label").text = VS + value.name;

		// Found by the name Thumb given to the tile in Awake.
		TileListItem item = transform.Find<TileListItem>("Thumb");
		TileListData data = new TileListData();
		data.show_rhea = true;
		data.hide_level = true;
		data.data = value.captain;
		transform.FindLabel("Sub").text = value.score1 + PIPE + value.score2;
		item.data = data;
		data.hide_level = true;

		// Only a loss or a draw changes the Result sprite; when score1 is higher the prefab's
		// sprite stays. Example: 2 - 3 shows icn_lose.
		if (value.score1 < value.score2) {
			transform.FindSprite("Result").spriteName = "icn_lose";
		} else if (value.score1 == value.score2) {
			transform.FindSprite("Result").spriteName = "icn_draw";
		}
	}
}
