using System;
using UnityEngine;

/// <summary>
/// The UI's design size in NGUI units. The root keeps the design width on every screen, so a
/// screen taller than 2:3 gets a taller root (568 on a 320 by 568 screen).
/// </summary>
public class UIRootScale : SingletonMonoBehaviour<UIRootScale>
{
	public int manualWidth = 320;
	public int manualHeight = 480;

	/// <summary>
	/// The root's height for the current screen: the design width scaled to the screen's shape,
	/// never less than the design height.
	/// </summary>
	public int GetRootHeight()
	{
		int height = manualWidth * Screen.height / Screen.width;
		return Math.Max(height, manualHeight);
	}
}
