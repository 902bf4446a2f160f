using UnityEngine;

/// <summary>
/// A button with a notice that scrolls across it from right to left, over and over, like the
/// header's SGNotice.
/// </summary>
public class SGNoticeButton : MonoBehaviour
{
	// The notice enters at x=distance and leaves at x=-distance.
	[SerializeField]
	private float distance = 100f;
	[SerializeField]
	private float duration = 5f;

	private UILabel label;
	private GoTweenChain chain;

	/// <summary>
	/// Shows text as the notice; an empty text stops the scrolling.
	/// </summary>
	public void SetNotice(string text)
	{
		label = transform.FindLabel("Notice");
		label.text = text;

		if (chain != null)
		{
			Go.removeTween(chain);
			chain = null;
		}
		MoveNotice();
	}

	private void MoveNotice(AbstractGoTween gt = null)
	{
		if (label.text == string.Empty)
		{
			return;
		}

		label.transform.SetLocalX(distance, false);
		chain = Factory.GoChain();
		chain.append(Factory.GoT(label.transform, duration, Factory.GoC().vector3XProp("localPosition", -distance, false)));
		// Each pass starts the next when it ends.
		chain.setOnCompleteHandler(MoveNotice);
		chain.play();
	}
}
