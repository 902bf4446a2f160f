using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial balloon that TutorialObserver puts over a scene. The observer sets body, height,
/// is_finish_hidden and Callback right after making it, and may add a copy of the button it points
/// at, left inactive; the balloon shows the text and that copy on its first frame.
/// A closing message (is_finish_hidden, no button to point at) goes away on a tap and ends the
/// tutorial step; a message without blackout (Callback) goes away on a tap and calls Callback,
/// leaving the copied button in place.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public string body = string.Empty;
	public int height = 0;
	public bool is_finish_hidden = false;
	public EventDelegate.Callback Callback = null;

	[SerializeField]
	private UILabel label;
	[SerializeField]
	private UISprite bg;

	// The balloon's own parts, as made from the prefab; anything added later is the copied button.
	private List<Transform> parts = new List<Transform>();

	void Awake()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			parts.Add(transform.GetChild(i));
		}
	}

	void Start()
	{
		label.text = body;
		if (height > 0)
		{
			bg.SetDimensions(bg.width, height);
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!parts.Contains(child))
			{
				child.gameObject.SetActive(true);
			}
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.TEXT_MOTION, 0f);

		if (is_finish_hidden || Callback != null)
		{
			GetComponent<SGTap>().Set(__OnTap, true);
		}
	}

	private void __OnTap()
	{
		if (is_finish_hidden)
		{
			// Nothing to tap through to: the whole balloon goes and the step ends here. The
			// observer still removes it on the next scene change.
			gameObject.SetActive(false);
			SingletonMonoBehaviour<LayoutManager>.Instance.blackout.SetActive(false);
			if (Callback != null)
			{
				Callback();
			}
			SingletonMonoBehaviour<SceneManager>.Instance.is_tutorial = false;
			return;
		}
		foreach (Transform part in parts)
		{
			part.gameObject.SetActive(false);
		}
		Callback();
	}
}
