/*
 * Shows another user's league profile. Start posts user_id, and the reply sets the title to that
 * user's nickname and hands the summary, record and deck lists to the Top sub-scene; a failed
 * request goes back.
 */
using UnityEngine;
using System.Collections;

public class LeagueUserScene : SceneObject
{
	[SerializeField]
	LeagueTopSubScene Top;
	

	// Use this for initialization
	void Start ()
	{
		is_back_btn = true;
		OnStart ();
		
		NetworkManager.Instance.POST (Config.getUrl ("league_user/detail"), SGUtil.StringDictionary (new string[] {
            "user_id", getParam<string> ("user_id")
        }), delegate(int result, IDictionary res) {
			Top.gameObject.SetActive (true);
			LayoutManager.Instance.setTitle (res ["nickname"].ToString ());
			LayoutManager.Instance.title.applyTitle ();
			Top.gameObject.SetActive (true);
			Top.InitUser (getParam<string> ("user_id"), (IDictionary)res ["summary"], (IList)res ["record"], (IList)res ["deck"]);
						
		}, delegate(int result) {
			SceneManager.Instance.backScene ();
		}, true);
	}
	
}
