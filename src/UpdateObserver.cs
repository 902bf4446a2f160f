/*
 * Shows an update notice when a response reports a positive result. The next activation of the
 * home, quest, unit or gacha scene then opens a window scene with localized update text and
 * installs CheckUpdate as the scene-change hook. That hook checks the version. If an update
 * exists, it downloads, readies the caches and then changes to the requested scene; otherwise it
 * changes scene directly.
 */
using UnityEngine;

using System.Collections;

using P31;
using Chara.Helper;
using SmallWorld;

public class UpdateObserver : Observer
{
	private bool is_update = false;
	private bool is_refresh = false;

	public
	UpdateObserver()
	{
	}

	protected
	override void
	UpdateGetResponse( Hashtable p )
	{
		var result = (int)p["result"];
		Debug.Log("### result" + result);
		// A result of 0 or below leaves the flag unset.
		if(result < 1){ return; }
		Debug.Log("### update assetbundle");
		is_update = true;
	}

	protected
	override void
	UpdateActivateScene( Hashtable p )
	{
		if(is_update){ ActivateUpdate(p); }
		if(is_refresh){ Refresh(p); }
	}


	private
	void
	Refresh( Hashtable p )
	{
		if(__IsTargetScene(p)){ }
	}

	private
	bool
	__IsTargetScene( Hashtable p )
	{
		var name = p["name"].ToString();
		return name == "HomeScene" || name == "QuestScene" || name == "UnitScene" || name == "GachaScene";
	}

	private
	void
	ActivateUpdate( Hashtable p )
	{
		var name = p["name"].ToString();
		if(!(name == "HomeScene" || name == "QuestScene" || name == "UnitScene" || name == "GachaScene" ))
		{
			return;
		}

		SceneManager.Instance.changeScene( "WindowScene", SGUtil.Hash( "data", SGUtil.Hash( "title", LanguageManager.Instance.lang( "update_title" ), "body", LanguageManager.Instance.lang( "update_body" ), "width", 270, "height", 240 ) ), true );
		SceneManager.Instance.ChangeSceneHack = CheckUpdate;
		// Clearing the flag stops the notice from reopening on the next matching scene.
		is_update = false;
	}


	private
	void
	CheckUpdate( string name, Hashtable param = null, bool is_save = true )
	{
		UpdateManager.Instance.CheckVersion(
			( is_update ) => {
				if(is_update)
				{
					// The requested scene opens only after the download finishes and the caches
					// are ready.
					DownLoadComponent.Instance.StartDownload( () => { _ReadyCache( name, param ); } );
				}
				else{ SceneManager.Instance.changeScene( name, param, false ); }
			} );
	}
	
	private void _ReadyCache( string name, Hashtable param = null )
	{
		AssetLoader.Instance.ReadyCache( () => { Loader.Ready( () => { SceneManager.Instance.changeScene( name, param, false ); } ); } );
	}
}
