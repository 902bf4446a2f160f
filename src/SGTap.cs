/*
 * After Set, waits for the next primary mouse press and calls the stored callback. The wait flag
 * is cleared first, so the callback can call Set again; if it does not, a one-only callback is
 * dropped.
 */
using UnityEngine;

public class SGTap : MonoBehaviour
{
	EventDelegate.Callback _OnTap;
	bool _is_check = false;
	bool _one_only = true;

	public void Set( EventDelegate.Callback OnTap, bool one_only = true )
	{
		_one_only = one_only;
		_OnTap = OnTap;
		_is_check = true;
	}

	void Update()
	{
		if(!_is_check) { return; }

		if(Input.GetMouseButtonDown(0)) {
			_is_check = false;
			_OnTap();

			if(_one_only && !_is_check) { _OnTap = null; }
		}
	}
}
