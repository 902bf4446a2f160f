/*
 * Persistent singleton that drives scene flow. Scenes are loaded additively and found again as
 * children of this object, named after the scene. changeScene ends the current scene and any
 * attached scene, pushes the outgoing name onto a history capped at ten, stores the new scene's
 * parameters and starts the async load; activateScene then marks the scene live and notifies
 * observers. An is_lock flag gates changeScene, is set during transitions and stays set until
 * unlock is called. The fade and slide helpers wrap changeScene, and TransScene waits on
 * is_activate before it fades back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
	public static string first_scene_name = "StartScene";

	private const int HISTORY_MAX_COUNT = 10;
	/// <summary>
	/// Static so other managers, such as SoundManager, can tell whether this has woken; it is set
	/// before the duplicate check in Awake.
	/// </summary>
	public static bool is_awake = false;
	protected bool is_children = false;
	protected string _current;
	protected string added_scene;
	protected GameObject title_bar;
	protected IDictionary _params;
	protected List<string> _history;
	bool is_boot = false;
	public delegate void ChangeScene(string name, Hashtable param = null, bool is_save = true);
	[HideInInspector] public ChangeScene ChangeSceneHack = null;
	[HideInInspector] public bool refresh_queue = false;
	[SerializeField] UITexture blackTexture;
	float fadeAlpha;
	bool isFading;
	public bool is_activate;
	private bool _is_tutorial;
	/// <summary>
	/// Starts locked, so changeScene does nothing until Start clears it.
	/// </summary>
	protected bool is_lock = true;
	private bool _is_active = true;

	/// <summary>
	/// Gets the current.
	/// </summary>
	/// <returns>The current.</returns>
	public string current()
	{
		return _current;
	}

	[HideInInspector]
	public bool is_tutorial
	{
		get {
			return _is_tutorial;
		}
		// Setting false calls TutorialEnd on the current scene, even when the flag was already
		// false.
		set {
			if (!value) {
				SceneObject scene = CurrentScene();
				if (scene != null) scene.TutorialEnd();
			}
			_is_tutorial = value;
		}
	}

	public UITexture GetBlack()
	{
		return this.blackTexture;
	}

	/// <summary>
	/// Currents the scene.
	/// </summary>
	/// <returns>The scene.</returns>
	public SceneObject CurrentScene()
	{
		if (_current == null) return null;
		return transform.Find<SceneObject>(_current);
	}

	/// <summary>
	/// Gets the params.
	/// </summary>
	/// <returns>The params.</returns>
	/// <param name="name">Name.</param>
	public Hashtable getParams(string name)
	{
		// The Dictionary built in Awake returns null through the non-generic indexer for a name
		// never stored, so this yields null rather than throwing.
		return (Hashtable)_params[name];
	}

	public bool IsDebug()
	{
		if (Config.GetStage() == Config.STAGE.REAL) return false;
		SceneObject scene = GameObject.Find(_current).GetComponent<SceneObject>();
		return scene.IsDebug();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		is_awake = true;
		// is_awake is already set, but a second copy stops here, so only the singleton instance
		// registers observers and survives loads.
		if (this != SceneManager.Instance) return;

		Application.targetFrameRate = Config.FRAMERATE;
		DontDestroyOnLoad(gameObject);
		_params = new Dictionary<string, Hashtable>();
		_history = new List<string>();

		Subject.GetInstance().AddObserver(new ErrorMoniterObserver());
		Subject.GetInstance().AddObserver(new TimeScheduleObserver());
		Subject.GetInstance().AddObserver(new NavigationBadgeObserver());
		Subject.GetInstance().AddObserver(new UpdateObserver());
		Subject.GetInstance().AddObserver(new TutorialObserver());

		UISprite back = transform.Find<UISprite>("Root/First");
		back.gameObject.SetActive(true);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		is_lock = false;
		is_children = false;
		// is_children is still false here, so this first change ends nothing, and it records no
		// history because _current is null.
		changeScene(first_scene_name);

		UISprite back = transform.Find<UISprite>("Root/First");
		// The startup cover sprite turned on in Awake is faded out after a short delay.
		Factory.GoChain().appendDelay(0.3f)
				.append(SGTweener.Fade(back.gameObject, 0.3f, 0))
				.play();
	}

	public void HomeScene()
	{
		changeScene("HomeScene");
	}

	/// <summary>
	/// Replaces the scene.
	/// </summary>
	/// <param name="name">Name.</param>
	public void replaceScene(string name)
	{
		Application.LoadLevel(name);
		is_children = false;
	}

	/// <summary>
	/// Changes the scene.
	/// </summary>
	/// <param name="name">Name.</param>
	public void changeScene(string name, Hashtable param = null, bool is_save = true)
	{
		if (is_lock) return;
		is_activate = false;
		// Music is chosen from the requested name, before the gacha redirect below.
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySceneBGM(name);
		if (SingletonMonoBehaviour<DataManager>.Instance.is_gacha2 && name == "GachaScene") {
			name = "Gacha2Scene";
		}
		Subject.GetInstance().Notify(Subject.SubjectEvent.CHANGE_SCENE, SGUtil.Hash(new object[] { "name", name, "param", param, "is_save", is_save }));
		// One-shot override: when set, it takes the change instead and is then cleared, and none
		// of the loading below runs.
		if (ChangeSceneHack != null) {
			ChangeSceneHack(name, param, is_save);
			ChangeSceneHack = null;
			return;
		}
		// is_children is true once any scene has been loaded by this method. The lock set here
		// stays on until unlock is called.
		if (is_children) {
			SceneObject current = transform.Find<SceneObject>(_current);
			is_lock = true;
			if (current != null)
				current.endMotion();
			if (added_scene != null) {
				current = transform.Find<SceneObject>(added_scene);
				if (current != null)
					current.endMotion();
				added_scene = null;
			}
			SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();

		}
		// Pushes the outgoing scene's name, not the new one; param is not kept in the history.
		if (is_save) addHistory(_current, param);
		_current = name;
		is_children = true;
		setParams(name, param);
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAdditiveAsync(name);
	}

	public void attachScene(string name, Hashtable param = null)
	{
		// Only one scene can be attached at a time; further calls are ignored until detachScene
		// clears added_scene.
		if (added_scene != null) return;
		
		is_activate = false;
		added_scene = name;
		setParams(name, param);
		is_lock = true;
		Application.LoadLevelAdditiveAsync(name);
		return;
	}


	/// <summary>
	/// Detaches the scene.
	/// </summary>
	public void detachScene(string name = null)
	{
		string scene = name == null ? added_scene : name;
		if (scene == null) return;
		// activateScene hides the base scene while a scene is attached, so it is shown again here
		// first.
		if (_current != null) {
			Transform root = transform.Find(_current);
			if (root != null) root.gameObject.SetActive(true);
		}
		SceneObject scene_instance = transform.Find<SceneObject>(scene);
		scene_instance.endMotion();
		scene_instance = transform.Find<SceneObject>(_current);
		scene_instance.FadeFooter();
		scene_instance.FadeHeader();
		// added_scene is cleared even when a different name was passed in.
		added_scene = null;

	}

	public void backScene()
	{
		SceneObject scene = transform.Find<SceneObject>(_current);
		// While a scene is attached, back only detaches it and never changes scene.
		if (added_scene != null) {
			detachScene(added_scene);
			scene.DetachScene();
			return;
		}
		
		// The scene returns false to handle back itself; with an empty history there is nothing
		// to go back to.
		if (scene.backScene() && _history.Count > 0) {
			// is_save false keeps the scene being left out of the history, so repeated backs walk
			// down the stack.
			changeScene(popHistory(), null, false);
		}
	}

	/// <summary>
	/// Activates the scene.
	/// </summary>
	public void activateScene()
	{
		if (added_scene != null) {
			transform.FindGo(_current).SetActive(false);
		}
		// is_boot enables the listener methods below, and is_activate releases the wait in
		// TransScene.
		is_boot = true;
		Subject.GetInstance().Notify(Subject.SubjectEvent.ACTIVATE_SCENE, SGUtil.Hash(new object[]{ "name", _current, "added_scene", added_scene }));
		is_activate = true;
	}

	public void unlock()
	{
		is_lock = false;
	}

	/// <summary>
	/// Reports the lock flag, not is_activate.
	/// </summary>
	public bool IsActivate()
	{
		return !is_lock;
	}

	/// <summary>
	/// Firsts the listener.
	/// </summary>
	public void firstListener()
	{
		// Each listener is ignored until the first activateScene has set is_boot.
		if (!is_boot) return;
		changeScene("HomeScene");
	}

	/// <summary>
	/// Gachaes the listener.
	/// </summary>
	public void gachaListener()
	{
		if (!is_boot) return;
		changeScene("GachaScene");
	}

	/// <summary>
	/// Quests the listener.
	/// </summary>
	public void questListener()
	{
		if (!is_boot) return;
		changeScene("QuestScene");
	}

	/// <summary>
	/// Units the listener.
	/// </summary>
	public void unitListener()
	{
		if (!is_boot) return;
		changeScene("UnitScene");
	}

	/// <summary>
	/// Shops the listener.
	/// </summary>
	public void shopListener()
	{
		if (!is_boot) return;
		changeScene("ShopScene");
	}

	/// <summary>
	/// Extras the listener.
	/// </summary>
	public void extraListener()
	{
		if (!is_boot) return;
		changeScene("ExtraScene");
	}

	/// <summary>
	/// Friends the listener.
	/// </summary>
	public void friendListener()
	{
		if (!is_boot) return;
		changeScene("FriendScene");
	}

	/// <summary>
	/// Sets the params.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="param">Parameter.</param>
	public void setParams(string name, Hashtable param)
	{
		// A null param leaves any earlier entry under the same name in place.
		if (param == null) return;

		foreach(string key in param.Keys) {
			Debug.Log(key);
		}
		_params[name] = param;
	}

	public void RemoveParams(string name)
	{
		if (_params.Contains(name)) {
			_params.Remove(name);
		}
	}

	protected void addHistory(string name, Hashtable param)
	{
		if (name == null) return;
		_history.Add(name);
		// Keeps at most ten entries; the eleventh add drops the oldest at index 0.
		if (_history.Count > HISTORY_MAX_COUNT) {
			_history.RemoveAt(0);
		}
	}

	protected string popHistory()
	{
		// Returns null on an empty history; backScene checks Count before calling.
		if (_history.Count == 0) return null;
		string name = _history[_history.Count - 1];
		_history.RemoveAt(_history.Count - 1);
		return name;
	}

	protected string getHistoryAt(int index)
	{
		return _history[index];
	}

	public void AttachFadeScene(string scene, float interval = 1f, Hashtable param = null)
	{
		// The black overlay is enabled first so TransScene can raise its alpha from 0.
		blackTexture.gameObject.SetActive(true);
		StartCoroutine(TransScene(scene, interval, param, false, true));
	}

	public void ChangeFadeScene(string scene, float interval = 1f, Hashtable param = null, bool is_save = true)
	{
		blackTexture.gameObject.SetActive(true);
		StartCoroutine(TransScene(scene, interval, param, is_save));
	}

	public void ChangeTransitionScene(string scene, float interval = 1f, Hashtable param = null, bool is_save = true)
	{
		GameObject prefab = Loader.Load<GameObject>("Parts/TransitionBg");
		GameObject root = transform.FindGo("Root");
		GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(prefab, root);
		// The panel starts at x 1024 and slides to 0 in 0.3 seconds. It changes scene when it
		// arrives, waits 0.2 seconds, then slides to -1024 and is destroyed.
		go.transform.SetLocalX(1024f);
		GoTweenChain chain = Factory.GoChain();
		GoTween slide_in = Factory.GoT(go.transform, 0.3f,
		                           Factory.GoC().vector3XProp("localPosition", 0),
		                           (g) =>
		{
			changeScene(scene, param, is_save);
		}
		);
		GoTween slide_out = Factory.GoT(go.transform, 0.3f,
		                           Factory.GoC().vector3XProp("localPosition", -1024f),
		                           (g) =>
		{
			Destroy(go);
		}
		);
		chain.append(slide_in);
		chain.appendDelay(0.2f);
		chain.append(slide_out);
		chain.play();
	}

	IEnumerator TransScene(string scene, float interval, Hashtable param = null, bool is_save = true, bool is_attach = false)
	{
		isFading = true;
		float time = 0f;
		// Attaching starts the load before the fade-in, while a change waits until the overlay is
		// fully opaque.
		if (is_attach) {
			attachScene(scene, param);
		}
		while (time <= interval) {
			// Alpha follows elapsed time over interval; with interval 1, alpha is 0.5 after 0.5
			// seconds.
			blackTexture.alpha = Mathf.Lerp(0f, 1f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		if (!is_attach) {
			changeScene(scene, param, is_save);
		}
		// changeScene and attachScene clear is_activate and activateScene sets it again, so the
		// fade-out waits for the new scene.
		while (true) {
			if (is_activate) break;
			yield return 0;
		}
		time = 0f;
		while (time <= interval) {
			blackTexture.alpha = Mathf.Lerp(1f, 0f, time / interval);
			time += Time.deltaTime;
			yield return 0;
		}
		blackTexture.gameObject.SetActive(false);
		isFading = false;
	}
}
