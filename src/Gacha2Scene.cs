/*
 * Gacha screen with tabs, each bound to one GachaListProvider page. Start wires the tab and select
 * callbacks, hides the reward button unless invites are on, badges the third tab and calls Init.
 * Init reuses the "list" and "arrived" params if the scene received them, otherwise it fetches
 * them. OnInit hands the list to every provider by page number. Selecting an entry passes it, the
 * list and arrived to GachaConfirmScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gacha2Scene : SceneObject
{
	[SerializeField]
	private SGTabs tabs;
	[SerializeField]
	private List<GachaListProvider> providers;
	[SerializeField]
	private GameObject rewardBtn;
	/// <summary>
	/// Provider whose list is shown. It stays null until OnInit or the first tab change.
	/// </summary>
	private GachaListProvider current;

	private IList list;
	private IDictionary arrived;

	void Start ()
	{
		this.is_back_btn = true;
		// Back returns to HomeScene, not to the previous scene.
		this.back_scene = "HomeScene";

		this.OnStart();

		tabs.OnChange = OnChange;

		this.is_back_btn = true;

		if(!SingletonMonoBehaviour<DataManager>.Instance.is_invite) {
			rewardBtn.SetActive(false);
		}

		SingletonMonoBehaviour<DataManager>.Instance.setMemory("gacha2", true);
		foreach(GachaListProvider provider in providers) {
			provider.onSelect = OnSelect;
		}

		int free_price = SingletonMonoBehaviour<DataManager>.Instance.free_gacha_price;
		int friendpoint = (int) SingletonMonoBehaviour<DataManager>.Instance.currency["friendpoint"];
		// The badge shows how many free draws the friend points buy, by integer division: 250
		// points at a price of 100 gives 2. A price of 0 throws DivideByZeroException.
		tabs.list[2].GetComponent<SGBadge>().SetBadge(friendpoint/free_price).SetScale(0.6f).SetXY(35,18);

		Init();
	}

	void Init()
	{
		// Params already holding a list skip the network request and go through the same OnInit
		// path, with a result of 1.
		if(existParam("list")) {
			OnInit(1, new Dictionary<string, object>(){
				{"list", getParam<IList>("list")},
				{"arrived", getParam<IDictionary>("arrived")}
			});
		} else {
			SingletonMonoBehaviour<NetworkManager>.Instance.GET(Config.getUrl("gacha2/index"), OnInit, OnError);
		}
	}

	void OnInit(int result, IDictionary data)
	{
		list = (IList) data["list"];
		arrived = (IDictionary) data["arrived"];

		int page = 1;
		foreach(GachaListProvider provider in providers) {
			// Providers get pages 1, 2, 3 and so on in list order, all from the same list.
			provider.InitList(page++, list);
		}
		// A tab chosen before the list arrived stays current.
		if(current == null) {
			current = providers[0];
		}
	}

	public void OnReward()
	{
		Application.OpenURL(Config.getUrl("advt/r/"+User.GetUID(false)+"/" + Config.Os()));
	}

	private void OnSelect(GachaListData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("GachaConfirmScene", new Hash(){
			{"data", data},
			{"list", list},
			{"arrived", arrived}
		});
	}

	void OnChange()
	{
		// Before the list arrives (or when it fails) the first tab's list is the one shown.
		if(current == null) {
			current = providers[0];
		}
		current.gameObject.SetActive(false);
		// The tab number counts from 1, so tab 1 shows providers[0].
		current = providers[tabs.tab-1];
		current.gameObject.SetActive(true);
	}

	private void OnError(int result)
	{
	}

	void OnDestroy()
	{
		// The params stored for this scene are dropped on destroy, so a later visit fetches the
		// list again.
		SingletonMonoBehaviour<SceneManager>.Instance.RemoveParams("Gacha2Scene");
	}
}
