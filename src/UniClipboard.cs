/*
 * Clipboard property backed by the Android helper, whose reads always return empty.
 */
using UnityEngine;
using UniClipboardHelper;

public static class UniClipboard
{

	public static string value {
		get {
			return Android.GetClipboard();
		}
		set {
			Android.SetClipboard(value);
		}
	}

}
