using UnityEngine;

/// <summary>
/// Puts the image at path (under Resources) into this object's texture when the scene starts.
/// Complete, when set before the image is in, is called once it is.
/// </summary>
public class SGLoadImage : MonoBehaviour
{
	[SerializeField]
	private string path = string.Empty;

	public EventDelegate.Callback Complete;

	private bool is_complete = false;

	void Start()
	{
		if (path != string.Empty)
		{
			GetComponent<UITexture>().mainTexture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
		}
		is_complete = true;

		if (Complete != null)
		{
			Complete();
		}
	}

	public bool IsComplete()
	{
		return is_complete;
	}
}
