/*
 * Wraps a Script_SpriteStudio_PartsRoot, passing play, stop, frame, loop and end-callback calls
 * through to it, and adds a queue of per-frame hooks. AddHook queues a dictionary, and OnUpdate
 * runs every hook whose start frame has been reached, counting calls in PROGRESS until it reaches
 * DURATION. FadeInParts and FadeOutParts use these hooks to change the alpha of a named part's
 * children by 1/duration per call. When auto play is off, Update pauses the root once, on the
 * first frame it is found unpaused. Subclasses extend the class through OnStart and OnUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SSController : MonoBehaviour {

	[SerializeField] protected Script_SpriteStudio_PartsRoot root;
	[SerializeField] protected bool _auto_play = true;
	bool is_playing;
	bool is_first = true;
	int duration = 10;
	bool tapped;
	public EventDelegate.Callback OnTap;//タップしたらここに紐付ける

	public enum ANIME_KEYS {
		FRAME,
		DURATION,
		CALLBACK,
		PARAMS,
		PROGRESS
	}

	/// <summary>
	/// Holds the pending hooks; each dictionary carries FRAME, DURATION, CALLBACK, PARAMS and
	/// PROGRESS as set by AddHook.
	/// </summary>
	List<Dictionary<ANIME_KEYS, object>> list = new List<Dictionary<ANIME_KEYS, object>>();

	public bool IsPlaying()
	{
		return is_playing;
	}

	public Library_SpriteStudio.AnimationInformationPlay GetInformation(int no)
	{
		return root.ListInformationPlay[no];
	}

	public int GetFrameEnd(int no)
	{
		return GetInformation (no).FrameEnd;
	}

	// Use this for initialization
	void Start () {
		if (!_auto_play) {
		}
		OnStart();
	}

	// Update is called once per frame
	void Update () {
		// is_first makes this pause happen only once, so later resumes are not undone.
		if (is_first && !_auto_play && !root.AnimationCheckPause()) {
			root.AnimationPause(true);
			is_first = false;
		}
		OnUpdate();
	}
	protected virtual void OnUpdate()
	{
		// OnTap runs on each frame the button goes down, whether or not any hooks are pending.
		if (!tapped && Input.GetMouseButtonDown (0)) {
			if (OnTap != null) {
				OnTap();
			}
		}
		if (list.Count == 0) {
			return;
		}

		int frame = root.FrameNoNow;
		List<Dictionary<ANIME_KEYS, object>> finish = new List<Dictionary<ANIME_KEYS, object>>();

		foreach (Dictionary<ANIME_KEYS, object> data in list) {
			// A hook fires on every Update once its frame is reached, so with FRAME 5 and DURATION
			// 10 the callback runs ten times in a row, starting when FrameNoNow reaches 5.
			if ((int)data[ANIME_KEYS.FRAME] > frame) {
				continue;
			}
			FRAME_DELEGATE fun = (FRAME_DELEGATE)data[ANIME_KEYS.CALLBACK];
			fun(data);
			data [ANIME_KEYS.PROGRESS] = (int)data [ANIME_KEYS.PROGRESS] + 1;

			if ((int)data[ANIME_KEYS.DURATION] <= (int)data[ANIME_KEYS.PROGRESS]) {
				finish.Add(data);
			}
		}
		// Removal waits until after the first loop, because removing from list while enumerating
		// it throws.
		foreach (Dictionary<ANIME_KEYS, object> data in finish) {
			list.Remove(data);
		}
	}

	protected virtual void OnStart()
	{
	}

	public delegate void FRAME_DELEGATE(Dictionary<ANIME_KEYS, object> data);
	void FadeOut(Dictionary<ANIME_KEYS, object> data)
	{
		List<UIWidget> widgets = (List<UIWidget>)data[ANIME_KEYS.PARAMS];

		foreach (UIWidget widget in widgets) {
			// With duration 10, alpha drops by 0.1 per call, so ten calls take a fully opaque
			// widget to 0.
			widget.alpha -= 1.0f / (int)data[ANIME_KEYS.DURATION];
		}
	}

	void FadeIn(Dictionary<ANIME_KEYS, object> data)
	{
		List<UIWidget> widgets = (List<UIWidget>)data[ANIME_KEYS.PARAMS];
		
		foreach (UIWidget widget in widgets) {
			widget.alpha += 1.0f / (int)data[ANIME_KEYS.DURATION];
		}
	}

	public bool auto_play
	{
		set {
			_auto_play = value;
		}
	}

	public void HideParts(string name) {
		transform.FindGo (name).SetActive(false);
	}

	public void AddParts(string name, GameObject go, float x = 0, float y = 0)
	{
		go.transform.parent = transform.Find (name);
		go.transform.localPosition = new Vector3 (x, y, 0);
	}

	public void FadeOutParts(int frame, string name, int duration = 10)
	{
		AddHook (frame, duration, FadeOut, _GetTargets (name));
	}

	public void FadeInParts(int frame, string name, int duration = 10)
	{
		// The children are made transparent at once, so the fade starts from 0 even before the
		// hook's frame is reached.
		for (int i = 0; i < transform.Find (name).childCount; i++) {
			GameObject go = transform.Find (name).GetChild(i).gameObject;
			go.GetComponent<UIWidget>().alpha = 0.0f;
		}
		AddHook (frame, duration, FadeIn, _GetTargets (name));
	}

	List<UIWidget> _GetTargets(string name)
	{
		List<UIWidget> widgets = new List<UIWidget>();
		for (int i = 0; i < transform.Find (name).childCount; i++) {
			GameObject go = transform.Find (name).GetChild(i).gameObject;
			widgets.Add(go.GetComponent<UIWidget>());
		}
		return widgets;
	}

	/// <summary>
	/// PROGRESS starts at 0 and the finish check follows the call, so a duration of 0 or less still
	/// runs the callback once.
	/// </summary>
	public void AddHook(int frame, int duration, FRAME_DELEGATE callback, IList param = null)
	{
		Dictionary<ANIME_KEYS, object> data = new Dictionary<ANIME_KEYS, object> ();
		data.Add (ANIME_KEYS.DURATION, duration);
		data.Add (ANIME_KEYS.FRAME, frame);
		data.Add (ANIME_KEYS.CALLBACK, callback);
		data.Add (ANIME_KEYS.PARAMS, param);
		data.Add (ANIME_KEYS.PROGRESS, 0);
		list.Add (data);
	}

	public Material[] GetMaterials()
	{
		return root.TableMaterial;
	}

	public int loop
	{
		get {
			return root.PlayTimes;
		}
		set {
			root.PlayTimes = value;
		}
	}

	public int frame
	{
		get {
			return root.FrameNoNow;
		}
		set {
			// Reading gives the current frame, but writing sets the root's start offset.
			root.OffsetFrameStart = value;
		}
	}

	public Library_SpriteStudio.FunctionCallBackPlayEnd callback
	{
		set {
			root.FunctionPlayEnd = value;
		}
	}

	public void Show()
	{
		root.FlagHideForce = false;
	}

	public int GetAnimationNo(string name)
	{
		return root.AnimationGetIndexNo (name);
	}

	/// <summary>
	/// A null callback leaves the end callback that was set earlier in place.
	/// </summary>
	public virtual void Play(int no, int loop = 0, int frame_initial = -1, Library_SpriteStudio.FunctionCallBackPlayEnd callback = null)
	{
		if (callback != null) {
			this.callback = callback;
		}
		root.FlagHideForce = false;
		root.AnimationPlay(no, loop, frame_initial, 0.0f, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE);
		is_playing = true;
	}

	public Script_SpriteStudio_PartsRoot GetRoot ()
	{
		return root;
	}

	public void Stop()
	{
		root.AnimationStop();
		is_playing = false;
	}
}
