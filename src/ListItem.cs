/*
 * Base row view that tells taps apart from long taps and drags. OnPress records the press time,
 * Update fires onLongTap once the press has lasted Config.DURATION_LONG_TAP, and click fires
 * onClick only for short presses without a drag. A frame counter, wait, blocks repeats after
 * either event.
 */
using UnityEngine;
using SolvoVan;

public class ListItem<D> : MonoBehaviour where D : ListData
{
	public delegate void SelectHandler(D data);
	public SelectHandler onLongTap;
	public SelectHandler onClick;
	
	private float last_tap_time = 0;
	private bool is_tap = false;
	private int wait = 0;
	private bool is_dragging;
	
	protected int _index;
	protected D _data;
	
	public int index {
		get{
			return _index;
		}
		set{
			_index = value;
			// Keeps the bound data's index in step with the row.
			if(data != null)data.index = value;
		}
	}
	
	public D data {
		get{
			return _data;
		}
		set{
			// Routed through SetData so subclasses refresh their views whenever data is assigned.
			SetData(value);
		}
	}
	
	virtual protected void SetData(D value)
	{
		_data = value;
		// Back-reference that ListData.GetView reads.
		_data.view = this;
	}
	
	
	public virtual void click()
	{
		if( is_dragging ) return;
		
		if( this.wait > 0 ) return;

		// A press held for at least the long-tap time has already counted as a long tap, so it
		// gives no click.
		if( last_tap_time > 0 && (Time.realtimeSinceStartup - last_tap_time) >= Config.DURATION_LONG_TAP) {
			return;
		}
		
		if(onClick != null) {
			onClick(_data);
			// Blocks another click or long tap for 10 frames.
			wait = 10;
		}
	}
	
	void OnPress(bool isDown)
	{
		if( ! this.is_tap && isDown ) {
			this.is_tap = true;
			this.last_tap_time = Time.realtimeSinceStartup;
		}

		if( this.is_tap && ! isDown) {
			this.is_tap = false;
			is_dragging = false;
		}

	}
	
	void OnDrag(Vector2 delta)
	{
		// Movement in any direction counts as a drag.
		if( System.Math.Abs(delta.x) + System.Math.Abs(delta.y) > 10 ) {
			// The sum of the axis deltas must exceed 10, e.g. (6, 5) gives 11 and marks a drag,
			// while (5, 5) does not.
			is_dragging = true;
		}
	}
	
	void Update()
	{
		if(this.is_tap && (Time.realtimeSinceStartup - last_tap_time) >= Config.DURATION_LONG_TAP) {
			if(this.wait > 0) return;
			// No long tap fires while the parent scroll view is being dragged.
			if(this.GetComponent<UIDragScrollView>() != null  && this.GetComponent<UIDragScrollView>().scrollView != null && this.GetComponent<UIDragScrollView>().scrollView.isDragging) return;
			if(this.onLongTap != null) {
				this.onLongTap(_data );
				wait = 20;
			}
		} 
		
		// Counts wait down once per frame.
		if(this.wait > 0) this.wait--;
		
	}
	
	virtual public void update(){}
	
}
