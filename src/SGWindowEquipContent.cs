/*
 * Drives the equipment strengthen flow inside the current window: SetData shows an item,
 * ChangeIntensify rewires the window's OK and back buttons, and OnIntensify posts the request and
 * starts a waiting animation. The server reply is stored in res and drives a chain of steps:
 * FinishIntensify waits half a second, SuccessAnimation plays a success or fail effect, and
 * FinishAnimation applies the returned equipment, coins and button state. SetData must run before
 * ChangeIntensify or OnIntensify, since both read data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

public class SGWindowEquipContent : MonoBehaviour {
	[SerializeField] private GameObject Detail;
	[SerializeField] private EquipIntensify intensify;
	[SerializeField] private GameObject anime;
	[SerializeField] private TextureAnimator anime_jiji;
	[SerializeField] private TextureAnimator anime_success;
	[SerializeField] private UISprite anime_fail;

	private EquipDetailComponent detail;
	private ItemEquipListData data;

	public delegate void IntensifyDelegate(ItemEquipListData data);
	public IntensifyDelegate Callback;

	private IDictionary res;

	/// <summary>
	/// Sent with the intensify request, and used as the key suffix into item_equip_data when the
	/// response has equip_param.
	/// </summary>
	public string unit_bag_id = string.Empty;

	void Awake() {

		// Creates the detail view as a child before SetData can use it; the intensify panel stays
		// hidden until ChangeIntensify.
		detail = Factory.Instance.createGameObject(Detail, gameObject).GetComponent<EquipDetailComponent>();
		detail.transform.SetLocalY(25f);

		intensify.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	}

	public void SetData(ItemEquipListData data){
		detail.SetData(data);
		this.data = data;
	}

	public void ChangeIntensify(){
		SGWindow w = WindowManager.Instance.current();
		w.BtnOkLabel.text = LanguageManager.Instance.lang("intensify");
		w.BtnNgLabel.text = LanguageManager.Instance.lang("back");
		w.callbackOk = OnIntensify;
		w.callbackNg = OnNg;
		w.Refresh();

		intensify.SetData(data);

		// Re-enabled here because CheckAlert may have disabled it on an earlier call.
		w.BtnOk.GetComponent<SGTapObject>().enabled = true;
		CheckAlert();
	}

	void CheckAlert(){
		// Level 10 is treated as the cap: the limit alert is shown and the OK tap is disabled.
		if( data.level == 10 ){
			intensify.Alert( LanguageManager.Instance.lang("equip_intensify_limit") );
			SGWindow w = WindowManager.Instance.current();
			w.BtnOk.GetComponent<SGTapObject>().enabled = false;
		}
	}

	public void OnNg(){
		WindowManager.Instance.closeWindowAll();
	}

	public void OnIntensify(){
		SGWindow w = WindowManager.Instance.current();
	    // Both buttons stay hidden until FinishAnimation, so the request cannot be sent again
	    // while it is pending.
	    w.BtnNg.SetActive(false);
		w.BtnOk.SetActive(false);

		NetworkManager.Instance.POST( Config.getUrl("item_equip_intensify/execute"),
		                              SGUtil.StringDictionary(new string[]{
			"id",data.id,
			"unit_bag_id",unit_bag_id
		}),
		                              new NetworkManager.CompleteHandler(IntensifyCallback),
		                              new NetworkManager.ErrorHandler(IntensifyError),
		                              false );

		LayoutManager.Instance.blackout.SetActive(true);
		anime.SetActive(true);
		anime_jiji.Play();
	}

	void IntensifyError(int result){
	}

	void IntensifyCallback(int result,IDictionary res){
		this.res = res;

		// res must be stored before this call because SuccessAnimation and FinishAnimation read it
		// after the waiting animation ends.
		anime_jiji.Finish( FinishIntensify );
	}

	void FinishIntensify(){
		Invoke("SuccessAnimation",0.5f);
	}

	void SuccessAnimation(){
		if( (bool)res["success"] ){
			anime_success.Play( () => FinishAnimation() );
		}
		else{
			SGTweener.EffectLose( anime_fail.gameObject,FinishAnimation,0.8f,30).appendDelay(0.4f).play();
		}
	}

	void FinishAnimation(AbstractGoTween gt = null){

		anime.SetActive(false);
		anime_fail.alpha = 0;

		// On success, the bag entry is replaced only if it already exists, and the unit's equip
		// param is overwritten when returned. data is then rebuilt from equip_data, so both views
		// and the cap check show the new level.
		if( (bool)res["success"] ){
			IDictionary eq = (IDictionary)res["equip_data"];
			if( DataManager.Instance.item_equip_bag.Contains("id"+eq["id"].ToString()) ){
				DataManager.Instance.item_equip_bag["id"+eq["id"].ToString()] = eq;
			}

			if( res.Contains("equip_param") ){
				IDictionary equip_data =
					(IDictionary)DataManager.Instance
						.item_equip_data["id"+unit_bag_id];
				equip_data["param"] = res["equip_param"];
			}


			data.Init( eq );
			intensify.SetData( data );
			detail.SetData( data );

			CheckAlert();
		}

		// Coins are updated on both outcomes, so the response must carry a coin value that casts
		// to int.
		DataManager.Instance.currency["coin"] = (int)res["coin"];
		LayoutManager.Instance.SetCoin();
		intensify.SetCoin();

		SGWindow w = WindowManager.Instance.current();
	    w.BtnNg.SetActive(true);
		w.BtnOk.SetActive(true);
		w.Refresh();

		// Callback is optional and receives data only after the window buttons are restored.
		if( Callback != null ){
			Callback( data );
		}
	}
}
