/*
 * Builds friend rows from the public list at Start, or whenever applyList is called later,
 * replacing earlier rows and refreshing.
 */
using System.Collections;
using System.Collections.Generic;

public class FriendListProvider : ListProvider<FriendListData,FriendListItem> {

	public IList list;
		
	public void Start() {
		applyList();
	}

	public void applyList() {
		// A null list leaves the existing rows untouched.
		if (list == null) { return; }
		resetData();
		foreach (IDictionary data in list) {
			FriendListData item = new FriendListData ();
			item.SetData (data);
			data_list.Add(item);
		}
		refresh();
	}
}
