using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Training: the first tap picks the base unit, shown in "Base", and the next taps up to 5 material
/// units. Submit, once confirmed, posts unit_composite/execute {unit_bag_id, id_list}: the
/// materials go and the base unit gains their exp. Then the base unit's detail opens.
/// </summary>
public class UnitCompositeScene : UnitMulitSelectListObject
{
	public UILabel Result;
	private IDictionary base_unit;

	void Start()
	{
		back_scene = "UnitScene";
		SubmitBtn.Callback = Submit;
		UpdateResult();
		OnStart();
	}

	protected override TileListData ConfigureData(TileListData data)
	{
		data.mode = TileListData.MODE.TILE;
		return data;
	}

	// Any unit can be the base; a material must not be the base, locked, in a deck or in a
	// support-skill link.
	protected override bool isValidData(IDictionary data)
	{
		if (base_unit == null)
		{
			return true;
		}
		if (data == base_unit || (bool)data["is_lock"] || (bool)data["use"])
		{
			return false;
		}
		return !Unit.ExistUseSkill((int)data["id"]) && !Unit.ExistEquipSkill((int)data["id"]);
	}

	protected override void onSelect(TileListData data)
	{
		if (base_unit == null)
		{
			base_unit = data.data;
			provider.ResetMultiSelect();
			// The item is reassigned so its view reflects the new enabled flag.
			foreach (TileListData t in provider.data_list)
			{
				t.enabled = isValidData(t.data);
				t.GetView<TileListItem>().data = t;
			}
			TileListData base_data = new TileListData();
			base_data.data = base_unit;
			transform.Find<TileListItem>("Base/TileItemRenderer").data = base_data;
		}
		base.onSelect(data);
		UpdateResult();
	}

	protected override void Reset()
	{
		base.Reset();
		UpdateResult();
	}

	/// <summary>
	/// Materials picked, the exp they give and the base unit's level after training.
	/// </summary>
	protected void UpdateResult()
	{
		if (base_unit == null)
		{
			Result.text = string.Empty;
			return;
		}
		List<TileListData> selected = provider.getMultSelectList();
		int exp = 0;
		foreach (TileListData t in selected)
		{
			exp += Unit.GetMaterialExp(base_unit, t.data);
		}
		int level = (int)base_unit["level"] + Unit.CalculateUpLevel(base_unit, exp);
		Result.text = selected.Count.ToString() + LanguageManager.BR + exp.ToString() + LanguageManager.BR +
			Unit.GetLevelString(base_unit) + " → " + Unit._GetLevelString(level, (int)base_unit["level_max"], "Lv:");
	}

	protected void Submit()
	{
		WindowManager.Instance.createWindow(SGUtil.Hash(
			"title", LanguageManager.Instance.lang("unit_composite_confirm_title"),
			"blackout", true,
			"body", LanguageManager.Instance.lang("unit_composite_confirm_body"),
			"type", WindowManager.TYPE_CONFIRM,
			"callbackOk", (System.Action)delegate() {
			WindowManager.Instance.closeWindowAll();
			List<string> ids = provider.getMultSelectList().ConvertAll(t => t.data["id"].ToString());
			NetworkManager.Instance.POST(Config.getUrl("unit_composite/execute"), SGUtil.StringDictionary(new string[] {
				"unit_bag_id", base_unit["id"].ToString(),
				"id_list", string.Join(LanguageManager.COLON, ids.ToArray())
			}), onSubmit, null, true);
		}, "callbackNg", (System.Action)delegate() {
			WindowManager.Instance.closeWindowAll();
		}));
	}

	protected void onSubmit(int result, IDictionary response)
	{
		DataManager.Instance.SetAllData(response);
		SoundManager.Instance.PlaySE(SoundManager.SE_LIST.UNIT_COMPOSITE);
		SceneManager.Instance.changeScene("UnitDetailScene", SGUtil.Hash(
			"back_scene", "UnitCompositeScene",
			"data", DataManager.Instance.unit_bag["id" + base_unit["id"].ToString()]), true);
	}
}
