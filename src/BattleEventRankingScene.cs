/*
 * Fetches the battle event ranking on start and hands the returned entity and list to the ranking
 * provider; a failed request leaves the scene through backScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleEventRankingScene : SceneObject
{
	[SerializeField]
	private LeagueRankingListProvider provider;
	
	private IList list;
	private string entity;
	
	private void Start ()
	{
		is_back_btn = true;
		
		this.Init ();
		OnStart();
	}
	
	private void Init ()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.GET (Config.getUrl ("battle_event_ranking/index"),
		     delegate(int result, IDictionary data) {
		     	
				this.entity = (string)data["entity"];
				this.list = (IList) data["list"];
				this.SetList ();
			},
			new NetworkManager.ErrorHandler((int result) => 
			{
				SingletonMonoBehaviour<SceneManager>.Instance.backScene();
			})	
		);
	}
	
	private void SetList ()
	{
		this.provider.Set (this.entity, this.list);
	}
	
	public void OnReward ()
	{
		// The reward list is opened in a web view rather than fetched as data.
		SingletonMonoBehaviour<WindowManager>.Instance.createWebView(Config.getUrl ("battle_event_ranking_reward/index"));
	}
}
