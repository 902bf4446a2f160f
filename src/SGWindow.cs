using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A modal window from the SGWindow prefab: a background sized by SetRect, an OK and an NG button
/// placed by the layout, and contents added under it. WindowManager creates, tracks and closes
/// it.
/// </summary>
public class SGWindow : MonoBehaviour
{
	public GameObject BtnOk;
	public GameObject BtnNg;
	public UILabel BtnOkLabel;
	public UILabel BtnNgLabel;
	[SerializeField]
	private UISprite Bg;

	/// <summary>
	/// When true, the OK and NG buttons close the window after their callback has run.
	/// </summary>
	public bool auto_close = true;
	public Action callbackOk;
	public Action callbackNg;

	/// <summary>
	/// The web view prefab that WindowManager copies into the window.
	/// </summary>
	public GameObject webview { get; private set; }

	// Space between the bottom edge and the buttons' centre.
	private const int BUTTON_MARGIN = 40;
	private const float OPEN_DURATION = 0.2f;
	private const float CLOSE_DURATION = 0.15f;
	private const float CLOSE_SCALE = 0.1f;

	private GameObject text_content;
	private List<GameObject> contents = new List<GameObject>();
	private string layout = "default";
	private int width;
	private int height;
	private bool is_closing = false;
	private GoTweenChain scale_tween;

	void Awake()
	{
		text_content = Loader.Load<GameObject>("SGWindowTextContent");
		webview = Loader.Load<GameObject>("SGWebView");

		BtnOk.GetComponent<SGTapObject>().Callback = OnOk;
		BtnNg.GetComponent<SGTapObject>().Callback = OnNg;

		// The close button shows only when the window asks for it.
		GameObject close_btn = transform.FindGo("CloseBtn");
		close_btn.GetComponent<SGTapObject>().Callback = OnClose;
		close_btn.SetActive(false);

		SetLayout(layout);
	}

	/// <summary>
	/// Sizes the background to w by h, puts the buttons near its bottom edge and passes the size
	/// on to the contents.
	/// </summary>
	public void SetRect(int w, int h)
	{
		width = w;
		height = h;
		Bg.SetDimensions(w, h);
		BtnOk.transform.SetLocalY(-h / 2 + BUTTON_MARGIN);
		BtnNg.transform.SetLocalY(-h / 2 + BUTTON_MARGIN);
		__PlaceButtons();

		foreach (GameObject content in contents)
		{
			SGWindowContent c = content.GetComponent<SGWindowContent>();
			if (c != null)
			{
				c.SetRect(w, h);
			}
		}
	}

	/// <summary>
	/// "confirm" shows OK on the right and NG on the left, "none" hides both buttons, and any
	/// other layout shows OK alone in the middle.
	/// </summary>
	public void SetLayout(string layout)
	{
		this.layout = layout;
		BtnOk.SetActive(layout != "none");
		BtnNg.SetActive(layout == "confirm");
		__PlaceButtons();
	}

	/// <summary>
	/// Lays the window out again after its size, buttons or texts have been changed from outside.
	/// </summary>
	public void Refresh()
	{
		SetRect(width, height);
	}

	public void setBtnOkText(string text)
	{
		BtnOkLabel.text = text;
	}

	public void setBtnNgText(string text)
	{
		BtnNgLabel.text = text;
	}

	/// <summary>
	/// With flag true, a tap on the blackout around the window closes it.
	/// </summary>
	public void SetOutSideClose(bool flag)
	{
		if (flag)
		{
			LayoutManager.Instance.blackout.GetComponent<SGTapObject>().Callback = OnClose;
		}
	}

	/// <summary>
	/// Adds the text content with a title, a body and the body's alignment.
	/// </summary>
	public void addTextContents(string title, string body, NGUIText.Alignment align)
	{
		SGWindowTextContent content = addContents(text_content).GetComponent<SGWindowTextContent>();
		content.title = title;
		content.body = body;
		content.align = align;
		content.SetRect(width, height);
	}

	/// <summary>
	/// Copies prefab into the window, gives it the window's size when it is a window content, and
	/// returns the copy.
	/// </summary>
	public GameObject addContents(GameObject prefab)
	{
		GameObject content = SingletonMonoBehaviour<Factory>.Instance.createGameObject(prefab, gameObject);
		contents.Add(content);
		SGWindowContent c = content.GetComponent<SGWindowContent>();
		if (c != null)
		{
			c.SetRect(width, height);
		}
		return content;
	}

	/// <summary>
	/// The first T among the contents added through addContents or addTextContents, or null.
	/// </summary>
	public T GetContent<T>() where T : Component
	{
		foreach (GameObject content in contents)
		{
			T c = content.GetComponent<T>();
			if (c != null)
			{
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Opens by growing from min_scale to full size.
	/// </summary>
	public void startScaleAnimation(float min_scale)
	{
		transform.SetLocalScaleXY(min_scale, min_scale);
		scale_tween = Factory.GoChain();
		scale_tween.append(Factory.GoT(transform, OPEN_DURATION, Factory.GoC().scale(1f).setEaseType(GoEaseType.BackOut)));
		scale_tween.play();
	}

	/// <summary>
	/// Closes by shrinking, then calls onComplete, which is always called, even when the window
	/// is already closing.
	/// </summary>
	public void endScaleAnimation(Action onComplete)
	{
		is_closing = true;
		if (scale_tween != null)
		{
			scale_tween.destroy();
		}
		scale_tween = Factory.GoChain();
		scale_tween.append(Factory.GoT(transform, CLOSE_DURATION, Factory.GoC().scale(CLOSE_SCALE).setEaseType(GoEaseType.CubicIn)));
		scale_tween.setOnCompleteHandler(Factory.GoComplete(onComplete));
		scale_tween.play();
	}

	/// <summary>
	/// The OK button: runs callbackOk, then closes the window when auto_close is set and the
	/// callback has not closed it already.
	/// </summary>
	public void OnOk()
	{
		__OnButton(callbackOk);
	}

	/// <summary>
	/// The NG button, like OnOk with callbackNg.
	/// </summary>
	public void OnNg()
	{
		__OnButton(callbackNg);
	}

	/// <summary>
	/// The close button and the blackout: closes the window without a callback.
	/// </summary>
	public void OnClose()
	{
		if (is_closing)
		{
			return;
		}
		SingletonMonoBehaviour<WindowManager>.Instance.closeWindow(this);
	}

	private void __OnButton(Action callback)
	{
		if (is_closing)
		{
			return;
		}
		if (callback != null)
		{
			callback();
		}
		if (auto_close && !is_closing)
		{
			SingletonMonoBehaviour<WindowManager>.Instance.closeWindow(this);
		}
	}

	/// <summary>
	/// With both buttons showing, OK takes the right quarter and NG the left; OK alone is centred.
	/// </summary>
	private void __PlaceButtons()
	{
		if (layout == "confirm")
		{
			BtnOk.transform.SetLocalX(width / 4);
			BtnNg.transform.SetLocalX(-width / 4);
		}
		else
		{
			BtnOk.transform.SetLocalX(0f);
		}
	}
}
