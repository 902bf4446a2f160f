/*
 * Creates a transfer code. OnSubmit checks that the password in "Bg/Input" is 4 to 12 characters
 * long and posts it. On success it opens TransferCompleteScene with the code, password and expiry
 * returned by the server.
 */
using UnityEngine;
using System.Collections;
using Com.Game.Extension;

public class TransferCreateScene : SceneObject 
{
	void Awake () {
        this.is_back_btn = true;
        OnAwake();
	}
    
	void Start () {
        OnStart();
	}
    
    public void OnSubmit () 
    {
        UIInput input = gameObject.transform.Find<UIInput>("Bg/Input");
        string password = input.value;
        
        // Both limits are inclusive: 4 and 12 characters pass, while 3 and 13 show the error.
        if(password.Length < 4 || password.Length > 12)
        {
            ErrorHelper.Error(GetInputError());
            return;
        }
        
        // Only a success callback is passed; no failure handler is given here.
        SingletonMonoBehaviour<NetworkManager>.Instance.POST(
            Config.GetSSLUrl("user_transfer/create"),
            Com.Game.Util.SGUtil.StringDictionary("password", password),
            delegate(int result, System.Collections.IDictionary res) {
                // The parameters come from the response rather than the input, so the completion
                // screen shows what the server returned.
                SingletonMonoBehaviour<SceneManager>.Instance.changeScene(
                    "TransferCompleteScene",
                    Com.Game.Util.SGUtil.Hash("code", res["code"], "password", res["password"], "expire", res["expire"]),
                    false
                );
            }
            , null
            , true
        );
	}
    
    private string GetInputError()
    {
        var lm = SingletonMonoBehaviour<LanguageManager>.Instance;
        // The message joins "4", localized words and "12", then fills the err_str_length template.
        string message = "4" + lm.lang("string") + lm.lang("over") + "12" + lm.lang("under");
        return SingletonMonoBehaviour<LanguageManager>.Instance.lang("err_str_length", message);
    }
}
