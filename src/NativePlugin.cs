/*
 * Opens a community page from the app, choosing the path for the platform at run time. On iOS it
 * passes the URL and scheme from DataManager to a native function. On Android it opens an
 * installed app through its URL scheme, or opens the web URL in a browser when the app is absent.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class NativePlugin {

    /// <summary>
    /// __Internal binds to native code linked into the iOS app binary itself, not to a separate
    /// library.
    /// </summary>
    [DllImport ("__Internal")]
    private static extern void OpenCommunityIOS (string url, string scheme);


    static string urlscheme_ios = "lobi://public_groups_tree";
    static string weburl = "https://web.lobi.co/group/495b03a3875de289045c174328f14e4523bcf8b4";



	public static void OpenCommunity()
	{
		if( Config.iOs() ) {
            OpenCommunityIOS(
                SingletonMonoBehaviour<DataManager>.Instance.lobi_url,
                SingletonMonoBehaviour<DataManager>.Instance.lobi_urlscheme
            );
		} else {
            OpenCommunityAndroid(
                SingletonMonoBehaviour<DataManager>.Instance.lobi_url,
                SingletonMonoBehaviour<DataManager>.Instance.lobi_urlscheme
            );
		}
	}


    /// <summary>
    /// Checks for an installed app by asking the PackageManager for a launch intent for a fixed
    /// package name. A null result, or any exception from that call, is treated as the app being
    /// absent.
    /// </summary>
    private static void OpenCommunityAndroid(string url, string scheme)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager")) {
                AndroidJavaObject lobiIntent = null;
                try {
                    lobiIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.kayac.nakamap");
                } catch (System.Exception) { }
                if (lobiIntent == null)
                {
                    Application.OpenURL(url);
                }
                else
                {
                    // The launch intent serves only as a presence check, so it is released, and a
                    // fresh VIEW intent carrying the parsed scheme URI is started instead.
                    lobiIntent.Dispose();
                    using (AndroidJavaObject joIntent = new AndroidJavaObject("android.content.Intent")) 
                    using (AndroidJavaClass ajcUri = new AndroidJavaClass("android.net.Uri")) {
                        joIntent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                        joIntent.Call<AndroidJavaObject>("setData", ajcUri.CallStatic<AndroidJavaObject>("parse", scheme));
                        currentActivity.Call("startActivity", joIntent);
                    }
                }
            }
        }
    }
}
