/*
 * Restores an account from a transfer code, on a screen with the header and footer hidden. Submit
 * requires both the code and password fields to be non-empty and posts them. On success it saves
 * the returned owner_id and password and resets scores and local data. It then shows a dialog
 * whose OK closes all windows and reopens StartScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game.Extension;

public class TransferRemakeScene : SceneObject
{
    void Start()
    {
        this.is_hide_footer = true;
        this.is_hide_header = true;
        this.is_back_btn = true;
        OnStart();
    }
    
    public void Submit()
    {
        UIInput code_input = gameObject.transform.Find<UIInput>("Bg/Code");
        UIInput password_input = gameObject.transform.Find<UIInput>("Bg/Password");
        // An empty code or password stops here with a localized error, and no request is sent.
        if(code_input.value.Length == 0 || password_input.value.Length == 0)
        {
            ErrorHelper.Error(SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_no_input"));
            return;
        }
        
        SingletonMonoBehaviour<NetworkManager>.Instance.POST(
            Config.GetSSLUrl("user_transfer_remake/execute"),
            Com.Game.Util.SGUtil.StringDictionary("code", code_input.value, "password", password_input.value),
            delegate(int result, System.Collections.IDictionary res) {
                // The new owner_id and password are saved before local scores and data are reset.
                SingletonMonoBehaviour<DataManager>.Instance.Save("owner_id", res["owner_id"].ToString());
                SingletonMonoBehaviour<DataManager>.Instance.Save("password", res["password"].ToString());
                
                Score.Reset();
                SingletonMonoBehaviour<DataManager>.Instance.ResetData();
                OnResponse();
            }
            , null
            , true
        );
	}
    
    private void OnResponse()
    {
        SingletonMonoBehaviour<WindowManager>.Instance.createWindow(Com.Game.Util.SGUtil.Hash(
            "title", SingletonMonoBehaviour<LanguageManager>.Instance.lang("transfer_remake_title"),
            "body", SingletonMonoBehaviour<LanguageManager>.Instance.lang("transfer_remake_body"),
            "blackout", true,
            "type", WindowManager.TYPE_DEFAULT,
            "callbackOk", delegate() {
                SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
                // Going back to StartScene lets the start flow run again with the newly saved
                // identity.
                SingletonMonoBehaviour<SceneManager>.Instance.changeScene("StartScene");
            }
        ));
    }
    
	public void Back ()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.backScene();
	}
}
