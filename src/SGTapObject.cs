/*
 * A click handler with press feedback. When enabled and not already pressed, it plays the tap
 * sound and either fires at once or first grows to 107% in 0.06 s and shrinks back in 0.06 s.
 * Firing clears the pressed flag, removes the tween and runs onClick, then Callback.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class SGTapObject : MonoBehaviour
{
	public EventDelegate onClick;

	// タッチで進められない様にする
	bool is_pressed = false;

	TweenScale scale_tween;
	Vector3 grow_scale = new Vector3(1.07f, 1.07f, 1f);
	Vector3 rest_scale = Vector3.zero;

	// クリックイベント
	bool is_drag = false;
	public EventDelegate.Callback Callback = null;
	[SerializeField]
	bool is_tween = true;

	[SerializeField]
	private bool _enabled = true;

	/// <summary>
	/// This new member hides Behaviour.enabled, so setting it here only gates clicks and drives the
	/// disable switcher; Unity callbacks keep running.
	/// </summary>
	public bool enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			_enabled = value;
			__SetEnabled();
		}
	}

	/// <summary>
	/// Without an SGDisableSwitcher nothing happens; otherwise disabling calls Apply and enabling
	/// calls Revert.
	/// </summary>
	void __SetEnabled()
	{
		if(GetComponent<SGDisableSwitcher>() == null) {
			return;
		}

		if(!_enabled) {
			GetComponent<SGDisableSwitcher>().Apply();
		} else {
			GetComponent<SGDisableSwitcher>().Revert();
		}
	}

	void Awake()
	{

	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnClick()
	{
		if(!enabled) {
			return;
		}

		// Further clicks are ignored until __OnClick runs after the tweens end.
		if(is_pressed) return;
		is_pressed = true;
			
		if(is_tween) {
			// A zero scale means "not yet captured", so the rest scale is read on the first click
			// only; later changes to the scale are not picked up.
			if(rest_scale == Vector3.zero) {
				rest_scale = transform.localScale;
			}
			scale_tween = TweenScale.Begin(gameObject, 0.06f, Vector3.Scale(rest_scale, grow_scale));
			scale_tween.method = UITweener.Method.EaseInOut;
			scale_tween.SetOnFinished(__TweenEnd);
		} else {
			__OnClick();
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.GUI_TAP, 0f);
	}

	void __TweenEnd()
	{
		scale_tween = TweenScale.Begin(gameObject, 0.06f, rest_scale);
		// The shrink tween calls __OnClick, so callbacks run only once the object is back at rest.
		scale_tween.SetOnFinished(__OnClick);
	}

	void __Finish()
	{
		is_pressed = false;
		if(scale_tween!=null) {
			Destroy(scale_tween);
		}
	}

	void __OnClick()
	{
		__Finish();

		if(onClick!=null) {
			onClick.Execute();
		}

		if(Callback!=null) {
			Callback();
		}
	}
}
