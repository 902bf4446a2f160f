/*
 * Base behaviour for every screen, covering start-up, entry and exit fades and teardown. On Awake
 * it takes one of three paths. A debug-only scene started directly builds the manager components
 * onto itself. Any other directly started scene loads FrameScene and destroys itself. Under a
 * running SceneManager it hides its own camera. Subclasses call OnStart from their own Start; it
 * applies scene parameters, notice, title and background, reparents under SceneManager and calls
 * startMotion. Fades are driven each frame by OnUpdate through the shared fade_mode and delay
 * fields, and endMotion ends in destroyScene once every child's fade-out callback has counted
 * fading_count down.
 */
using UnityEngine;
using System.Collections;

public class SceneObject : MonoBehaviour
{
    /// <summary>
    /// Fade state read by OnUpdate: 0 idle, 1 fading the panel out, 2 fading it in.
    /// </summary>
    private uint fade_mode;
    /// <summary>
    /// Frames, not seconds, to wait before a fade starts; OnUpdate lowers it by one per frame.
    /// </summary>
    private uint delay;
    private UIPanel panel;
    public string title;
    public bool is_hide_header;
    public bool is_hide_footer;
    protected bool is_hide_title;

    [SerializeField]
    protected Texture2D bg_forward;
    /// <summary>
    /// Child fade-out callbacks still outstanding; set in endMotion and counted down by
    /// endMotionFinish.
    /// </summary>
    protected int fading_count;
    /// <summary>
    /// When left null, OnStart looks the notice up by the object's name instead.
    /// </summary>
    protected string notice = null;

    private void Awake()
    {
        OnAwake();
    }

    private void Update()
    {
        OnUpdate();
    }

    public bool IsDebug()
	{
		return is_debug_only;
	}
    protected bool IsManager()
    {
        // Cleared when OnAwake hands off to FrameScene, so the rest of that frame sees this object
        // as not the manager-driven instance.
        if (!__is_manager)
        {
            return false;
        }

        return (SceneManager.is_awake);
    }

    /// <summary>
    /// Goes false only in the path where OnAwake loads FrameScene and destroys this object.
    /// </summary>
    private bool __is_manager = true;
    protected bool is_fade = true;
    protected bool is_fade_alpha = true;
    protected bool is_end_fade = true;
    protected string bg = "Bg";
    protected string back_scene = null;
    protected bool is_debug_only = false;
    private bool _is_back_btn = false;

    protected virtual void OnUpdate()
    {
        // A fade never starts before its delay has fully counted down.
        if (fade_mode == 0)
        {
            return;
        }

        if (delay > 0)
        {
            delay--;
            return;
        }

        // Fetched lazily on the first fading frame; startMotion sets alpha on its own local lookup
        // of the same component.
        if (panel == null)
        {
            panel = gameObject.GetComponent<UIPanel>();
        }

        switch (fade_mode)
        {
            case 1:
                // The step grows with deltaTime, so the fade takes 0.2 seconds at any frame rate.
                panel.alpha -= Time.deltaTime / 0.2f;

                if (panel.alpha <= 0)
                {
                    // Fade-out only dims the panel; destruction is triggered by the child
                    // callbacks, not by alpha reaching 0.
                    fade_mode = 0;
                }
                break;
            case 2:
                panel.alpha += Time.deltaTime / 0.2f;

                if (panel.alpha >= 1)
                {
                    // fade_mode is reset before activateScene, so the scene is activated only once
                    // per fade-in.
                    fade_mode = 0;

                    activateScene();
                }

                break;
        }
    }

