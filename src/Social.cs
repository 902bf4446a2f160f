/*
 * Opens external sharing and review pages. Invite text is made by formatting the user's uid into
 * DataManager's invite_message and is sent to LINE or Twitter as an escaped URL query. SendReview
 * asks the server for the review URL first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;

/// <summary>
/// SNS連携処理
/// </summary>
public class Social
{
    private static NetworkManager.CompleteHandler delAlreadyFriends;

    /// <summary>
    /// ライン通知
    /// </summary>
    public static void SendLineMessage(string uid)
    {
        string message = string.Format(DataManager.Instance.invite_message, uid);
        string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(message);
        Application.OpenURL(url);
    }

    /// <summary>
    /// ツイッター通知
    /// </summary>
    public static void SendTwitterMessage(string uid)
    {
        string message = string.Format(DataManager.Instance.invite_message, uid);
        // The localized app name is added as a hashtag before escaping, so the whole text goes in
        // one parameter.
        string url = "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(message + " #" + LanguageManager.Instance.lang("appname"));
        Application.OpenURL(url);
    }

    /// <summary>
    /// レビュー画面
    /// </summary>
    public static void SendReview(string uid)
    {
        NetworkManager.Instance.GET(Config.getUrl("navigation/review"), delegate(int result, IDictionary data) {

			// Before opening the page, every loaded mission of type 999 is marked cleared in
			// memory.
			foreach(IDictionary mission in DataManager.Instance.mission_list) {
				if(mission["type"].ToString() != "999") {
					continue;
				}
				mission["is_clear"] = true;
			}

            string url = data["review_url"].ToString();
            Application.OpenURL(url);
        }, null, true);
    }
}
