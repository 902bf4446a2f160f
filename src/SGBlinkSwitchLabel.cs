using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goes with SGBlink on a label: each time the blink fades the label out, the label shows the
/// next of its texts, going round.
/// </summary>
public class SGBlinkSwitchLabel : MonoBehaviour
{
	private List<string> _texts = new List<string>();
	private int index = 0;

	/// <summary>
	/// The texts to go round; setting them shows the first.
	/// </summary>
	public List<string> texts
	{
		get { return _texts; }
		set
		{
			_texts = value;
			Reset();
		}
	}

	void Awake()
	{
		GetComponent<SGBlink>().OnChange = Next;
	}

	/// <summary>
	/// Goes back to the first text.
	/// </summary>
	public void Reset()
	{
		index = 0;
		__Show();
	}

	private void Next()
	{
		if (_texts.Count == 0)
		{
			return;
		}
		index = (index + 1) % _texts.Count;
		__Show();
	}

	private void __Show()
	{
		if (_texts.Count > 0)
		{
			GetComponent<UILabel>().text = _texts[index];
		}
	}
}
