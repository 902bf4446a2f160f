using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Greys out a row or button and its children (Apply) and gives them their own colours back
/// (Revert). It works when added at run time: the colours are kept on the first Apply.
/// </summary>
public class SGDisableSwitcher : MonoBehaviour
{
	// The grey that disabled thumbnails use too.
	private static readonly Color GRAY = new Color(0.5f, 0.5f, 0.5f, 1f);

	private Dictionary<UIWidget, Color> colors;

	public void Apply()
	{
		if (colors == null)
		{
			colors = new Dictionary<UIWidget, Color>();
			__Collect(transform);
		}
		foreach (KeyValuePair<UIWidget, Color> entry in colors)
		{
			if (entry.Key != null)
			{
				entry.Key.color = new Color(GRAY.r * entry.Value.r, GRAY.g * entry.Value.g, GRAY.b * entry.Value.b, entry.Value.a);
			}
		}
	}

	public void Revert()
	{
		if (colors == null)
		{
			return;
		}
		foreach (KeyValuePair<UIWidget, Color> entry in colors)
		{
			if (entry.Key != null)
			{
				entry.Key.color = entry.Value;
			}
		}
	}

	/// <summary>
	/// Keeps the colour of every widget on t and below it.
	/// </summary>
	private void __Collect(Transform t)
	{
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null)
		{
			colors[widget] = widget.color;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			__Collect(t.GetChild(i));
		}
	}
}
