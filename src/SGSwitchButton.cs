/*
 * A toggle button that shows its state by swapping its UISprite between two sprite names. A click
 * flips is_enabled, updates the sprite, then calls OnChange. SetEnabled and Init change the state
 * without calling it. Awake and OnValidate reapply, so the sprite matches the saved state in play
 * and in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(UISprite))]
public class SGSwitchButton : MonoBehaviour {
	[SerializeField]
	private bool is_enabled;
	[SerializeField]
	private string enable_spritename = string.Empty;
	[SerializeField]
	private string disable_spritename = string.Empty;

	public delegate void DelegateChange (bool is_enabled);
	public DelegateChange OnChange;

	public bool GetEnabled()
	{
		return is_enabled;
	}

	public void SetEnabled( bool is_enabled )
	{
		this.is_enabled = is_enabled;
		Apply();
	}

	/// <summary>
	/// Only the name is stored; the sprite changes on the next Apply.
	/// </summary>
	public void SetDisableSprite( string name )
	{
		this.disable_spritename = name;
	}

	/// <summary>
	/// The state is applied before the callback is assigned, so Init never calls OnChange.
	/// </summary>
	public void Init( bool is_enabled, DelegateChange OnChange )
	{
		SetEnabled(is_enabled);
		this.OnChange = OnChange;
	}

	void Awake()
	{
		Apply();
	}

	void OnClick()
	{
		is_enabled = !is_enabled;
		Apply();
		if( OnChange != null )
			OnChange(is_enabled);
	}

	void OnValidate()
	{
		Apply();
	}

	void Apply()
	{
		GetComponent<UISprite>().spriteName = is_enabled ? enable_spritename : disable_spritename;
	}
}
