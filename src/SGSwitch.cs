/*
 * A drag-operated on/off switch. The "Bar" sprite fills toward the "Bg" width and the "Icn" sprite
 * slides to the matching end. The sign of a drag's total delta picks the new state, and OnChange
 * fires at once. Update then animates speed units per frame until SetFlag snaps the final layout.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class SGSwitch : MonoBehaviour
{
	private UISprite bar;
	private UISprite icn;
	private UISprite bg;

	private bool _moving = false;
	private bool _dragging = false;

	private float _dx = 0;
	private bool flag = true;

	private int speed = 12;
	public delegate void ChangeDelegate(bool flag);
	public ChangeDelegate OnChange;

	void Awake ()
	{
		bar = transform.FindSprite("Bar");
		icn = transform.FindSprite("Icn");
		bg = transform.FindSprite("Bg");
	}

	/// <summary>
	/// This places the parts instantly and never calls OnChange. When on, the bar is full width and
	/// the icon is centred on the right edge; when off, the bar is zero width and the icon sits at
	/// the left.
	/// </summary>
	public void SetFlag( bool flag )
	{
		this.flag = flag;

		if(flag)
		{
			bar.width = bg.width;
			icn.transform.SetLocalX( bg.width - icn.width/2, false );
		}
		else
		{
			bar.width = 0;
			icn.transform.SetLocalX( icn.width/2, false );
		}
	}
	void OnDragStart()
	{
		// A drag that starts during the animation is ignored, and its end is dropped because
		// _dragging stays false.
		if(_moving) return;
		_dx = 0;
		_dragging = true;
	}

	void OnDrag( Vector2 delta )
	{
		_dx += delta.x;
	}

	void OnDragEnd()
	{
		if(!_dragging) {
			return;
		}

		_dragging = false;

		// A net leftward drag means off; anything else, including zero, means on. A drag toward
		// the current state changes nothing and fires nothing.
		if(_dx<0) {
			if(!flag){ return;}
			flag = false;
		} else {
			if(flag){ return;}
			flag = true;
		}
		_moving = true;
		if(OnChange!=null) OnChange(flag);
	}

	void Update()
	{
		if(!_moving)
			return;

		// Each frame the bar shrinks by 12 and the icon moves 12 left. Once the bar is no wider
		// than the icon, SetFlag(false) snaps the final layout.
		if(!flag)
		{
			bar.width -= speed;
			icn.transform.SetLocalX(-speed,true);

			if(bar.width <= icn.width) {
				SetFlag(false);
				_moving = false;
			}
		}
		else
		{
			bar.width += speed;
			icn.transform.SetLocalX(+speed,true);

			if(bar.width >= bg.width) {
				SetFlag(true);
				_moving = false;
			}
		}
	}
}
