/*
 * Generic base that turns a list of ListData into renderer rows under this object and forwards
 * their taps and long taps to onSelect and onLongTap. Fill data_list and then call apply; refresh
 * destroys the rows and builds them again from the same data. It does no panel sizing or scroll
 * wiring.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SolvoVan;


public class ItemProvider<D,I> : MonoBehaviour where D : ListData where I : ListItem<D>
{
	public delegate void SelectHandler(D data);
	
	public GameObject itemRenderer;
	public ItemProvider<D,I>.SelectHandler onLongTap;
	public ItemProvider<D,I>.SelectHandler onSelect;
	
	public List<D> data_list = new List<D>();
	
	public List<I> item_list = new List<I>();

	
	/*************************
	    public method
	**************************/
	
	public void clean()
	{
		foreach(I item in item_list) {
			// Destroy only takes effect later in the frame, so deactivating first hides the row at
			// once.
			NGUITools.SetActive(item.gameObject, false);
			Destroy(item.gameObject);
		}
		item_list.Clear();
	}
	
	public void resetData()
	{
		data_list = new List<D>();
	}
	
	public void refresh()
	{
		clean();
		apply();
	}
	
	public void apply()
	{
		if( data_list == null ) return;

		int i = 0;
		
		foreach(D data in data_list) {
			GameObject go = (GameObject)Instantiate(itemRenderer,new Vector3(0,0,0), Quaternion.identity);
			go.transform.parent = gameObject.transform;
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.position = new Vector3(0,0,0);
			
			I item_script = go.GetComponent<I>();	
			// A data index of 0 takes the loop position, e.g. indices 0, 0, 0 become 0, 1, 2,
			// while an index of 5 stays 5 and names the object Item5.
			go.name = "Item" + ( (data.index > 0) ? data.index.ToString() : i.ToString() );
			item_script.index = (data.index > 0) ? data.index : i;
			if( data.index == 0 ) data.index = i;
			item_script = setItemProperty(item_script, data);
			
			
			item_list.Add(item_script);

			i++;
		}

		update();
        // The grid lays the children out once all the rows exist.
        gameObject.GetComponent<UIGrid>().Reposition();
	}
	
	public I getItem(int index)
	{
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
		// Looks the row up by data.index, so it relies on indices matching positions in item_list.
		I item = item_list[data.index];
		item.data = data;
		item.update();
	}

	//Override
	protected virtual I setItemProperty(I item,D data)
	{
		item.data = data;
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
