/*
 * Lets the player swap the field positions of two units in one deck with two taps. Start loads the
 * deck chosen by the deck_number parameter and binds each unit's tile and fielding label into the
 * slot object named by its position_id. It then greys out tiles that cannot be picked. The first
 * tap records the unit in base_selected and narrows the enabled tiles to units that can trade
 * positions with it. The second tap either cancels, or moves the two tiles and labels between
 * slots and then exchanges the position_id values in the shared deck dictionaries.
 */
using UnityEngine;
using System.Collections;

public class UnitDeckPositionScene : SceneObject {
	private const string PP = "P";
	private const string PC = "C";
	private const string P1B = "1B";
	private const string P2B = "2B";
	private const string P3B = "3B";
	private const string PSS = "SS";
	private const string PLF = "LF";
	private const string PCF = "CF";
	private const string PRF = "RF";

	protected IList deck;
	public GameObject Selected;
	protected int deck_number;
	/// <summary>
	/// Deck index of the first-tapped unit, or -1 while no unit is picked; SetNotice, SetEnabled
	/// and OnSelect all branch on it.
	/// </summary>
	protected int base_selected = -1;
	// Use this for initialization
	void Start () {
		is_hide_footer = true;
		is_back_btn = true;
		deck_number = getParam<int>("deck_number");
		deck = (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number];
		SetNotice();
		SetDeck();
		SetNotice();
		SetEnabled();
		OnStart();
	}

