// Stand-in for unity-webview's WebViewObject component (no web view here; it logs the address it would show).
using System;
using UnityEngine;

/// <summary>
/// With no page shown, the callback given to Init is never called; the window around the view
/// closes through its own button.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	public void Init(Action<string> cb)
	{
	}

	public void LoadURL(string url)
	{
		Debug.Log("WebViewObject: would show " + url);
	}

	public void EvaluateJS(string js)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
	}
}
