/*
 * Holds a cell prefab, a cell list and column and row counts; Sync creates the list when missing
 * and visits each column and row index pair.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGTable : MonoBehaviour
{
	[SerializeField]
	protected GameObject Cell;

	protected List<SGCell> cells;

	[SerializeField]
	protected int col = 1;
	[SerializeField]
	protected int row = 1;

	// Use this for initialization
	void Start ()
	{
		
	}

	void OnGUI()
	{
	}

	protected void Sync()
	{
		if(cells == null) { cells = new List<SGCell>(); }

		for( int i=0; i<col; i++ ) {
			for( int j=0; j<row; j++ ) {
			}
		}
	}
}
