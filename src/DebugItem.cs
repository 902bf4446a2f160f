/*
 * On each left-button press, logs the name of the 2D collider under the mouse, using camera c to
 * map screen to world.
 */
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
	
	private void Update() { 
		if(Input.GetMouseButtonDown(0)) {
			Vector3 p = c.ScreenToWorldPoint(Input.mousePosition);
			Collider2D hitCollider = Physics2D.OverlapPoint (p);
			if (hitCollider) {
				GameObject hit = hitCollider.transform.gameObject;
				Debug.Log(hit.name);
				
			}
		}
	}
} 
