using UnityEngine;

/// <summary>
/// The shopkeeper's balloon on the shop menu: the face for the line ("em"+em, the emotion sprites
/// that list labels also use) and the line itself, typed out a few characters a frame.
/// </summary>
public class ShopMessage : MonoBehaviour
{
	// Characters shown per second while typing.
	private const float CHARS_PER_SECOND = 30f;

	[SerializeField]
	private UISprite face;
	[SerializeField]
	private UILabel label;

	private string body = string.Empty;
	private float shown = -1;
	private EventDelegate.Callback on_finish;

	/// <summary>
	/// onFinish, when given, runs once the whole line is shown.
	/// </summary>
	public void Play(string em, string body, EventDelegate.Callback onFinish)
	{
		face.spriteName = "em" + em;
		this.body = body;
		on_finish = onFinish;
		shown = 0;
		label.text = string.Empty;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.TEXT_MOTION, 0f);
	}

	void Update()
	{
		if (shown < 0)
		{
			return;
		}
		shown += CHARS_PER_SECOND * Time.deltaTime;
		if (shown < body.Length)
		{
			label.text = body.Substring(0, (int)shown);
			return;
		}
		shown = -1;
		label.text = body;
		if (on_finish != null)
		{
			on_finish();
		}
	}
}