	protected virtual void OnAwake()
	{
        ///// シーンを直接起動するモード
        if (!SceneManager.is_awake)
        {
            // Debug-only scenes run without FrameScene, so they add the managers themselves and
            // seed data from stored "temp_data" and "bundles".
            if (is_debug_only)
            {
                this.gameObject.AddComponent<Factory>();
                this.gameObject.AddComponent<DataManager>();
                this.gameObject.AddComponent<AssetLoader>();
                this.gameObject.AddComponent<UpdateManager>();
                this.gameObject.AddComponent<LayoutManager>();
                this.gameObject.AddComponent<UIRootScale>();
                this.gameObject.AddComponent<LanguageManager>();
                this.gameObject.AddComponent<PrefabManager>();
                this.gameObject.AddComponent<WindowManager>();
                this.gameObject.AddComponent<SoundManager>();

                // Init runs before the loads below, which then fill UpdateManager.save_data.
                this.GetComponent<UpdateManager>().Init();

                IDictionary hash = (IDictionary)DataManager.Instance.Load("temp_data");

                DataManager.Instance.SetAllData(hash);

                UpdateManager.Instance.save_data = DataManager.Instance.Load("bundles") as IDictionary;
            }
            else
            {
                // Destroy is deferred to the end of the frame, so the rest of OnAwake, including
                // CreateOwner, still runs for this object.
                Application.LoadLevelAdditive("FrameScene");
                Destroy(gameObject);

                __is_manager = false;
            }
        }
        else
        {
            // Requires a child named "Camera"; the running frame scene supplies the camera.
            transform.Find("Camera").gameObject.SetActive(false);
        }

		// Registers a pool owner under this instance id; destroyScene returns that owner's
		// objects.
		PoolManager.Instance.CreateOwner (this.gameObject.GetInstanceID ());
	}

    protected bool is_back_btn
    {
        get { return _is_back_btn; }
        set { _is_back_btn = value; }
    }

    /// <summary>
    /// Unity does not call this directly; subclasses must call it from Start after setting fields
    /// such as is_back_btn and bg_forward, which it reads.
    /// </summary>
    protected virtual void OnStart()
    {
        if (SceneManager.is_awake)
        {
            /////初期化 ///////////

            //共通パラメータをチェック 
            checkCommonParams();


            /// ローカライズ対象の初期化 ///     

            if (notice == null)
            {
                // Notice priority: server notices keyed by the scene name, then the "notice_"
                // language key, else an empty notice.
                if (DataManager.Instance.notices.Contains(this.name))
                {
                    LayoutManager.Instance.setNotice(DataManager.Instance.notices[this.name].ToString());
                }
                else if (LanguageManager.Instance.exist("notice_" + this.name))
                {
                    LayoutManager.Instance.setNotice(LanguageManager.Instance.lang("notice_" + this.name));
                }
                else
                {
                    LayoutManager.Instance.setNotice(string.Empty);
                }
            }
            else
            {
                LayoutManager.Instance.setNotice(notice);
            }

            if (LanguageManager.Instance.exist("title_" + this.name))
            {
                // The inspector title is replaced only when a "title_" language key exists.
                title = LanguageManager.Instance.lang("title_" + this.name);
            }


            /// レイアウトマネージャ処理 ///
            if (SceneManager.Instance.current() == this.name)
            {
                if(bg_forward != null)
                {
                    LayoutManager.Instance.SetBgForwardEnabled(true);
                    LayoutManager.Instance.ChangeBgForward(bg_forward);
                }
                else
                {
                    LayoutManager.Instance.SetBgForwardEnabled(false);
                }
            }

            //フレームシーンを切ってレイアウトの土台を作る
            transform.parent = SceneManager.Instance.gameObject.transform;
            // Setting parent keeps world scale by adjusting local scale, so it is reset to 1
            // afterwards.
            transform.localScale = new Vector3(1f, 1f, 1f);

			LayoutManager.Instance.setBackBtn(_is_back_btn);


            startMotion();
		}
	}

    /// ///////////////////////////
    /// モーション前後の判定
    /// ///////////////////////////
    public void startMotion()
    {
        if (is_fade)
        {
            Factory.Instance.fadeInForChildren(gameObject);
        }

        if (SceneManager.is_awake)
        {
            FadeHeader();
            FadeFooter();
           
            if (is_fade_alpha == false)
            {
                // Without an alpha fade the scene is activated at once.
                activateScene();


            }
            else
            {
                LayoutManager.Instance.moveNotice();

                UIPanel panel = this.gameObject.GetComponent<UIPanel>();

                panel.alpha = 0;

                // Waits FRAMERATE/5 frames, for example 12 frames when FRAMERATE is 60, then fade
                // mode 2 raises alpha from 0.
                delay = (uint)(Config.FRAMERATE / 5);

                fade_mode = 2;
            }
        }
    }

