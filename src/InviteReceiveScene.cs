/*
 * Redeems an invite. OnSubmit reads the uid typed into Content/Input and posts it to
 * invite/execute. On success, all returned data is stored through DataManager, then a completion
 * window appears whose OK button switches to HomeScene.
 */
using UnityEngine;
using System.Collections;
using System;

public class InviteReceiveScene : SceneObject {
    string uid;

	void Start () {
        is_back_btn = true;
        OnStart();

    }

    public void OnSubmit() {
        UIInput input = gameObject.transform.Find("Content/Input").GetComponent<UIInput>();
        Debug.Log(input.value);
        uid = input.value;

        NetworkManager.Instance.POST(Config.getUrl("invite/execute"),
            SGUtil.StringDictionary("uid", uid), OnCallback, OnError);
    }

    void OnCallback(int result, IDictionary res)
    {
        DataManager.Instance.SetAllData(res);
        WindowManager.Instance.createWindow(SGUtil.Hash(
            "title", LanguageManager.Instance.lang("invite_receive_complete_title"),
            "body", LanguageManager.Instance.lang("invite_receive_complete_body"),
            "callbackOk", new System.Action(() => { SceneManager.Instance.changeScene("HomeScene"); })
        ));
    }

    void OnError(int result) {
            
    }
}
