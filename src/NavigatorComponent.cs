using UnityEngine;

/// <summary>
/// The navigator on the home screen: the character's face (nav_f, a sprite name) and a speech
/// balloon with the server's line (nav_b). The balloon stays for the given number of frames and is
/// then put away; an empty line shows no balloon.
/// </summary>
public class NavigatorComponent : MonoBehaviour
{
	[SerializeField]
	private UISprite face;
	[SerializeField]
	private GameObject balloon;
	[SerializeField]
	private UILabel message;

	private int frames = 0;

	public void Set(string nav_f, string nav_b, int n)
	{
		if (nav_f != string.Empty)
		{
			face.spriteName = nav_f;
		}
		if (nav_b == string.Empty)
		{
			frames = 0;
			balloon.SetActive(false);
			return;
		}
		message.text = nav_b;
		frames = n;
		balloon.SetActive(true);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE2(SoundManager.SE_LIST.TEXT_MOTION, 0f);
	}

	void Update()
	{
		if (frames <= 0)
		{
			return;
		}
		frames--;
		if (frames == 0)
		{
			balloon.SetActive(false);
		}
	}
}
