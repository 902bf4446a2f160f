/*
 * Lists friends to battle: it fetches the list on start, hands it to the inherited provider, and
 * sends a chosen friend to BattleConfirmScene with the friend battle url. An empty list shows the
 * no-list state instead, and a failed first request returns to the previous scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleFriendScene : FriendListSceneObject
{
	private void Awake()
	{
		OnAwake();
	}
    
	private void Start ()
	{
		OnStart();
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (Config.getUrl ("battle_friend/index"),
			new NetworkManager.CompleteHandler(this.OnReady),
			new NetworkManager.ErrorHandler(this.OnError),
			true
		);
	}
	
	private void OnReady (int result, IDictionary res)
	{
		IList list = (IList) res["list"];
		// With no friends, the provider is left as it was and ApplyList is not scheduled.
		if(list.Count == 0)
		{
			NoList();
			return;
		}
		Unit.MergeListForCaptain (list);
		provider.clean ();
		provider.list = list;
		this.Invoke("ApplyList" , 0.3f);
	}
	
	protected override void onSelect (FriendListData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("BattleConfirmScene", SGUtil.Hash(new object[]{"data", data, "url", "battle_friend/execute", "back", "BattleFriendScene"}));
	}
	protected override void SetResponse (IDictionary res)
	{
		IList list = (IList) res["list"];
		Unit.MergeListForCaptain (list);
		provider.clean ();
		provider.list = list;
		this.Invoke("ApplyList" , 0.2f);
		// Unlike OnReady, an empty list still schedules ApplyList, and NoList is scheduled next to
		// it with the same delay.
		if(provider.list.Count == 0)
		{
			this.Invoke("NoList" , 0.2f);
		}
	}
	
	public void OnScorebook ()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (Config.getUrl ("battle_friend/history"), new NetworkManager.CompleteHandler(this.ScorebookCallback), null);
	}
	
	private void ScorebookCallback (int result, IDictionary data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene (
			"QuestHistoryScene" 
			, SGUtil.Hash (new object[]{"data", data ["list"]})
		);
	}
	
	private void OnError (int result)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.backScene ();
	}
	
}
