/*
 * Lays out active SGCell children left to right in one row. Each cell is centred on its scaled
 * width and moved down by half its scaled height, so top edges line up at y 0. The component also
 * runs in edit mode, and OnGUI repeats the layout while reposition is set.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SGRow : MonoBehaviour {

	[SerializeField]
	protected bool reposition;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public virtual void Execute ()
	{
		List<SGCell> list = GetChildList();
		Reposition(list);
	}

	void Reposition( List<SGCell> list )
	{
		int x = 0;

		foreach( SGCell cell in list )
		{
			// Size is the cell's reported size times its local scale, truncated to whole units.
			int w = (int)((float)cell.GetWidth() * cell.transform.localScale.x);
			int h = (int)((float)cell.GetHeight() * cell.transform.localScale.y);

			cell.transform.SetLocalXY( x + w/2, -h/2 );
			// The next cell starts 2 units before this one ends, so neighbours overlap. Widths 100
			// and 50 give centres at 50 and 123.
			x += w - 2;
		}
	}

	List<SGCell> GetChildList()
	{
		Transform t = this.transform;
		List<SGCell> list = new List<SGCell>();

		for( int i=0;i<t.childCount;i++ )
		{
			SGCell cell = t.GetChild(i).gameObject.GetComponent<SGCell>();

			// Children without an SGCell, or inactive ones, are skipped and take no space.
			if(cell && NGUITools.GetActive(cell.gameObject)) {
				list.Add( cell );
			}
		}

		return list;
	}

	/// <summary>
	/// OnGUI can run several times a frame, so the layout is redone each time while reposition is
	/// on.
	/// </summary>
	void OnGUI() {
		if(reposition) {
			Execute();
		}
	}
}
