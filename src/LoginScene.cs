/*
 * Login screen without fade, header or footer that calls LoginComponent.Login half a second after
 * OnStart.
 */
using UnityEngine;

public class LoginScene : SceneObject
{	
	void Start ()
	{
		is_fade = false;
		is_hide_footer = true;
		is_hide_header = true;
		
		OnStart ();
		
		Invoke ("login", 0.5f);

	}
	
	protected void login ()
	{
		GetComponent<LoginComponent> ().Login ();
	}
}
