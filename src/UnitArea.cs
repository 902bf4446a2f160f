using UnityEngine;
using System.Collections;

/// <summary>
/// Home screen showcase of the active deck: one unit's image at a time, the captain first, and a
/// tap moves on to the next unit.
/// </summary>
public class UnitArea : MonoBehaviour
{
	public delegate void Change(IDictionary unit);
	/// <summary>
	/// Called with each unit as it is shown, including the first one SetDeck shows.
	/// </summary>
	public Change OnChange;

	[SerializeField] private UITexture texture;

	private IList deck;
	private int index;

	public void SetDeck(IList deck)
	{
		this.deck = deck;
		index = 0;
		for (int i = 0; i < deck.Count; i++)
		{
			if ((bool)((IDictionary)deck[i])["captain"])
			{
				index = i;
				break;
			}
		}
		Show();
	}

	/// <summary>
	/// Tap on the showcase: the next unit of the deck, wrapping round after the last.
	/// </summary>
	public void OnNext()
	{
		index = (index + 1) % deck.Count;
		Show();
	}

	private void Show()
	{
		IDictionary unit = (IDictionary)deck[index];
		Unit.LoadImg(texture, unit["master_id"].ToString());
		if (OnChange != null)
		{
			OnChange(unit);
		}
	}
}
