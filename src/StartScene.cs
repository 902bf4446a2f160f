/*
 * Title screen. When DataManager has no "boot" entry, the scene records one, shows the black cover
 * and fades out the "Alert" object in the second panel; while that runs, is_start blocks the start
 * and transfer buttons. AlertFinish then waits for the background image before showing the buttons
 * and banner. Starting the game registers a new owner when none is saved. With both owner_id and
 * form_key saved it goes straight to the prologue; with only owner_id saved it logs in.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game.Extension;
using Com.Game.Module;
using System.Collections;
using Holoville.HOTween.Plugins;

public class StartScene : SceneObject
{
    public GameObject StartBtn;
    protected string owner_id;
    protected string form_key;
    /// <summary>
    /// True only while the first-boot alert plays; startListener and Transfer ignore input during
    /// that time.
    /// </summary>
    private bool is_start;
    public UIPanel second;

    [SerializeField]
    SSController ss;

    [SerializeField]
    GameObject btn;

    [SerializeField]
    UITexture bnr;

    [SerializeField]
    GameObject tranfer_btn;

    [SerializeField]
    SGLoadImage background;

    void Awake()
    {
        OnAwake();
        if(SingletonMonoBehaviour<DataManager>.Instance.exist("boot"))
        {
            // On later boots the alert panel is hidden, no alert plays and is_start stays false.
            second.gameObject.SetActive(false);
        }
        else
        {
            is_start = true;
            // Recorded before the alert starts, so returning to this scene skips it.
            SingletonMonoBehaviour<DataManager>.Instance.setMemory("boot", true);
            SingletonMonoBehaviour<SceneManager>.Instance.GetBlack().gameObject.SetActive(true);
            AlertMotion();
        }
    }

    void Start () {
        this.is_fade = false;
        this.is_hide_footer = true;
        this.is_hide_header = true;
        is_end_fade = false;

        transform.FindLabel("Version").text = "VER " + Config.VERSION;
        OnStart();
    }

    void AlertMotion()
    {
        // The sequence is a 1.5 s wait, a 0.3 s fade of "Alert" to alpha 0 and a 1.0 s wait, then
        // AlertFinish runs; about 2.8 s in total.
        var sequence = Factory.GoChain();
        var target = second.transform.FindGo("Alert");
        sequence.appendDelay(1.5f);
        sequence.append(SGTweener.Fade(target, 0.3f, 0f));
        sequence.appendDelay(1.0F);
        sequence.setOnCompleteHandler(Factory.GoComplete(AlertFinish));
        sequence.play();
    }

    void AlertFinish()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.GetBlack().gameObject.SetActive(false);
        is_start = false;

        // If the background is still loading, __Start is deferred to its Complete callback, so the
        // buttons appear only once the background has loaded.
        if(background.IsComplete())
        {
            __Start();
        }
        else background.Complete = new EventDelegate.Callback(__Start);
    }
    
    bool AnimationFinish(GameObject go = null)
	{
        __Start();
        return true;
    }
    
    void __Start()
    {
        btn.SetActive(true);
        bnr.alpha = 1f;
        tranfer_btn.SetActive(true);
    }
    
    public void startListener()
    {
        if(is_start) return;

        _GameStart();
    }

    private void _GameStart()
    {
        // With no owner_id, the scene fetches owner_id and form_key, posts them back to register,
        // and saves both only after that post succeeds. A failure of either request restarts this
        // method, so it repeats until both requests succeed.
        if(!SingletonMonoBehaviour<DataManager>.Instance.exist("owner_id"))
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.begin( null, null );
            SingletonMonoBehaviour<NetworkManager>.Instance.GET(
                Config.GetSSLUrl("regist/index"), 
                delegate(int result, System.Collections.IDictionary response) {
                    owner_id = (string)response["owner_id"];
                    form_key = (string)response["form_key"];

                    SingletonMonoBehaviour<NetworkManager>.Instance.POST(
                        Config.GetSSLUrl("regist/execute"),
                        Com.Game.Util.SGUtil.StringDictionary("owner_id", owner_id, "form_key", form_key),
                        delegate(int result2, System.Collections.IDictionary response2) {
                                    
                            SingletonMonoBehaviour<DataManager>.Instance.Save("owner_id", owner_id);
                            SingletonMonoBehaviour<DataManager>.Instance.Save("form_key", form_key);
                            SingletonMonoBehaviour<NetworkManager>.Instance.finish();
                                
                            SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueMovieScene", 1.0f);
                        },
                        delegate(int result2) {
                            this._GameStart();
                        }
                        , true);
                },
                delegate(int result)
                {
                    _GameStart();
                }
            , true);
        }
        else if(SingletonMonoBehaviour<DataManager>.Instance.exist("form_key"))
        {
            // Both keys are saved, so registration is done and the scene fades straight to the
            // prologue.
            SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene("PrologueMovieScene", 1.0f);
        }
        else
        {
            // owner_id is saved without form_key, so login is handed to the LoginComponent on this
            // object.
            gameObject.GetComponent<LoginComponent>().Login();
        }
    }
    
    private void _LoadFirstBundles()
    {
        // The version check result is ignored; the download starts either way, and the prologue
        // follows when it finishes.
        SingletonMonoBehaviour<UpdateManager>.Instance.CheckVersion(delegate(bool is_update) {
            SingletonMonoBehaviour<DownLoadComponent>.Instance.StartDownload(_FinishLoadBundles);
        });
    }
    
    private void _FinishLoadBundles ()
    {
        SingletonMonoBehaviour<SceneManager>.Instance.ChangeFadeScene ("PrologueMovieScene", 1f);
    }
	
	public void Transfer ()
    {
        if(is_start) return;
        SingletonMonoBehaviour<SceneManager>.Instance.changeScene("TransferRemakeScene");
	}

    void OnDestroy()
    {
        // The second panel is destroyed explicitly together with this scene.
        Object.Destroy(second.gameObject);
    }
}
