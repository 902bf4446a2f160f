using UnityEngine;

/// <summary>
/// A cell laid out by SGRow; its size is that of its widget, before scaling.
/// </summary>
public class SGCell : MonoBehaviour
{
	public int GetWidth()
	{
		return GetComponent<UIWidget>().width;
	}

	public int GetHeight()
	{
		return GetComponent<UIWidget>().height;
	}
}
