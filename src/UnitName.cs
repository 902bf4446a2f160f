using UnityEngine;
using System.Collections;

/// <summary>
/// Name plate of a unit: name, nickname and rarity stars.
/// </summary>
public class UnitName : MonoBehaviour
{
	/// <summary>
	/// unit is a bag or deck entry merged with its master.
	/// </summary>
	public void SetData(IDictionary unit)
	{
		transform.FindLabel("Name").text = unit["name"].ToString();
		transform.FindLabel("Nickname").text = unit["nickname"].ToString();
		transform.FindLabel("Star").text = Unit.GetStarString(unit);
	}
}
