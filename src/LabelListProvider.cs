/*
 * Builds a simple label list from the menues names when it starts, and lets SetDataHandler fill
 * extra fields of each row before the rows are created.
 */
using UnityEngine;
using System.Collections.Generic;
using SolvoVan;

public class LabelListProvider : ListProvider<LabelListData,LabelListItem>
{
	public List<string> menues;
	public ListProvider<LabelListData,LabelListItem>.SelectHandler SetDataHandler;

	public void InitLabel()
    {
		if(this.itemRenderer == null) {
			// Falls back to the shared label renderer loaded from resources.
			this.itemRenderer = Loader.Load<GameObject>("List/LabelItemRenderer");
		}
		if( menues == null || menues.Count == 0) return;
        int i = 0;
        foreach(string name in menues) {
            LabelListData data = new LabelListData();
            data.text = name;
            data.index = i;
			// Called before Add, so the handler can set sub, rest or bg ahead of apply.
			SetData( data );
            data_list.Add(data);

            i++;
        }
        apply();
    }
    private void SetData( LabelListData data) 
    {
        if(SetDataHandler != null) SetDataHandler(data);
    }

	void Start ()
	{
        this.InitLabel();
	}
}
