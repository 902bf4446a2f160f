/*
 * Sells an increase of the unit deck limit, priced by DataManager.shop_deck_price. Start checks
 * the premium balance first, then whether the deck limit can still grow, and shows a no-premium,
 * full or confirmation dialog accordingly. Confirming posts the purchase, SetAllData applies the
 * response, and a completion dialog leads back. A failed post shows the confirmation again.
 */
using UnityEngine;
using System.Collections;

public class ShopUnitDeckLimitScene : ShopSceneObject 
{
    void Start()
    {
        this.bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("shop.bg");
        this.is_back_btn = true;
		OnStart();
        
        // The price comes from DataManager, and the same value is shown in the confirmation body.
        if(!CanBuy(SingletonMonoBehaviour<DataManager>.Instance.shop_deck_price))
        {
            NotHavePremium();
            return;
        }
        
        if(!Unit.IsAddUnitDeckLimit())
        {
            NotReady();
            return;
        }
        
        Ready();
	}
    
    private void Ready()
    {
        // The body is given the price, the current limit and the limit plus one, e.g. price 100
        // with limit 3 shows 100, 3 and 4.
        int current = SingletonMonoBehaviour<DataManager>.Instance.unit_deck_limit;
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_deck_body", SingletonMonoBehaviour<DataManager>.Instance.shop_deck_price.ToString(), current.ToString(), (current + 1).ToString()),
            "blackout", false,
            "type", WindowManager.TYPE_CONFIRM,
            "btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("limit_add"),
            "btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back"),
            "callbackNg", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
            ,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
                
                Execute();
            }
        ));
    }
    
    private void NotReady()
    {
        // The deck body is looked up without arguments, followed by the "full" text.
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_deck_body") + SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_deck_full"),
            "blackout", false,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
        ));
    }
    
    private void Execute()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.POST( Config.getUrl("shop_deck_limit/execute"), Com.Game.Util.SGUtil.StringDictionary("key", "hogehoge"), this.Complete, this.Error, true);
	}
    
    private void Complete(int result, System.Collections.IDictionary data)
    {
        // The response replaces local data before the completion dialog is shown.
        SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
        
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_deck_complete"),
            "blackout", false,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
        ));
    }
    
    private void Error(int result)
    {
        // Any failure code returns to the confirmation dialog.
        Ready();
    }
}
