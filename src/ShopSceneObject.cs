/*
 * Shared base for premium-currency shop scenes: CanBuy compares a price with the player's
 * "premium" balance, and NotHavePremium shows a dialog whose OK returns to ShopScene.
 */
using Com.Game.Module;

public class ShopSceneObject : SceneObject
{
    protected bool CanBuy(int price)
    {
        // The cast requires currency["premium"] to hold a boxed int; a price equal to the balance
        // counts as affordable, e.g. price 10 with balance 10 returns true.
        int current = (int)SingletonMonoBehaviour<DataManager>.Instance.currency["premium"];
        return price <= current;
    }
    
    protected void NotHavePremium()
    {
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_not_premium_title"),
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("shop_not_premium_body"),
            "blackout", false,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<SceneManager>.Instance.changeScene("ShopScene", null, true);
            }
        ));
    }
}
