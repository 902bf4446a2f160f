/*
 * Wraps WebViewObject to show a page inset from the screen edges and to react to messages the page
 * sends. Load sets JsCallback as the receiver, loads the URL, sets margins and shows the view. It
 * then injects a script that defines window.Unity.call for the page. Close also closes all windows
 * before destroying this object. CloseWebView destroys it without closing windows.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WebViewObject))]
public class SGWebView : MonoBehaviour
{
	public bool is_colider = false;
	public bool is_auto_destroy = true;

	// Use this for initialization
	void Start ()
	{

	}

	public void SetVisibility( bool val )
	{
		GetComponent<WebViewObject>().SetVisibility(val);
	}

	public void Load(string url, int a = 20, int v = 85)
	{
		WebViewObject webViewObject = GetComponent<WebViewObject>();

		webViewObject.Init(JsCallback);
		webViewObject.LoadURL(url);
		// Margins are given in UI-root units and scaled to pixels with integer division. a=20 on a
		// 1080-pixel-wide screen with manual width 640 gives 33. Left and right share a; top and
		// bottom share v.
		int left = a * Screen.width / SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth;
		int top = v * Screen.height / SingletonMonoBehaviour<UIRootScale>.Instance.manualHeight;
		int bottom = v * Screen.height / SingletonMonoBehaviour<UIRootScale>.Instance.manualHeight;

		webViewObject.SetMargins(left, top, left, bottom);		
		webViewObject.SetVisibility(true);

		Evalute( webViewObject );
	}

	// jsのunity:で飛ばしたmessageを受け取るところ
	void JsCallback(string msg)
	{
		// Only the exact text "close" closes. Otherwise the view is hidden after 0.1 s through
		// Invoke by method name, so HideWebView must keep its name; that path also turns off the
		// layout blackout.
		if(msg == "close") {
			if(is_auto_destroy){
				Close();
			} else {
				Invoke("HideWebView",0.1f);
			}
		}
		else if(msg.IndexOf("Scene") > -1) {
			SingletonMonoBehaviour<SceneManager>.Instance.changeScene(msg);

		} else if(msg.IndexOf("http://") > -1 || msg.IndexOf("https://") > -1) {
			Application.OpenURL(msg);
		}
	}

	void HideWebView()
	{
		WebViewObject webViewObject = GetComponent<WebViewObject>();
		webViewObject.SetVisibility(false);
		SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive(false);
	}

	public void Close()
	{
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindowAll();
		CloseWebView();
	}

	public void CloseWebView()
	{
		WebViewObject webViewObject = GetComponent<WebViewObject>();
		webViewObject.SetVisibility(false);
		Destroy(gameObject);
	}

	void Evalute( WebViewObject wv )
	{
		// 遷移後にJSを実行
		switch (Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				// Android shares this case but gets no script. OS X and iPhone define Unity.call
				// on page load; it sends a message by briefly adding an iframe whose src is
				// "unity:" plus the message.
				if (Application.platform != RuntimePlatform.Android) {
					wv.EvaluateJS(
						"window.addEventListener('load', function() {"+
						"\twindow.Unity = {"+
						"\t\tcall:function(msg) {"+
						"\t\t\tvar iframe = document.createElement('IFRAME');"+
						"\t\t\tiframe.setAttribute('src', 'unity:' + msg);"+
						"\t\t\tdocument.documentElement.appendChild(iframe);"+
						"\t\t\tiframe.parentNode.removeChild(iframe);"+
						"\t\t\tiframe = null;"+
						"\t\t}"+
						"\t}}, false);");
				}
				break;
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				wv.EvaluateJS("" +
					"parent.$(function() {" +
					"\twindow.Unity = {" +
					"\t\tcall:function(msg) {" +
					"\t\t\tparent.unityWebView.sendMessage('WebViewObject', msg)" +
					"\t\t}" +
					"\t};" +
					"});");
				break;
		}
	}
}