    /// ///////////////////////////
    /// ヘッダー / フッター   
    /// ///////////////////////////
    
    public void FadeHeader()
    {
        // The title is set even when the header is hidden.
        LayoutManager.Instance.setTitle(title);

        if (is_hide_header)
        {
            LayoutManager.Instance.fadeOutHeader();
        }
        else
        {
            LayoutManager.Instance.fadeInHeader();

            if (is_hide_title)
            {
                LayoutManager.Instance.hideTitle();
            }
            else
            {
                LayoutManager.Instance.moveTitle();
            }
        }
    }

    public void FadeFooter()
    {
        if (is_hide_footer)
        {
            LayoutManager.Instance.fadeOutFooter();
        }
        else
        {
            LayoutManager.Instance.fadeInFooter();
        }
    }

	protected void SetNotice(string notice)
	{
		// Unlike the notice field, this updates the notice straight away.
		LayoutManager.Instance.notice.setNotice(notice);
		LayoutManager.Instance.notice.moveNotice(null);
	}

    //シーンの終了
    public virtual void endMotion()
    {
        if (is_end_fade == false)
        {
            // Without an end fade the scene is torn down immediately.
            destroyScene();
        }
        else
        {

            // One callback per direct child is expected before destroyScene runs.
            fading_count = gameObject.transform.childCount;

            Factory.Instance.fadeOutForChildren(gameObject, endMotionFinish);

            // For example FRAMERATE 60 gives 6 frames before the panel starts dimming.
            delay = (uint)(Config.FRAMERATE / 10);

            fade_mode = 1;
        }
    }

    /// <summary>
    /// Called once the fade-in finishes, or straight away when is_fade_alpha is false; overrides
    /// should still reach SceneManager.activateScene.
    /// </summary>
    protected virtual void activateScene()
    {
        //アニメーション終了した時の処理。各シーン毎に上書きしよう

        SceneManager.Instance.activateScene();
    }

    //シーンを終わったらこれ呼ぼう！
    //よっぽどじゃない限りはこのメソッドも上書き禁止で
    public virtual void destroyScene()
    {
		PoolManager.Instance.ReturnObjects (this.gameObject.GetInstanceID ());
        SceneManager.Instance.unlock();

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns false when it navigated to back_scene itself; true leaves the default back handling
    /// to the caller.
    /// </summary>
    public virtual bool backScene()
    {
        if (back_scene != null)
        {
            SceneManager.Instance.changeScene(back_scene);
            return false;
        }
        return true;
    }

    protected void checkCommonParams()
    {
        // Each parameter overrides the inspector value only when present for this scene type.
        this.is_hide_footer = existParam("hide_footer") ? this.getParam<bool>("hide_footer") : this.is_hide_footer;
        this.is_hide_header = existParam("hide_header") ? this.getParam<bool>("hide_header") : this.is_hide_header;
        this.back_scene = existParam("back_scene") ? this.getParam<string>("back_scene") : this.back_scene;
    }

    protected bool existParam(string name)
    {
        if (!SceneManager.is_awake)
        {
            return false;
        }

        // Parameters are keyed by the runtime type's full name, so a subclass reads only its own
        // entries.
        Hashtable h = SceneManager.Instance.getParams(this.GetType().FullName);

        if (h == null)
        {
            return false;
        }

        if (!h.Contains(name))
        {
            return false;
        }
        return true;
    }

    public T getParam<T>(string name)
    {
        if (!existParam(name))
        {
            // A missing parameter yields default(T), such as false or null.
            return default(T);
        }

        Hashtable h = SceneManager.Instance.getParams(this.GetType().FullName);
        // This is an unboxing cast, so the stored value must be exactly T, or it throws
        // InvalidCastException.
        return (T)h[name];
    }

    /// <summary>
    /// The tween argument is optional so the method fits the fadeOutForChildren callback.
    /// </summary>
    protected void endMotionFinish(AbstractGoTween gt = null)
    {
        fading_count--;

        if (fading_count <= 0)
        {
            destroyScene();
        }
    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void DetachScene()
    {

    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void TutorialEnd()
    {

    }
}
