using UnityEngine;

/// <summary>
/// The left and right arrows of a paged view: the left one hides on the first page and the right
/// one on the last.
/// </summary>
public class SGPagingArrow : MonoBehaviour
{
	private int count;

	public void InitPaging(int count, int page)
	{
		this.count = count;
		SetPage(page);
	}

	public void SetPage(int page)
	{
		transform.FindGo("Left").SetActive(page > 0);
		transform.FindGo("Right").SetActive(page < count - 1);
	}
}
