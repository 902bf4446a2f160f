/*
 * Shows the title and body passed in the "data" parameter, and OnBack returns to the previous
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// page scene
/// </summary>
public class HelpDetailScene : SceneObject
{
	private void Start()
	{
		is_back_btn = true;

		IDictionary data = getParam<IDictionary>("data");

		transform.FindLabel ("Window/Title").text = data ["title"].ToString ();
		transform.FindLabel ("Window/ScrollView/Body").text = data ["body"].ToString ();

		OnStart ();
	}

	public void OnBack()
	{
		SceneManager.Instance.backScene ();
	}
}
