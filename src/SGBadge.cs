/*
 * Shows a badge child with a count or an "!" mark near the widget's top-right corner. The badge is
 * created on first use. The chainable position, scale and depth setters do nothing until it
 * exists.
 */
using UnityEngine;

public class SGBadge : MonoBehaviour
{
	public GameObject Badge;
	private GameObject badge;

	public SGBadge SetBadge(int cnt)
	{
		// Zero hides the badge but keeps it for reuse. Counts above 99 show as 99, and negative
		// counts are shown as given.
		if (cnt == 0)
		{
			if (badge != null)
			{
				badge.SetActive(false);
			}
			return this;
		}

		if (cnt > 99)
		{
			cnt = 99;
		}
		_SetBadge();
		badge.transform.FindLabel("Label").text = cnt.ToString();
		return this;
	}

	public SGBadge SetMark()
	{
		_SetBadge();
		badge.transform.FindLabel("Label").text = "!";
		// One SGBlink blinks the mark however often it is set.
		if (badge.GetComponent<SGBlink>() == null)
		{
			badge.gameObject.AddComponent<SGBlink>();
		}
		return this;
	}

	private void _SetBadge()
	{
		if (badge == null)
		{
			badge = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Badge, gameObject);
		}
		if (GetComponent<UIWidget>() != null)
		{
			int w = GetComponent<UIWidget>().width;
			int h = GetComponent<UIWidget>().height;
			// Places the badge 20 left of and 10 below the top-right corner. For example, a 100x60
			// widget gives (30, 20).
			badge.transform.SetLocalXY(w / 2 - 20, h / 2 - 10);
		}
		badge.SetActive(true);
	}

	public SGBadge SetXY(float x, float y)
	{
		if (badge == null)
		{
			return this;
		}
		badge.transform.SetLocalXY(x, y);
		return this;
	}

	public SGBadge SetScale(float scale)
	{
		if (badge == null)
		{
			return this;
		}
		badge.transform.SetLocalScaleXY(scale, scale);
		return this;
	}

	public SGBadge SetDepth(int depth)
	{
		if (badge == null)
		{
			return this;
		}
		badge.GetComponent<UIWidget>().depth = depth;
		badge.transform.FindLabel("Label").depth = depth + 1;
		return this;
	}
}
