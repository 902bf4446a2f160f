/*
 * Holds one gacha entry read from a dictionary by Init, with friendpoint stored in fp.
 */
using System.Collections;
using System.Collections.Generic;

public class GachaListData: ListData {
	public string master_id;
	public string name;
	public string title;
	public int    place;
	public int    tab;
	public string ticket;
	public int    fp;
	public int    premium;

	public void Init(IDictionary data) {
		master_id = data["master_id"].ToString();
		name      = data["name"].ToString();
		// tab, place, premium and friendpoint must hold boxed ints; any other type makes the cast
		// throw partway through Init.
		tab       = (int)data["tab"];
		title     = data["title"].ToString();
		place     = (int)data["place"];
		ticket    = data["ticket"].ToString();
		premium   = (int)data["premium"];
		fp        = (int)data["friendpoint"];
	}
}
