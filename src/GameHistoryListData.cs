/*
 * Holds one game history row; the item compares score1 with score2 to choose the result icon.
 */
using System.Collections;
using System.Collections.Generic;

public class GameHistoryListData: ListData {
	public string    id;
	public string    name;
	public IDictionary captain;
	public int       score1;
	public int       score2;
	public string    sb1;
	public string    sb2;
	public string    sub;
	public IDictionary   log;
}
