/*
 * Lets the player fill one unit's active-skill slots by picking other units, and posts the choice.
 * Start reads the unit's skill list and caps the multi-select at the unit's slot count. It then
 * records the currently slotted skills as a baseline string and preselects those units. Each
 * selection refreshes the three slot labels and recomputes which tiles may be picked. Submit is
 * enabled only while the selection string differs from the baseline. Loops over the skill list
 * skip entry 0 and map entries 1 onward to the slot labels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UnitSkillMaterialScene : UnitMulitSelectListObject
{
	IDictionary unit;
	IList skills;
	/// <summary>
	/// Baseline of slotted unit_bag_id values, each followed by LanguageManager.COLON; isEditing
	/// compares it with GetResultStr.
	/// </summary>
	string result_str = string.Empty;
	
	protected override void OnAwake()
	{
		is_back_btn = true;
		unit = getParam<IDictionary> ("unit");
		base.OnAwake ();
		provider.height = 165f;
	}
	// Use this for initialization
	void Start ()
	{
		SubmitBtn.Callback = Submit;
		skills = (IList)unit ["skill_active"];
		// Selection is limited to the unit's skill_active_slot count.
		provider.SetMultiSelect (Number, (int)unit ["skill_active_slot"]);
		SetThumbnail ();
		SetSelfSkill (Unit.GetSkillActiveName (unit));
		SetSkillSlot ();
		SetStarLabel ();
		OnStart ();
		InitMulitiSelect ();
	}
	
	protected override void Sort ()
	{
		provider.SortDefault ();
	}
	
	protected override TileListData ConfigureData (TileListData data)
	{
		data.mode = TileListData.MODE.TILE;
		return data;
	}
	
	void SetSelfSkill (string skill)
	{
		transform.FindLabel ("Panel/Skill").text = skill;
	}
	
	void SetSkill (int slot, IDictionary skill = null)
	{
		string path = "Panel/Skill" + slot + "/Label";
		if (skill != null) {
			transform.FindLabel (path).text = GetSkillName (skill);
		} else {
			transform.FindLabel (path).text = SingletonMonoBehaviour<LanguageManager>.Instance.lang ("no_setting");
		}
	}
	
	void SetSkillSlot ()
	{
		int slot_count = (int)unit ["skill_active_slot"];
		transform.FindGo ("Panel/Skill1").SetActive (slot_count > 0);
		transform.FindGo ("Panel/Skill2").SetActive (slot_count > 1);
		transform.FindGo ("Panel/Skill3").SetActive (slot_count > 2);
		// Entry 0 is skipped; entry i fills the Panel/Skill i label.
		for (int i = 1; i < skills.Count; i++) {
			IDictionary skill = (IDictionary)skills [i];
			SetSkill (i, skill);
			// An empty slot shows "no_setting" and is not part of the baseline.
			if (skill == null) {
				continue;
			}
			result_str += skill ["unit_bag_id"] + LanguageManager.COLON ;
		}
	}
	
	void SetThumbnail ()
	{
		TileListItem tli = transform.Find<TileListItem> ("Panel/TileItemRenderer");
		TileListData data = new TileListData ();
		data.data = unit;
		tli.data = data;
	}
	
	void SetStarLabel ()
	{
		transform.FindLabel ("Panel/StarLabel").text = unit ["rhea"].ToString ();
	}

	protected override void onSelect (TileListData data)
	{
		base.onSelect (data);
		UpdateResult ();
		CheckValidData ();
	}
	
	
	protected void UpdateResult ()
	{
		List<TileListData> selected = provider.getMultSelectList ();
		int slot = 1;
		// The labels are cleared first so that deselected slots fall back to no_setting. Selected
		// units then fill slots 1, 2, … in selection order, each using its first skill_active
		// entry.
		SetSkill (1, null);
		SetSkill (2, null);
		SetSkill (3, null);
		foreach (TileListData t in selected) {
			IList data = (IList)t.data ["skill_active"];
			SetSkill (slot, (IDictionary)data [0]);
			slot++;
		}
	}
	
	private void CheckValidData ()
	{
		foreach (TileListData t in provider.data_list) {
			t.enabled = isValidData (t.data);
			t.GetView<TileListItem> ().data = t;
		}
	}
	
	private void InitMulitiSelect ()
	{
		// Preselects the tiles whose id matches a slotted skill's unit_bag_id, then refreshes
		// labels, validity and buttons once.
		List<int> equiped_list = new List<int> ();
		for (int i = 1; i < skills.Count; i++) {
			IDictionary skill = (IDictionary)skills [i];
			if (skill == null) {
				continue;
			}
			Debug.Log ("use" + skill ["use_unit_bag_id"]);
			equiped_list.Add ((int)skill ["unit_bag_id"]);
		}
		foreach (TileListData t in provider.data_list) {
			int id = ((int)t.data ["id"]);
			int index = equiped_list.IndexOf (id);
			if (index < 0) {
				continue;
			}
			provider.onMultiSelect (t);
		}
		UpdateResult ();
		CheckValidData ();
		CheckEnabled ();
	}
	
	/// <summary>
	/// True when the id is the unit_bag_id of one of this unit's slotted skills; the first entry
	/// and empty slots are skipped.
	/// </summary>
	private bool existsSkill (int use_unit_bag_id)
	{
		bool is_first = true;
		foreach (IDictionary skill in skills) {
			if (is_first) {
				is_first = false;
				continue;
			}
			if (skill == null) {
				continue;
			}
			if (use_unit_bag_id == (int)skill ["unit_bag_id"]) {
				return true;
			}
		}
		return false;
	}
	
	string GetSkillName (IDictionary skill)
	{
		return skill ["name"] + LanguageManager.SPACE + "LV" + LanguageManager.COLON + Unit.GetSkillActiveLevel ((int)skill ["unit_bag_id"]);
	}
	
	protected override bool isValidData (IDictionary data)
	{
		int id = ((int)data ["id"]);
		// Rules run in order: the unit itself, units with no active skill and units with an
		// equipped skill are rejected. A unit whose skill is used elsewhere passes only if it is
		// slotted on this unit.
		if (id == (int)unit ["id"]) {
			return false;
		} 
		if (!Unit.ExistSkillActive (id)) {
			return false;
		}
		if (Unit.ExistUseSkill ((int)data ["id"]) && !existsSkill ((int)data ["id"])) {
			return false;
		}
		if (Unit.ExistEquipSkill ((int)data ["id"])) {
			return false;
		}
		// A tile that is already selected returns true before the master id check, since it would
		// match its own skill. Any other tile sharing a selected skill_active_master_id is
		// rejected, so one skill can't fill two slots.
		foreach (TileListData t in provider.getMultSelectList()) {
			if ((int)data ["id"] == (int)t.data ["id"]) {
				return true;
			}
			if (data ["skill_active_master_id"].ToString ().Equals (t.data ["skill_active_master_id"].ToString ())) {
				return false;
			}
		}
		// Once the slots are full only selected tiles stay valid; a skill with the same master id
		// as the unit's own skill is also rejected.
		if (provider.getMultSelectList ().Count >= (int)unit ["skill_active_slot"]) {
			return false;
		}
		if (data ["skill_active_master_id"].ToString ().Equals (unit ["skill_active_master_id"].ToString ())) {
			return false;
		}
		IDictionary skill = Unit.GetSkillActive (data);
		// A skill whose who value is "2" is allowed only when this unit's position is 1; units in
		// use are rejected last.
		if (skill != null && skill ["who"].ToString () == "2" && (int)unit ["position"] != 1) {
			return false;
		}
		return !(bool)data ["use"];
	}
	
	protected override void Reset ()
	{
		base.Reset ();
		UpdateResult ();
	}
	
	Dictionary<string, string> GetPostParams ()
	{
		// Unused slots are posted as empty strings; selected ids overwrite skill1, skill2, … in
		// selection order.
		Dictionary<string, string> param = SGUtil.StringDictionary (new string[] {
			"unit_bag_id",
			unit ["id"].ToString (),
			"skill1",
			string.Empty,
			"skill2",
			string.Empty,
			"skill3",
			string.Empty
		});
		int i = 1;
		foreach (TileListData t in provider.getMultSelectList()) {
			param ["skill" + i] = t.data ["id"].ToString ();
			i++;
		}
		return param;
	}
	
	protected override void CheckEnabled ()
	{
		if (ResetBtn != null) {
			ResetBtn.enabled = IsEnabled ();
		}
		if (SubmitBtn != null) {
			SubmitBtn.enabled = isEditing ();
		}
	}
	
	bool isEditing()
	{
		Debug.Log (result_str);
		Debug.Log (GetResultStr());
		// Ids are joined in order, so the same units picked in a different order still count as a
		// change.
		return !result_str.Equals (GetResultStr());
	}
	
	string GetResultStr()
	{
		string result = string.Empty;
		foreach (TileListData t in provider.getMultSelectList()) {
			result += t.data ["id"] + LanguageManager.COLON;
		}
		return result;
	}
	
	void Submit ()
	{
		// On success the returned data replaces the cached data and the scene goes back; the error
		// callback does nothing.
		SingletonMonoBehaviour<NetworkManager>.Instance.POST (Config.getUrl ("unit_skill/execute"), GetPostParams (), 
		delegate(int result, IDictionary data) {
			SingletonMonoBehaviour<DataManager>.Instance.SetAllData (data);
			SingletonMonoBehaviour<SceneManager>.Instance.backScene ();
			return;
		}, 
		delegate {
			return;
		}, 
		true);
	}
}
