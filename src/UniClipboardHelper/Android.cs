/*
 * Writes text to the Android clipboard through Unity's Java bridge; GetClipboard always returns an
 * empty string.
 */
using System;
using UnityEngine;

using UniClipboardHelper;

namespace UniClipboardHelper {
	public static class Android {
		public static void SetClipboard(string value) {
		    var clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    var activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
		    
		    // The clipboard is set on the activity's UI thread, with "simple text" as the clip
		    // label.
		    activity.Call("runOnUiThread", new AndroidJavaRunnable(delegate() {
				var clipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				var clipdata = new AndroidJavaClass("android.content.ClipData");
				var clipped = clipdata.CallStatic<AndroidJavaObject>("newPlainText", "simple text", value);
				clipboard.Call("setPrimaryClip", clipped);
		    }));
		}

		public static string GetClipboard() {
			return String.Empty;
		}
	}
}
