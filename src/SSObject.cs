/*
 * Drives an SsSprite: it switches animations by name, from either the asset database or a
 * serialized list, and starts playback at a frame with an optional finish callback. It applies
 * renderQueue to the sprite's materials in Awake, in OnValidate and before each play. Presses
 * reported through OnPress go to _OnTap, which subclasses override and which by default invokes
 * OnTap.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SsSprite))]
public class SSObject : MonoBehaviour {

	public 		SsAssetDatabase _ssDatabase;
	protected	SsSprite 		_sprite;
	public EventDelegate.Callback OnTap;

	[SerializeField] private List<SsAnimation> animations;
	[SerializeField] private int renderQueue=4000;

	void Awake(){
		_sprite = GetComponent<SsSprite> ();
		SetQueue ();
	}
	// Use this for initialization
	void Start () {

	}

	//アニメが同じかどうか
	public bool EqulasAnime(string name)
	{
		return _sprite.Animation && _sprite.Animation.name == name;
	}

	/// <summary>
	/// Returns false only when name is already the current animation; a name missing from the
	/// database returns true but changes nothing.
	/// </summary>
	public virtual bool ChangeAnime(string name, int loop = 1, SsSprite.AnimationCallback finish = null)
	{
		if (EqulasAnime(name)) {
			return false;
		}
		if (_ssDatabase.GetAnime (name) == null) {
			return true;
		}
		_sprite.Animation	= _ssDatabase.GetAnime(name);
		_sprite.PlayCount	= loop;
		_sprite.StartFrame	= 0.0f;
		_sprite.AnimFrame	= 0.0f;
		Play(finish);
		return true;
	}

	public void ChangeAnimation(string name, int loop = 1, SsSprite.AnimationCallback finish = null)
	{
		if (EqulasAnime(name)) {
			return;
		}
		_sprite.Animation = GetAnimation(name);
		_sprite.PlayCount = loop;
		_sprite.StartFrame = 0.0f;
		_sprite.AnimFrame = 0.0f;
		Play(finish);
	}

	/// <summary>
	/// Falls back to the first list entry when no name matches.
	/// </summary>
	SsAnimation GetAnimation(string name)
	{
		foreach (SsAnimation ani in animations) {
			if (ani.name == name) {
				return ani;
			}
		}
		return animations [0];
	}

	public void SetEndFrame(float frame)
	{
		_sprite.EndFrame = frame;
	}

	public float GetEndFrame()
	{
		return _sprite.EndFrame;
	}

	public void Play(int start, SsSprite.AnimationCallback finish = null)
	{
		_sprite.AnimationFinished = finish;
		_sprite.AnimFrame = start;
		__Play ();
	}

	public void Play(SsSprite.AnimationCallback finish = null)
	{
		_sprite.AnimationFinished = finish;
		_sprite.AnimFrame = 0.0f;
		__Play ();
	}

	void __Play()
	{
		SetQueue ();
		_sprite.Play();
	}

	/// <summary>
	/// Unlike the Play overloads, this leaves AnimationFinished as it was and sets PlayCount to 0.
	/// </summary>
	public void PlayLoop()
	{
		SetQueue ();
		_sprite.AnimFrame = 0.0f;
		_sprite.PlayCount = 0;
		_sprite.Play();
	}

	public void	Stop() {
		_sprite.Pause();
	}

	public void SetLastPlay()
	{
		_sprite.PlayCount = 1;
		_sprite.Play ();
	}

	public bool IsPlaying()
	{
		return _sprite.IsPlaying ();
	}

	protected virtual void	_OnTap()
	{
		if (OnTap != null) {
			OnTap();
		}
	}

	/// <summary>
	/// Unity calls this in the editor when serialized values change, so a new renderQueue reaches
	/// the materials outside play mode.
	/// </summary>
	void OnValidate()
	{
		_sprite = GetComponent<SsSprite> ();
		SetQueue ();
	}

	void SetQueue()
	{
		if (_sprite._materials == null) {
			return;
		}
		foreach (Material m in _sprite._materials) {
			if (m != null) {
				m.renderQueue = renderQueue;
			}
		}
	}
	
	void OnPress (bool flag)
	{
		// Only the press-down half counts as a tap, and only while this object itself is active.
		if (flag && gameObject.activeSelf) {
			_OnTap();
		}
	}
}
