/*
 * Turns game history dictionaries into rows numbered by position, with the log read from the data
 * key, and applies the list.
 */
using System.Collections;
using System.Collections.Generic;

public class GameHistoryListProvider : ListProvider<GameHistoryListData,GameHistoryListItem> {
	public void Set(IList list) {
		int i = 0;
		// Called before the loop, which then reads each entry's captain key.
		Unit.MergeListForCaptain (list);
		foreach (IDictionary data in list) {
			GameHistoryListData item = new GameHistoryListData ();
			item.name = data["name"].ToString ();
			item.index = i;
			item.score1 = (int)data["score1"];
			item.score2 = (int)data["score2"];
			item.log    = (IDictionary)data["data"];
			item.captain = (IDictionary)data["captain"];
			data_list.Add (item);
			i++;
		}

		apply ();
	}
}
