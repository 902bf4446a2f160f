/*
 * Shows a mission reward: SetItem creates an item thumbnail at the origin and labels Count with a
 * multiply sign and the count.
 */
using UnityEngine;

public class SGWindowMissionReceive : MonoBehaviour {
	[SerializeField] private GameObject ThumbItem;

	public void SetItem(int item_type,string item_id,int item_count){
		ThumbItem th = Factory.Instance.createGameObject(this.ThumbItem,gameObject).GetComponent<ThumbItem>();
		th.transform.SetLocalXY(0,0);
		th.SetItem(item_type, item_id, item_count);

		this.transform.FindLabel("Count").text = LanguageManager.MULTIPLY + item_count.ToString();
	}
}
