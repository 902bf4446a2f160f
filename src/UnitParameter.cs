using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The six stat rows of a unit, each a child with a "Title" and a "Value" label, plus the
/// equipment bonus. Rows follow the unit_attr_1 to unit_attr_6 order.
/// </summary>
public class UnitParameter : MonoBehaviour
{
	[SerializeField] private EquipParameter equip_parameter;

	private static readonly string[] KEYS = { "meet", "power", "speed", "fielding", "throw", "ballpower" };
	private static readonly string[] ROWS = { "Meet", "Power", "Speed", "Fielding", "Throw", "Ballpower" };

	/// <summary>
	/// An owned unit: its current stats, which already include the equipment, and the bonus kept
	/// apart under "equip" by Unit.MergeEquipParam. A unit that wears nothing has no "equip".
	/// </summary>
	public void SetData(IDictionary data)
	{
		SetValues(data, string.Empty, true, true);
		equip_parameter.Init(data.Contains("equip") ? (Dictionary<string, int>)data["equip"] : null);
	}

	/// <summary>
	/// A raw unit master, which has no level: the stats it reaches at its maximum level.
	/// </summary>
	public void SetMaster(IDictionary master)
	{
		SetValues(master, "_max", true, true);
		equip_parameter.Init(null);
	}

	/// <summary>
	/// A player of a game deck, merged with its master. A batter shows the batting and fielding
	/// rows, a pitcher the pitching rows.
	/// </summary>
	public void SetGameData(IDictionary player, bool isPitcher)
	{
		SetValues(player, string.Empty, !isPitcher, isPitcher);
		equip_parameter.Init(null);
	}

	/// <summary>
	/// The first four rows are batting and fielding, the last two pitching.
	/// </summary>
	private void SetValues(IDictionary data, string suffix, bool is_batter, bool is_pitcher)
	{
		for (int i = 0; i < KEYS.Length; i++)
		{
			bool show = (i < 4) ? is_batter : is_pitcher;
			GameObject row = transform.FindGo(ROWS[i]);
			row.SetActive(show);
			if (!show)
			{
				continue;
			}
			row.transform.FindLabel("Title").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_attr_" + (i + 1).ToString());
			row.transform.FindLabel("Value").text = data[KEYS[i] + suffix].ToString();
		}
	}
}
