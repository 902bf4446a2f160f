using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One evolution choice of a unit: the card before and after, the evolved card's stats, the evolve
/// items and the coin cost, with a submit button.
/// </summary>
public class UnitEvolveContent : MonoBehaviour
{
	private Action submit;

	/// <summary>
	/// evolve is the evolve entry merged with the evolved master, at the level the card will have.
	/// index is the page number when there are two choices (1 for the scene's page, 2 for its copy)
	/// and 0 for a single choice. The copy is made at the scene page's place, so each page moves
	/// itself into place.
	/// </summary>
	public void SetEvolve(IDictionary unit, IDictionary evolve, int index)
	{
		if (index > 0)
		{
			transform.SetLocalX((index - 1) * SingletonMonoBehaviour<UIRootScale>.Instance.manualWidth);
		}

		transform.Find<ThumbItem>("Before").SetUnitItem(unit, true);
		transform.Find<ThumbItem>("After").SetUnitItem(evolve, true);
		transform.FindLabel("Name").text = evolve["name"].ToString();
		// e.g. "Lv:30→Lv:1": a final evolution keeps the level, others start again at 1.
		transform.FindLabel("Level").text = Unit.GetLevelString(unit) + LanguageManager.ARROW + Unit.GetLevelString(evolve);
		transform.Find<UnitParameter>("UnitParameter").SetData(evolve);

		// The evolve items it uses: "items" maps an item_evolve id to the count needed.
		string items = string.Empty;
		foreach (DictionaryEntry item in (IDictionary)evolve["items"])
		{
			IDictionary held = (IDictionary)SingletonMonoBehaviour<DataManager>.Instance.item_evolve["id" + item.Key.ToString()];
			items += held["name"].ToString() + " x" + item.Value.ToString() + LanguageManager.BR;
		}
		transform.FindLabel("Items").text = items;

		transform.FindLabel("Price").text = GetPrice(unit).ToString() + SingletonMonoBehaviour<LanguageManager>.Instance.lang("coin");
	}

	public void SetSubmit(Action callback)
	{
		submit = callback;
	}

	/// <summary>
	/// Tap on the page's submit button.
	/// </summary>
	public void OnSubmit()
	{
		if (submit != null)
		{
			submit();
		}
	}

	/// <summary>
	/// The cost goes by the rarity of the card before evolving: unit_evolve_prices is keyed by
	/// rhea ("1" to "5").
	/// </summary>
	private int GetPrice(IDictionary unit)
	{
		return (int)SingletonMonoBehaviour<DataManager>.Instance.unit_evolve_prices[unit["rhea"].ToString()];
	}
}
