/*
 * Shows the title and body passed as scene parameters in a window without blackout, with header
 * and footer hidden; confirming the window returns to the previous scene.
 */
using UnityEngine;

public class InfoDetailScene : SceneObject {
    // Use this for initialization
    void Start () {
        is_hide_footer = true;
        is_hide_header = true;
        OnStart();
        Show(getParam<string>("title"), getParam<string>("body"));
    }

    void Show(string title, string body) {
        WindowManager.Instance.createWindow(SGUtil.Hash(
            "title", title,
            "body", body,
            "blackout", false,
            "callbackOk", new System.Action(() => { SceneManager.Instance.backScene(); })
        ));
    }
}
