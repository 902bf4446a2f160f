/*
 * One tab that reports its own clicks through OnSelect, which SGTabs assigns in Start, and turns
 * its highlight object on or off.
 */
using UnityEngine;

public class SGTabObject : MonoBehaviour
{
	public delegate void SelectHandler(SGTabObject obj);
	public SelectHandler OnSelect;

	[SerializeField]
	GameObject ActiveObject;

	public int id;

	public void OnClick()
	{
		OnSelect(this);
	}

	public void Active()
	{
		ActiveObject.SetActive(true);
	}

	public void DeActive()
	{
		ActiveObject.SetActive(false);
	}
}
