using UnityEngine;

/// <summary>
/// A speech box: a speaker's name over a body that is typed out a few characters at a time.
/// </summary>
public class SGMessage : MonoBehaviour
{
	// Characters typed per second.
	[SerializeField]
	private float speed = 30f;

	private string body = string.Empty;
	private float shown;
	private bool is_playing = false;
	private EventDelegate.Callback onFinish;

	/// <summary>
	/// Shows the speaker's name and keeps the body for Play; the body stays empty until then.
	/// </summary>
	public SGMessage SetMessage(string name, string body)
	{
		transform.FindLabel("Name").text = name;
		transform.FindLabel("Body").text = string.Empty;
		this.body = body;
		shown = 0f;
		is_playing = false;
		return this;
	}

	/// <summary>
	/// Types the body out, then calls onFinish.
	/// </summary>
	public void Play(EventDelegate.Callback onFinish)
	{
		this.onFinish = onFinish;
		shown = 0f;
		is_playing = true;
	}

	/// <summary>
	/// Empties the box and stops typing.
	/// </summary>
	public void Refresh()
	{
		is_playing = false;
		onFinish = null;
		body = string.Empty;
		transform.FindLabel("Name").text = string.Empty;
		transform.FindLabel("Body").text = string.Empty;
	}

	void Update()
	{
		if (!is_playing)
		{
			return;
		}

		shown += speed * Time.deltaTime;
		int count = (int)shown;
		if (count < body.Length)
		{
			transform.FindLabel("Body").text = body.Substring(0, count);
			return;
		}

		transform.FindLabel("Body").text = body;
		is_playing = false;
		if (onFinish != null)
		{
			EventDelegate.Callback cb = onFinish;
			onFinish = null;
			cb();
		}
	}
}
