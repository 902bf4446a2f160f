/*
 * Shows one received item: SetItem adds an item thumbnail as a child and writes the count after a
 * multiply sign, and Start shifts the whole view up.
 */
using UnityEngine;

public class SGWindowItemReceive : MonoBehaviour {
	[SerializeField] private GameObject ThumbItem;

	// Use this for initialization
	void Start () {
		this.transform.SetLocalY(30);
	}

	public void SetItem(int item_type,string item_id,int item_count){
		ThumbItem th = Factory.Instance.createGameObject(this.ThumbItem,gameObject).GetComponent<ThumbItem>();
		th.transform.SetLocalXY(0,0);
		th.SetItem(item_type, item_id, item_count);

		this.transform.FindLabel("Count").text = LanguageManager.MULTIPLY + item_count.ToString();
	}
}
