using UnityEngine;

public class DebugItem : MonoBehaviour
{
	public Camera c;
	
	private void OnClick() {
	}
	
	private void OnTap() {
	}
	
	private void Start() { 
	}
	
	/// <summary>
	/// On a left click, logs the name of the 2D collider under the pointer, as seen through camera
	/// c.
	/// </summary>
	private void Update() { 
		if(Input.GetMouseButtonDown(0)) {
			Vector3 p = c.ScreenToWorldPoint(Input.mousePosition);
			Collider2D d = Physics2D.OverlapPoint (p);
			if (d) {
				GameObject hit = d.transform.gameObject;
				Debug.Log(hit.name);
				
			}
		}
	}
} 
