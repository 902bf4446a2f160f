/*
 * Generic scrolling list. Fill data_list and call apply to build one renderer row per item under
 * this object, each wired to the UIScrollView, with taps forwarded to onSelect and onLongTap.
 * Awake creates the lists and sizes the clipping panel from the screen height through Resize,
 * which subclasses can override. sort and Reposition reorder the rows on the grid, and updateData
 * refreshes the row bound to a given data object.
 */
using UnityEngine;
using System.Collections.Generic;
using SolvoVan;

public class ListProvider<D,I> : MonoBehaviour where D : ListData where I : ListItem<D>
{
	public delegate void SelectHandler(D data);
	public delegate void SetItemHandler(I item , D data);

	public GameObject itemRenderer;
	public GameObject ScrollBar;
	/// <summary>
	/// Source rows; apply builds one item per entry but does not clear earlier items itself.
	/// </summary>
	public List<D> data_list;
	public SelectHandler onLongTap;
	public SelectHandler onSelect;
	public SetItemHandler OnSetItem;
	public List<I> item_list;
    public bool is_auto_resize = true;
    public float py = 136;
    public float height = 256;
    /// <summary>
    /// Layout inputs for Resize; the worked example there shows how they combine.
    /// </summary>
    public float dy = 72;

	protected UIPanel panel;
	protected UIScrollView scrollView;
	protected UIScrollBar scrollBar;
	protected GameObject bar;
	/// <summary>
	/// Height of the last resize; an equal height makes Resize return early.
	/// </summary>
	protected float current_height_ = 0f;
	/// <summary>
	/// When above 0, rows are created through the Factory overload that takes this owner.
	/// </summary>
	private int _owner;
	protected List<GameObject> pool_items;

    public void SetOwner(int owner) {
        this._owner = owner;
    }
	// Awake
	private void Awake()
	{
		// The lists are created here, so any list assigned before Awake is replaced.
		this.item_list = new List<I>();
		this.data_list = new List<D>();
		scrollView = this.gameObject.GetComponent<UIScrollView>();
		panel = this.gameObject.GetComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        // Subclass hook; it runs before the first resize.
        this.OnAwake();
		// Sizes the panel once the components have been found.
		this.OnUpdate();
	}

    protected virtual void OnAwake() {
    }

	
	void Start ()
	{
	}

	public void SetResize(float h)
	{
        this.Resize(h);
	}

	protected virtual void Resize(float h)
	{
		if( !is_auto_resize )return;
		
		if(current_height_ == h) return;

		// Example: root height 640, h 256, py 136, dy 72 and height 256 give _py = 136 - (320 -
		// 128) = -56 and _dy = 72, so the rect sits at y 56 and the content is offset by 72.
		float _py = py - (SingletonMonoBehaviour<UIRootScale>.Instance.GetRootHeight() /2 - h / 2f ); 
		float _dy = dy + (h - height) / 2f;

		if(Config.Android() ) {
			// Android shifts both values by 18 in opposite directions.
			_dy += 18;
			_py -= 18;
		}

		panel.SetRect( 0f ,  - _py , 330f , h); 
		// The clip offset and local position move by the same amount in opposite directions, which
		// keeps the visible area in place.
		panel.clipOffset = new Vector2(0 , - _dy );
		transform.localPosition = new Vector3( 0 , _dy , 0 );
		current_height_ = h;
	}

	protected void OnUpdate()
	{
        if(SceneManager.is_awake && SingletonMonoBehaviour<UIRootScale>.Instance.GetRootHeight() > 480) {
            // Screens taller than 480 give the extra height to the list, e.g. root 640 with height
            // 256 resizes to 416.
            this.Resize( SingletonMonoBehaviour<UIRootScale>.Instance.GetRootHeight() - 480 + height);
        } else {
            this.Resize(height);
        }
	}


	public void clean()
	{
		foreach(I item in item_list) {
			// Destroys the row objects only; data_list is kept so apply can rebuild from it.
			Destroy(item.gameObject);
		}
		item_list = new List<I>();
	}
	
