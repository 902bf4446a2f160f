/*
 * On Start, fills the Value label with the friend summary's commit_count over the friend limit,
 * written as "count/limit".
 */
using UnityEngine;

public class FriendSummary : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		DataManager dm  = SingletonMonoBehaviour<DataManager>.Instance;
		transform.FindLabel("Value").text = dm.friend_summary["commit_count"].ToString() + "/" + dm.friend_limit.ToString();
	}
}
