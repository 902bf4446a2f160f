/*
 * Sells an increase of the unit bag limit for 10 premium. On Start it checks the premium balance,
 * then whether the limit can still grow, and shows the matching dialog. Confirming posts the
 * purchase, and the response replaces local data through SetAllData before a completion dialog
 * appears. A failed post reopens the confirmation, and each terminal dialog goes back to the
 * previous scene.
 */
using UnityEngine;
using System.Collections;

public class ShopUnitBagLimitScene : ShopSceneObject 
{
    void Start()
    {
        this.back_scene = "ShopScene";
        this.bg_forward = SingletonMonoBehaviour<PrefabManager>.Instance.LoadTexture("shop.bg");
        this.is_back_btn = true;
		// OnStart runs before the checks, so the scene is set up before any dialog opens.
		OnStart();
        
        // The cost is fixed at 10 premium; a shortfall ends here with the no-premium dialog.
        if(!CanBuy(10))
        {
            NotHavePremium();
            return;
        }
        
        if(!Unit.IsAddUnitBagLimit())
        {
            NotReady();
            return;
        }
        
        Ready();
	}
    
    private void Ready()
    {
        // The body shows the current limit and the limit after purchase, e.g. a limit of 50 shows
        // "50" and "55".
        int current = SingletonMonoBehaviour<DataManager>.Instance.unit_bag_limit;
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_body", current.ToString(), (current + 5).ToString()),
            "blackout", false,
            "type", WindowManager.TYPE_CONFIRM,
            "btn_ok_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("limit_add"),
            "btn_ng_txt", SingletonMonoBehaviour<LanguageManager>.Instance.lang("back"),
            "callbackNg", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
            ,
            "callbackOk", delegate() {
                // Windows close before the request is posted.
                SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
                
                Execute();
            }
        ));
    }
    
    private void NotReady()
    {
        // Both values shown are the current limit, since no increase is possible, and the "full"
        // text is appended.
        int current = SingletonMonoBehaviour<DataManager>.Instance.unit_bag_limit;
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_body", current.ToString(), current.ToString()) + SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_full"),
            "blackout", false,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
        ));
    }
    
    private void Execute()
    {
        // Success goes to Complete and failure goes to Error.
        SingletonMonoBehaviour<NetworkManager>.Instance.POST(Config.getUrl("shop_bag_limit/execute"), Com.Game.Util.SGUtil.StringDictionary("key", "hogehoge"), this.Complete, this.Error, true);
	}
    
    private void Complete(int result, System.Collections.IDictionary data)
    {
        // The response replaces local data before the dialog, so the new limit is already in place
        // when the scene goes back.
        SingletonMonoBehaviour<DataManager>.Instance.SetAllData(data);
        
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", title,
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_limit_complete"),
            "blackout", false,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.backScene();
            }
        ));
    }
    
    private void Error(int result)
    {
        // Any failure reopens the confirmation so the user can retry or go back; the result code
        // is not inspected.
        Ready();
    }
}
