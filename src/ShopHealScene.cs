/*
 * Heal purchase scene. After the base start it shows the missing-premium path if CanBuy(10) fails,
 * a full-strength notice, or else a heal confirm. Confirming runs HealComponent.Execute, which
 * returns on success and reopens the confirm on error.
 */
using UnityEngine;

public class ShopHealScene : ShopSceneObject
{
	void Start()
	{
		// Set before OnStart, which applies bg_forward to the layout.
		bg_forward = PrefabManager.Instance.LoadTexture("shop.bg");
        is_back_btn = true;

        OnStart();
		// Premium is checked before strength, so a player lacking both gets the premium message.
		if (!CanBuy (10))
		{
			NotHavePremium();
			return;
		}

        if (User.IsFullStrength())
        {
            NotReady();
            return;
        }

		Ready ();

	}

    void Ready()
    {
        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("shop_heal_body"), "blackout", false, "type", WindowManager.TYPE_CONFIRM, "btn_ok_txt", LanguageManager.Instance.lang("heal"), "btn_ng_txt", LanguageManager.Instance.lang("back"), "callbackNg", (() =>
        {
            SceneManager.Instance.backScene();
        }), "callbackOk", (() =>
        {
            WindowManager.Instance.closeWindowAll();
            // Requires a HealComponent on this same object.
            gameObject.GetComponent<HealComponent>().Execute(Complete, Error);
        })));
    }


    void NotReady()
    {
        WindowManager.Instance.createWindow(SGUtil.Hash("title", title, "body", LanguageManager.Instance.lang("shop_heal_body") + LanguageManager.Instance.lang("shop_heal_full"), "blackout", false,"callbackOk", (() => { SceneManager.Instance.backScene();})));
    }
    void Complete()
    {
        SceneManager.Instance.backScene();
    }
    void Error(int result)
    {
        // A failed heal shows the confirm window again.
        Ready();
    }
}
