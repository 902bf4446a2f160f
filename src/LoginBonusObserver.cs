/*
 * Receives the login event, but the override is empty, so a login changes nothing here.
 */
using System.Collections;
using UnityEngine;

public class LoginBonusObserver : Observer
{
	protected override void UpdateLogin (Hashtable p)
	{
	}
}
