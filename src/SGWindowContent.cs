using UnityEngine;

/// <summary>
/// Base of what a window shows inside its frame. The window passes its size on whenever it is
/// set; a content that lays itself out by the size overrides SetRect.
/// </summary>
public abstract class SGWindowContent : MonoBehaviour
{
	protected int width;
	protected int height;

	/// <summary>
	/// Keeps the window's size for the content.
	/// </summary>
	public virtual void SetRect(int w, int h)
	{
		width = w;
		height = h;
	}
}