	public override bool backScene()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckScene", SGUtil.Hash("deck_number", deck_number), true);
		return false;
	}

	protected void SetNotice()
	{
		if(base_selected < 0)
		{
			transform.FindLabel("Bg/BeforeLabel").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_deck_position_notice");
			transform.FindGo("Bg/Arrow").SetActive(false);
			transform.FindGo("Bg/AfterLabel").SetActive(false);
		}
	}

	protected void SetDeck()
	{
		int index = 0;
		foreach(IDictionary unit in deck)
		{
			// Each unit is placed by its position_id, while index keeps its place in the deck list
			// so OnSelect can read it back from deck.
			GameObject go = transform.FindGo(GetPos(unit) + "/TileItemRenderer");
			TileListItem item = go.GetComponent<TileListItem>();
			TileListData data = new TileListData();
			data.hide_level = true;
			data.index = index;
			data.data = unit;
			item.data = data;
			item.onLongTap = OnLongTap;
			item.onClick = OnSelect;
			var label = transform.FindLabel(GetPos(unit) + "/Value");
			// The label's own text is the format pattern, so the fielding value fills its
			// placeholder in place.
			label.text = string.Format(label.text, unit["fielding"].ToString());
			index++;
		}
	}

	protected void SetEnabled()
	{
		int pos = 0;
		IDictionary unit = null;
		// With nothing picked, pos stays 0, which isValidPos always accepts, so every tile is
		// enabled.
		if(base_selected > -1)
		{
			unit = (IDictionary)deck[base_selected];
			pos = (int)unit["position_id"];
		}
		foreach(IDictionary data in deck)
		{
			var item = transform.Find<TileListItem>(GetPos(data) + "/TileItemRenderer");
			item.item_enabled = isValidPos(data, pos);
			// A tile stays enabled only when the swap works both ways: this unit may take the
			// picked unit's position and the picked unit may take this unit's.
			if(unit != null && item.item_enabled)
			{
				item.item_enabled = isValidPos(unit, (int)data["position_id"]);
			}
		}
	}
	
	/// <summary>
	/// Tells whether a unit's position value permits playing at position_id pos. Ids 1 and 2 need
	/// an exact match. For other ids a match or 12 passes; otherwise 10 passes for ids 3 to 6 and
	/// 11 for ids 7 and up. Example: pos 4 with position 10 gives true, and with 11 gives false.
	/// </summary>
	protected bool isValidPos(IDictionary data, int pos)
	{
		if(pos == 0)
		{
			return true;
		}else if(pos == 1)
		{
			return ((int)data["position"] == 1);
		}else if(pos == 2)
		{
			return ((int)data["position"] == 2);
		}
		int position = (int)data["position"];
		if(position == 12 || position == pos)
		{
			return true;
		}
		else if(pos < 7) // inner
		{
			return (position == 10);
		}else if(pos > 6) // outer
		{
			return (position == 11);
		}
		return false;
	}

	/// <summary>
	/// Maps position_id 1 to 9 to the slot object names used as path prefixes; any other id gives
	/// an empty string.
	/// </summary>
	protected string GetPos(IDictionary unit)
	{
		int position_id = (int)unit["position_id"];
		if(position_id == 1)
		{
			return PP;
		}else if(position_id == 2)
		{
			return PC;
		}else if(position_id == 3)
		{
			return P1B;
		}else if(position_id == 4)
		{
			return P2B;
		}else if(position_id == 5)
		{
			return P3B;
		}else if(position_id == 6)
		{
			return PSS;
		}else if(position_id == 7)
		{
			return PLF;
		}else if(position_id == 8)
		{
			return PCF;
		}else if(position_id == 9)
		{
			return PRF;
		}
		return string.Empty;
	}

	public void OnSelect(TileListData data)
	{
		IDictionary unit = data.data;
		GameObject parent = transform.FindGo(GetPos(unit));
		if(base_selected < 0)
		{
			GameObject go = SingletonMonoBehaviour<Factory>.Instance.createGameObject(Selected, parent, "Selected");
			go.transform.SetLocalScaleXY(0.5f, 0.5f);
			go.transform.SetLocalY(-30);
			base_selected = data.index;

			transform.FindLabel("Bg/BeforeLabel").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_" + unit["position_id"]) + " : " + unit["nickname"];
			transform.FindGo("Bg/Arrow").SetActive(false);
			transform.FindGo("Bg/AfterLabel").SetActive(false);
			SetEnabled();
			return;
		}
		// Second tap: the marker is removed and the selection cleared first, so the tiles are
		// enabled again whether or not a swap follows.
		int old_index = base_selected;
		Debug.Log(old_index);
		IDictionary base_unit = (IDictionary)deck[old_index];

		Destroy(transform.FindGo(GetPos(base_unit) + "/Selected"));
		base_selected = -1;
		SetEnabled();

		// Tapping the same unit again cancels the pick and restores the notice.
		if(old_index == data.index)
		{
			SetNotice();
			return;
		}
		// The objects must move while position_id still holds the old values, because GetPos finds
		// each unit's current slot from them. After the ids are exchanged below, each id again
		// names the slot that now holds its tile.
		ChangePos(unit, base_unit);

		int old_id = (int)base_unit["position_id"];
		int new_id = (int)unit["position_id"];

		unit["position_id"] = old_id;
		base_unit["position_id"] = new_id;

		// The before label keeps the first unit's old position from the first tap; the after label
		// shows the second unit in its new position.
		transform.FindGo("Bg/Arrow").SetActive(true);
		transform.FindGo("Bg/AfterLabel").SetActive(true);
		transform.FindLabel("Bg/AfterLabel").text = SingletonMonoBehaviour<LanguageManager>.Instance.lang("unit_pos_" + unit["position_id"]) + " : " + unit["nickname"];
	}

	protected void ChangePos(IDictionary unit1, IDictionary unit2)
	{
		__ChangePos(unit1, unit2, "/TileItemRenderer");
		__ChangePos(unit1, unit2, "/Value");
	}
	
	/// <summary>
	/// Exchanges the parents of the two named children and gives each the other's local position,
	/// so each lands exactly where the other stood.
	/// </summary>
	private void __ChangePos(IDictionary unit1, IDictionary unit2, string name)
	{
		GameObject base1 = transform.FindGo(GetPos(unit1) + name);
		GameObject base2 = transform.FindGo(GetPos(unit2) + name);
		Transform parent1 = base1.transform.parent;
		Transform parent2 = base2.transform.parent;

		Vector3 pos1 = base1.transform.localPosition;
		Vector3 pos2 = base2.transform.localPosition;

		base1.transform.parent = parent2;
		base2.transform.parent = parent1;
		base1.transform.localPosition = pos2;
		base2.transform.localPosition = pos1;
	}

	public void OnLongTap(TileListData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDetailScene", SGUtil.Hash("data", data.data), true);
	}
}
