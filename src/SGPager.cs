using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The page indicator under a paged view: one marker per page, copied from the "Item" child,
/// itemWidth apart. The strip slides so that the current page's marker sits in the middle at
/// full alpha, the others dimmed.
/// </summary>
public class SGPager : MonoBehaviour
{
	// Alpha of the markers of pages not shown.
	private const float DIM_ALPHA = 0.5f;

	private List<GameObject> items = new List<GameObject>();
	private int item_width;

	public void InitPager(int itemWidth, int count, int page)
	{
		item_width = itemWidth;

		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();

		GameObject template = transform.FindGo("Item");
		template.SetActive(false);
		for (int i = 0; i < count; i++)
		{
			GameObject item = SingletonMonoBehaviour<Factory>.Instance.createGameObject(template, gameObject, "Item" + (i + 1).ToString());
			item.SetActive(true);
			items.Add(item);
		}

		SetPage(page);
	}

	public void SetPage(int page)
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].transform.SetLocalX((i - page) * item_width, false);
			items[i].GetComponent<UIWidget>().alpha = i == page ? 1f : DIM_ALPHA;
		}
	}
}