	public void resetData()
	{
		data_list = new List<D>();
	}
	
	public virtual void refresh()
	{
		clean();
		apply();
	}
	
	public virtual void apply()
	{
		if( data_list == null ) return;
		
		int i = 0;
		foreach(D data in data_list) {
			GameObject go ;
			if( _owner > 0 ) {
				go = SingletonMonoBehaviour<Factory>.Instance.CreateGameObject(_owner , itemRenderer , gameObject , null);
			} else {
				go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(itemRenderer , gameObject , null);
			}
			
			go.transform.parent = this.gameObject.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.position = new Vector3(0,0,0);

			I item_script = go.GetComponent<I>();	
			if( go.GetComponent<UIDragScrollView>() != null ) {
				// Dragging on a row scrolls this list.
				go.GetComponent<UIDragScrollView>().scrollView = this.GetComponent<UIScrollView>();
			}

			// A data index of 0 takes the loop position, so data built without indices is numbered
			// 0, 1, 2 and the Item names follow.
			go.name = "Item" + ( (data.index > 0) ? data.index.ToString() : i.ToString() );
			item_script.index = (data.index > 0) ? data.index : i;
			if(data.index == 0 ) data.index = i;
			item_script = setItemProperty(item_script, data);
			
			
			this.item_list.Add(item_script);
			
			i ++;
		}
		
		this.update();
		gameObject.GetComponent<UIGrid>().Reposition();
		// The panel is refreshed 0.1 s later, after the grid has placed the rows.
		this.Invoke("Rebuild" , 0.1f);
	}

	void Rebuild()
	{
		GetComponent<UIPanel>().Refresh();
	}

	public void Reposition()
	{
		int i = 0;
		foreach(I item in item_list) {
			// Writes each row's list position as its x so that horizontal grid sorting, which
			// orders by x, follows item_list order; OnSorting depends on this.
			item.transform.SetLocalX(i);
			i++;
		}
		GetComponent<UIGrid>().sorting = UIGrid.Sorting.Horizontal;
		GetComponent<UIGrid>().Reposition();
	}
	public void sort()
	{
		item_list.Sort(CompareItemByIndex);
		data_list.Sort(CompareByIndex);
		// Detaching and reattaching the children in sorted order makes the transform child order
		// match the indices.
		transform.DetachChildren();
		foreach(I item in item_list) {
			item.transform.parent = transform;
		}
		gameObject.GetComponent<UIGrid>().Reposition();
	}

	private int CompareItemByIndex(I a, I b)
	{
		// Subtraction gives ascending index order.
		return a.index - b.index;
	}
	
	private int CompareByIndex(D a, D b)
	{
		return a.index - b.index;
	}
	
	public I getItem(int index)
	{
		// An index at or past the end returns null.
		if( item_list.Count <= index ) return default(I);
		return item_list[index];
	}
	
	public D getData(int index)
	{
		if( data_list.Count <= index ) return default(D);
		return data_list[index];
	}
	
	public void updateData(D data)
	{
		Debug.Log("update");
		foreach(I item in item_list) {
			// Matches by reference, then reassigns the data so SetData runs again before update.
			if(item.data == data) {
				Debug.Log("update");
				item.data = data;
				item.update();
				break;
			}
		}
	}

	//Override
	protected virtual I setItemProperty(I item,D data)
	{
		// OnSetItem runs before the data is bound, so it sees the item still holding any earlier
		// data.
		if( OnSetItem != null ) OnSetItem(item , data);
		item.data = data;
		// Row clicks pass through _onSelect so subclasses can intercept them.
		item.onClick = _onSelect;
		item.onLongTap = _onLongTap;
		return item;
	}

	protected void update()
	{
		foreach(I item in item_list) {
			item.update();
		}
	}
	
	/*******************
	 	Event Callback
	********************/
	protected virtual void _onSelect(D data)
    {
		if( onSelect != null )  onSelect(data);
    }

	protected void _onLongTap(D data)
    {
		if( onLongTap != null )  onLongTap(data);
    }

}
