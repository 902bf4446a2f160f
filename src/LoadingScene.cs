/*
 * Loading screen shown without fade, header or footer; after OnStart it calls load half a second
 * later.
 */
using UnityEngine;

public class LoadingScene : SceneObject
{
	protected SGWindow win;

	protected AssetLoader loader;

	void Start ()
	{
		loader = GetComponent<AssetLoader> ();
		
		is_fade = false;
		is_hide_footer = true;
		is_hide_header = true;
		
		OnStart ();
	}

	override protected void OnStart ()
	{
		base.OnStart ();
		
		Invoke ("load", 0.5f);
	}

	protected void load ()
	{
		
	}
}
