using UnityEngine;
using System.Collections;

/// <summary>
/// Member change: lists the bag in "TileScrollView"; the unit tapped takes the place of the deck
/// member passed in as "unit", which keeps its no, position, batting order and captaincy. Units
/// already in this deck, or not fitting the member's position, are disabled. Nothing is posted
/// here: UnitDeckScene posts the deck when it is left.
/// </summary>
public class UnitDeckChangeScene : UnitListSceneObject<TileListProvider, TileListItem>
{
	protected int deck_number;
	protected IDictionary unit;

	protected override void OnAwake()
	{
		provider = transform.Find<TileListProvider>("TileScrollView");
		deck_number = getParam<int>("deck_number");
		unit = getParam<IDictionary>("unit");
		base.OnAwake();
	}

	void Start()
	{
		is_hide_footer = true;
		is_back_btn = true;
		OnStart();
	}

	public override bool backScene()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.changeScene("UnitDeckScene", SGUtil.Hash("deck_number", deck_number), true);
		return false;
	}

	protected override void Sort()
	{
		provider.SortDefault();
	}

	protected override TileListData ConfigureData(TileListData data)
	{
		data.mode = TileListData.MODE.TILE;
		return data;
	}

	protected override bool isValidData(IDictionary data)
	{
		foreach (IDictionary d in (IList)SingletonMonoBehaviour<DataManager>.Instance.unit_deck[deck_number])
		{
			if (d["unit_bag_id"].ToString() == data["id"].ToString())
			{
				return false;
			}
		}
		return Config.IsValidPosition((int)unit["position_id"], (int)data["position"]);
	}

	protected override void onSelect(TileListData data)
	{
		unit["unit_bag_id"] = data.data["id"];
		Unit.MergeUnitForDeck(new ArrayList { unit });
		backScene();
	}
}
