/*
 * Shows the transfer code and password passed in as scene parameters and lets the user mail them
 * to themselves. OnNext opens an email with no recipient, a localized subject, and a body with a
 * labeled line for the code and one for the password.
 */
using UnityEngine;
using Com.Game.Extension;

public class TransferCompleteScene : SceneObject
{
    void Start () {
        this.is_back_btn = true;
        // The code and the password each end with a line break, so each appears on its own line.
        transform.FindLabel("Bg/Value").text = this.getParam<string>("code") + LanguageManager.BR + this.getParam<string>("password") + LanguageManager.BR;
        OnStart();
    } 

    public void Back()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.backScene();
    }
    
    public void OnNext()
    {
        Mail mailer = new Mail();
        // The empty recipient leaves the address for the user to fill in.
        mailer.SendEmail(string.Empty, GetSubject(), GetBody());
    }
    
    private string GetSubject()
    {
        return SingletonMonoBehaviour<LanguageManager>.Instance.lang("mail_transfer_subject");
    }
    
    private string GetBody()
    {
        return SingletonMonoBehaviour<LanguageManager>.Instance.lang("code") + LanguageManager.COLON + this.getParam<string>("code") + LanguageManager.BR
        + SingletonMonoBehaviour<LanguageManager>.Instance.lang("password") + LanguageManager.COLON + this.getParam<string>("password");
    }
}
