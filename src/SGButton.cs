using UnityEngine;

/// <summary>
/// A button whose caption is its "Label" child.
/// </summary>
public class SGButton : MonoBehaviour
{
	public void SetText(string text)
	{
		transform.FindLabel("Label").text = text;
	}
}
