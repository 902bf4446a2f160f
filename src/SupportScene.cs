/*
 * Support menu: Help opens the help scene, and three buttons each send an email whose texts are
 * picked by a type key ("demand", "defect" or "contact") prefixed with "support_". The body begins
 * with an auto-filled block built from the user's name and uid, the OS, the device model and the
 * app version.
 */
using UnityEngine;
using Com.Game.Extension;

public class SupportScene : SceneObject
{
    private Mail mail;
    private string email = "support@mail.example";
    
    void Start () {
        this.is_back_btn = true;
        mail = new Mail();
        UILabel label = transform.FindLabel("Btn/Label");
        // The button is placed 2 units below the header's y value.
        transform.Find("Btn").SetLocalY( SingletonMonoBehaviour<LayoutManager>.Instance.GetHeaderY() - 2);
        OnStart();
    }
    
    public void Help()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.changeScene("HelpScene");
    }

    public void Demand()
    {
        __Send("demand");
    }
    
    public void Defect()
    {
        __Send("defect");
    }
    
    public void Contact()
    {
        __Send("contact");
    }
    
    private void __Send(string type)
    {
        // The key is built from the type, e.g. "defect" gives "support_defect_title".
        string subject = SingletonMonoBehaviour<LanguageManager>.Instance.lang("support_" + type + "_title");
        string body = this.GetAutoInput() + SingletonMonoBehaviour<LanguageManager>.Instance.lang("support_" + type + "_title");
        mail.SendEmail(this.email, subject, body);
    }
    
    private string GetAutoInput()
    {
        string original =  SingletonMonoBehaviour<LanguageManager>.Instance.lang("support_auto_input");
        // The localized template must use placeholders {0} to {4} for name, uid, OS, device model
        // and version in that order, and user must contain "name" and "uid".
        return string.Format(original,
            SingletonMonoBehaviour<DataManager>.Instance.user["name"].ToString(),
            SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString(),
            SystemInfo.operatingSystem,
            SystemInfo.deviceModel,
            Config.VERSION
        );
    }
}
