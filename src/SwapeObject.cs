using UnityEngine;

/// <summary>
/// Records the press point when a click lands on this object's collider.
/// </summary>
public class SwapeObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// タッチ
		if(Input.GetMouseButtonDown(0)) {

			// タップ座標
			Vector2 point = (Vector2)Input.mousePosition;

			// ワールド座標
			Vector2 v = (Vector2)Camera.main.ScreenToWorldPoint(point);

			// 指定の座標にヒットするコライダーを取得。
			Collider2D col = Physics2D.OverlapPoint(v);

			// レイを飛ばす
			RaycastHit2D hit = Physics2D.Raycast(v, -Vector2.up);

			//何かに当たったら
			if (col != null && col.gameObject == gameObject){
				onMouseDownFlg = true;
				mouseDownPoint = point;
			}
		}
	}

	bool onMouseDownFlg;
	// 始めにタップした座標
	Vector2 mouseDownPoint;
}
