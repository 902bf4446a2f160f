/*
 * Holds one friend row read from a server dictionary, keeping the whole dictionary in data.
 */
using System.Collections;
using System.Collections.Generic;

public class FriendListData: LabelListData {
	public string user_id;
	public int    level;
	public IDictionary captain;
	public bool   is_friend;
	public string last_login = string.Empty;

	public void SetData(IDictionary data) {
		user_id = data["user_id"].ToString();
		// The as cast leaves text null when name is not a string.
		text    = data["name"] as string;
		level   = (int)data["level"];
		captain = (IDictionary)data["captain"];

		// last_login stays empty unless the key exists; then it is the localized last_login_date
		// text followed by the value.
		if (data.Contains ("last_login")) {
			last_login = LanguageManager.Instance.lang("last_login_date") + data ["last_login"].ToString();
		}

		this.data = data;
	}
}
