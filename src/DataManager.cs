/*
 * Holds the client's server data plus two key-value stores, an in-process dictionary and
 * PlayerPrefs. SetAllData takes a full server payload and copies each section into public fields.
 * It applies the optional configuration keys through SetMasterData, merges the unit lists through
 * Unit, and builds the skill lists. Then it notifies Subject listeners with CHANGE_DATA. Save and
 * Load work across both stores: values are MessagePack-packed into hex text for PlayerPrefs and
 * kept unpacked in memory, so later loads skip decoding. AssetLoader uses the same memory store
 * for loaded assets and their loading markers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniMessagePack;
using MiniJSON;
using ShortGeneric;

public class DataManager : SingletonMonoBehaviour<DataManager>
{
	public MiniMessagePacker packer = new MiniMessagePacker();

	[HideInInspector] public int unit_active_deck_id;
	[HideInInspector] public int unit_bag_limit;
	[HideInInspector] public int unit_bag_limit_max;
	[HideInInspector] public int unit_deck_limit = 0;
	[HideInInspector] public int unit_deck_limit_max = 0;
	[HideInInspector] public int friend_limit;
	[HideInInspector] public int unit_max_thumb_number;
	[HideInInspector] public int equip_limit;
	// master data
	public IDictionary info;
	public IList help;
	public IList bnrs;
	public IList quest;
	public IList unit_deck;
	public IDictionary user;
	public IDictionary currency;
	public IDictionary unit_bag;
	public IList quest_event;
	public IDictionary products;
	public IDictionary unit_master;
	public IDictionary unit_skill_active_master;
	public IDictionary unit_skill_captain_master;
	public IDictionary unit_ability_master;
	public IDictionary unit_skills;
	public IDictionary item_equip_master;
	public IDictionary item_equip_group_master;
	[HideInInspector] public List<int> unit_skills_use = null;
	[HideInInspector] public List<int> unit_skills_base = null;
	[HideInInspector] public IDictionary item_evolve;
	[HideInInspector] public IDictionary item_event;
	[HideInInspector] public IDictionary item_ticket;
	[HideInInspector] public bool is_shop_deck;
	[HideInInspector] public bool is_shop_coin;
	[HideInInspector] public bool is_shop_coin_refresh;
	[HideInInspector] public bool is_shop_exchange;
	[HideInInspector] public bool is_shop_reward;
	[HideInInspector] public IDictionary event_strength;
	[HideInInspector] public IDictionary unit_evolve_prices;
	[HideInInspector] public IList equip_prices;
	[HideInInspector] public IDictionary unit_album_scores;

	public string deviceToken = string.Empty;
	[HideInInspector] public IDictionary item_equip_data = new System.Collections.Generic.Dictionary<string, System.Collections.IDictionary>();
	[HideInInspector] public IDictionary item_equip_bag = new System.Collections.Generic.Dictionary<string, System.Collections.IDictionary>();

	[HideInInspector] public int shop_deck_price = 10;

	[HideInInspector] public string shop_coin_refresh_confirm = string.Empty;
	[HideInInspector] public int shop_coin_refresh_price = 10;
	[HideInInspector] public IDictionary notices = new System.Collections.Generic.Dictionary<string, string>();
	[HideInInspector] public string rid = string.Empty;
	[HideInInspector] public string lobi_url = string.Empty;
	[HideInInspector] public string lobi_urlscheme = string.Empty;
	/// <summary>
	/// asset_timeout is in seconds and is compared against Time.time by AssetLoader. SetMasterData
	/// can replace both defaults with whole-number server values.
	/// </summary>
	[HideInInspector] public float timeout = 60;
	[HideInInspector] public float asset_timeout = 5;
	[HideInInspector] public int asset_retry = 5;
	[HideInInspector] public string daily_boost_txt = string.Empty;
	private IDictionary _friend_summary = null;
	public IList present;
	public IList assists;
	public IList friend;
	[HideInInspector] public string invite_message;
	[HideInInspector] public int free_gacha_price;
	[HideInInspector] public int premium_gacha_price;
	public IList mission_list;
	public IList mission_received_list;
	[HideInInspector] public int now;
	public IDictionary schedules;
	public IList gacha_arrived;
	[HideInInspector] public LeagueData league = new LeagueData();

	[HideInInspector] public bool is_invite;
	[HideInInspector] public bool in_review;
	[HideInInspector] public int roulette_playable_time;
	[HideInInspector] public string app_url;
	[HideInInspector] public int batting_rate;
	[HideInInspector] public string quest_event_lock_id;
	[HideInInspector] public string skill_support_lock_id;
	[HideInInspector] public string home_notice;
	[HideInInspector] public int invite_send_cnt;
	[HideInInspector] public IDictionary shop_message;
	[HideInInspector] public int payment_monthly;
	[HideInInspector] public int age;
	[HideInInspector] public int daily_boost_rest;
	[HideInInspector] public bool is_skip;
	[HideInInspector] public bool is_gacha2;
	[HideInInspector] public string nav_b = string.Empty;
	[HideInInspector] public string nav_f = string.Empty;
	[HideInInspector] public string league_message = string.Empty;
	[HideInInspector] public bool is_qfsb;
	[HideInInspector] public string qfsb_body = string.Empty;
	[HideInInspector] public string pcamp_img = string.Empty;
	[HideInInspector] public int pcamp_rest = 0;
	[HideInInspector] public string pcamp_id = string.Empty;

	/// <summary>
	/// Every assignment notifies CHANGE_FRIEND_DATA with the new value, including the one in
	/// SetAllData, even when the value is unchanged or null.
	/// </summary>
	public IDictionary friend_summary {
		get {
			return _friend_summary;
		} set{
			_friend_summary = value;
			Subject.GetInstance().Notify(Subject.SubjectEvent.CHANGE_FRIEND_DATA, SGUtil.Hash("data", value));
		}
	}

	/// <summary>
	/// Becomes true once SetAllData stores a user. No shown code sets user back to null.
	/// </summary>
	public bool is_login {
		get {
			return (user == null) ? false : true;
		}
	}

	// define memory container
	protected Dictionary<string, object> _memory = new Dictionary<string, object>();

	/// <summary>
	/// Score is initialised here, so it is ready for the item-event check in SetAllData.
	/// </summary>
	void Awake () {
		Score.Init();
	}

	/// <summary>
	/// Only keys present in data are copied, so a partial payload updates just those fields and
	/// leaves the others as they were. The casts need exact boxed types; for example, timeout and
	/// asset_timeout must arrive as boxed int and are then widened to float. league.SetCommonData
	/// receives the whole payload, and CHANGE_MASTER_DATA fires after every field above has been
	/// set.
	/// </summary>
	public void SetMasterData(IDictionary data){
		if(data.Contains("info")){	info = (IDictionary)data["info"];	}
		if(data.Contains("unit_max_thumb_number")){	unit_max_thumb_number = (int)data["unit_max_thumb_number"];	}

		if(data.Contains("bnrs")){	bnrs = (IList)data["bnrs"];	}
		if(data.Contains("unit_master")){	unit_master = (IDictionary)data["unit_master"];	}
		if(data.Contains("unit_skill_active_master")){	unit_skill_active_master = (IDictionary)data["unit_skill_active_master"];	}
		if(data.Contains("unit_skill_captain_master")){	unit_skill_captain_master = (IDictionary)data["unit_skill_captain_master"];	}
		if(data.Contains("unit_ability_master")){		unit_ability_master = (IDictionary)data["unit_ability_master"];	}
		if(data.Contains("unit_evolve_prices")){		unit_evolve_prices = (IDictionary)data["unit_evolve_prices"];	}
		if(data.Contains("equip_prices")){				equip_prices = (IList)data["equip_prices"];	}
		if(data.Contains("products")){					products = (IDictionary)data["products"];	}
		if(data.Contains("is_invite")){					is_invite = (bool)data["is_invite"];	}
		if(data.Contains("in_review")){					in_review = (bool)data["in_review"];	}
		if(data.Contains("help")){						help = (IList)data["help"];	}
		if(data.Contains("free_gacha_price")){			free_gacha_price = (int)data["free_gacha_price"];	}
		if(data.Contains("premium_gacha_price")){		premium_gacha_price = (int)data["premium_gacha_price"];	}
		if(data.Contains("invite_message")){			invite_message = (string)data["invite_message"];	}
		if(data.Contains("app_url")){					app_url = (string)data["app_url"];	}
		if(data.Contains("lobi_url")){					lobi_url = (string)data["lobi_url"];	}
		if(data.Contains("lobi_urlscheme")){			lobi_urlscheme = (string)data["lobi_urlscheme"];	}
		if(data.Contains("batting_rate")){				batting_rate = (int)data["batting_rate"];	}
		// ToString is used here, so either a number or a string in the payload becomes a string
		// field.
		if(data.Contains("skill_support_lock_id")){		skill_support_lock_id = data["skill_support_lock_id"].ToString();	}
		if(data.Contains("quest_event_lock_id")){		quest_event_lock_id = data["quest_event_lock_id"].ToString();	}
		if(data.Contains("shop_message")){				shop_message = (IDictionary)data["shop_message"];	}
		if(data.Contains("daily_boost_txt")){			daily_boost_txt = (string)data["daily_boost_txt"];	}
		if(data.Contains("daily_boost_rest")){			daily_boost_rest = (int)data["daily_boost_rest"];	}
		if(data.Contains("timeout")){					timeout = (int)data["timeout"];	}
		if(data.Contains("asset_timeout")){				asset_timeout = (int)data["asset_timeout"];	}
		if(data.Contains("asset_retry")){				asset_retry = (int)data["asset_retry"];	}
		if(data.Contains("is_shop_deck")){				is_shop_deck = (bool)data["is_shop_deck"];	}
		if(data.Contains("is_shop_coin")){				is_shop_coin = (bool)data["is_shop_coin"];	}
		if(data.Contains("shop_deck_price")){			shop_deck_price = (int)data["shop_deck_price"];	}
		if(data.Contains("is_skip")){					is_skip = (bool)data["is_skip"];	}
		if(data.Contains("is_gacha2")){					is_gacha2 = (bool)data["is_gacha2"];	}
		if(data.Contains("notices")){					notices = (IDictionary)data["notices"];	}
		if(data.Contains("is_qfsb")){					is_qfsb = (bool)data["is_qfsb"];	}
		if(data.Contains("is_shop_coin_refresh")){		is_shop_coin_refresh = (bool)data["is_shop_coin_refresh"];	}
		if(data.Contains("shop_coin_refresh_confirm")){	shop_coin_refresh_confirm = (string)data["shop_coin_refresh_confirm"];	}
		if(data.Contains("shop_coin_refresh_price")){	shop_coin_refresh_price = (int)data["shop_coin_refresh_price"];	}
		if(data.Contains("is_shop_exchange")){			is_shop_exchange = (bool)data["is_shop_exchange"];	}
		if(data.Contains("is_shop_reward")){			is_shop_reward = (bool)data["is_shop_reward"];	}
		if(data.Contains("item_equip_master")){			item_equip_master = (IDictionary)data["item_equip_master"];	}
		if(data.Contains("item_equip_group_master")){	item_equip_group_master = (IDictionary)data["item_equip_group_master"];	}
		if(data.Contains("equip_limit")){				equip_limit = (int)data["equip_limit"];	}
		if(data.Contains("unit_bag_limit_max")){		unit_bag_limit_max = (int)data["unit_bag_limit_max"];	}
		if(data.Contains("unit_deck_limit_max")){		unit_deck_limit_max = (int)data["unit_deck_limit_max"];	}
		league.SetCommonData(data);
		if(data.Contains("league_message")){			league_message = (string)data["league_message"];	}
		if(data.Contains("qfsb_body")){					qfsb_body = (string)data["qfsb_body"];	}

		Subject.GetInstance().Notify(Subject.SubjectEvent.CHANGE_MASTER_DATA, SGUtil.Hash("data", data));
	}

	/// <summary>
	/// Keys read without a Contains check are expected in every full payload. Guarded keys are
	/// optional and keep their previous value when absent. SetMasterData runs before the Unit
	/// merges and CreateUseSkillList further down.
	/// </summary>
	public void SetAllData(IDictionary data){
		quest = (IList)data["quest"];
		quest_event = (IList)data["quest_event"];
		user = (IDictionary)data["user"];
		currency = (IDictionary)data["currency"];
		unit_bag = (IDictionary)data["unit_bag"];
		SetMasterData(data);
		unit_active_deck_id = (int)data["unit_active_deck_id"];
		unit_skills = (IDictionary)data["unit_skills"];
		item_evolve = (IDictionary)data["item_evolve"];
		item_event = (IDictionary)data["item_event"];
		if(data.Contains("item_ticket")){
			item_ticket = (IDictionary)data["item_ticket"];
		}
		unit_album_scores = (IDictionary)data["unit_album_scores"];

		assists = (IList)data["assists"];
		present = (IList)data["present"];
		friend = (IList)data["friend"];
		// This goes through the property, so CHANGE_FRIEND_DATA fires here, before CHANGE_DATA at
		// the end.
		friend_summary = (IDictionary)data["friend_summary"];
		schedules = (IDictionary)data["schedules"];
		mission_list = (IList)data["mission_list"];
		mission_received_list = (IList)data["mission_received_list"];
		if(data.Contains("gacha_arrived")){
			gacha_arrived = (IList)data["gacha_arrived"];
		}
		home_notice = data ["home_notice"].ToString ();
		if (data.Contains ("nav_b")) {
			nav_b = data["nav_b"].ToString();
		}
		if (data.Contains ("nav_f")) {
			nav_f = data["nav_f"].ToString();
		}
		if (data.Contains ("pcamp_img")) {
			pcamp_img = (string)data["pcamp_img"];
		}
		if (data.Contains ("pcamp_rest")) {
			pcamp_rest = (int)data["pcamp_rest"];
		}
		if (data.Contains ("pcamp_id")) {
			pcamp_id = (string)data["pcamp_id"];
		}
		if(data.Contains("payment_monthly")){
			payment_monthly = (int)data["payment_monthly"];
		}
		if(data.Contains("age")){
			age = (int)data["age"];
		}
		if(data.Contains("item_equip_bag")){
			Equip.SetEquipBag (data["item_equip_bag"]);
		}
		if(data.Contains("item_equip_data")){
			Equip.SetEquipData(data["item_equip_data"]);
		}
		league.SetData(data);

		// The merges run only after unit_bag, assists and friend have been replaced. Each entry of
		// unit_deck must itself be an IList and is merged separately.
		Unit.MergeUnitMasterList(unit_bag);
		Unit.MergeListForCaptain(assists);
		Unit.MergeListForCaptain(friend);

		unit_deck = (IList)data["unit_deck"];
		for(int i = 0; i < unit_deck.Count; i++){
			IList thisDeck = (IList)unit_deck[i];
			Unit.MergeUnitForDeck(thisDeck);
		}
		// This relies on unit_skills having been set above.
		CreateUseSkillList();

		roulette_playable_time = (int)data["roulette_playable_time"];

		unit_bag_limit = (int)data["unit_bag_limit"];
		unit_deck_limit = (int)data["unit_deck_limit"];
		friend_limit = (int)data["friend_limit"];
		invite_send_cnt = (int)data["invite_send_cnt"];

		// 今までアイテム使用済みなら、アイテム所持してなくてもアイテムクエストを常に出しておく
		if(!Score.Exist(Score.ITEM_EVENT, "first")){
			// The scan runs only while the "first" flag is unset. The first entry with cnt above 0
			// sets the flag, and after that the Exist check skips the scan. Every entry must be a
			// dictionary holding an int "cnt".
			foreach(string key in item_event.Keys){
				IDictionary ie = (IDictionary)item_event[key];
				if((int)ie["cnt"] > 0){
					Score.Set(Score.ITEM_EVENT, "first", true);
					break;
				}
			}
		}


		// Listeners receive the raw payload only after all fields and merges above are done.
		// LayoutManager.SetStatus is called only while SceneManager.is_awake is true.
		Subject.GetInstance().Notify(Subject.SubjectEvent.CHANGE_DATA, SGUtil.Hash("data", data));
		if(SceneManager.is_awake){
			LayoutManager.Instance.SetStatus();
		}
	}

	/////////
	// player_prefs
	public bool exist(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	void setString(string key, string value)
	{
		PlayerPrefs.SetString(key,value);
	}
	
	string getString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	public void setInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
	
	/// <summary>
	/// PlayerPrefs returns 0 for a missing key, so use exist to tell a stored 0 apart from an
	/// absent key.
	/// </summary>
	public int getInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public void delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	/////////
	// memory
	public void setMemory(string key, object value)
	{
		// Overwrites any existing value, so setting a key again replaces its entry.
		this._memory [key] = value;
	}
	
	/// <summary>
	/// A missing key yields default(T), such as 0 or null. A stored value of another type throws
	/// InvalidCastException at the cast.
	/// </summary>
	public T getMemory<T>(string key)
	{
		return !this._memory.ContainsKey (key) ? default (T) : (T)this._memory [key];
	}

	public object getMemory(string key)
	{
		return !this._memory.ContainsKey (key) ? null : this._memory [key];
	}

	public bool existMemory(string key)
	{
		return this._memory.ContainsKey (key);
	}

	/// <summary>
	/// Removing a missing key does nothing.
	/// </summary>
	public void removeMemory(string key)
	{
		if (!this._memory.ContainsKey (key)) {
			return ;
		}
		this._memory.Remove (key);
	}

	////////////////////////////
	// player_prefs & memory //
	////////////////////////////

	protected byte[] ConvertStringToBit(string item)
	{
		// Reverses the text written by Save: "0A-FF" splits into "0A" and "FF", which parse as hex
		// to {10, 255}. An empty string yields null rather than an empty array.
		if(item.Length == 0){
			return null;
		}
		string[] wk = item.Split('-');
		byte[] ret = new byte[wk.Length];
		for(int i = 0; i < wk.Length; i++){
			ret[i] = System.Convert.ToByte(wk[i], 16);
		}
		return ret;
	}

	/// <summary>
	/// The packed bytes are stored in PlayerPrefs in BitConverter's dash-separated hex form, so
	/// bytes {10, 255} become "0A-FF". The unpacked obj also goes to memory, so the next Load
	/// returns it without unpacking.
	/// </summary>
	public void Save(string key, object obj)
	{
		byte[] bytes = packer.Pack(obj);
		string ret = System.BitConverter.ToString(bytes);
		setString(key, ret);
		setMemory(key, obj);
	}

	/// <summary>
	/// Memory takes priority over PlayerPrefs. After a Save, Load therefore returns the object held
	/// in memory. A value read from PlayerPrefs is unpacked once and then cached. Returns null when
	/// neither store has key.
	/// </summary>
	public object Load(string key)
	{
		object ret;
		if (DataManager.Instance.existMemory(key)) {
			Debug.Log("memory hit = " + key);
			return DataManager.Instance.getMemory(key);
		} else if(!this.exist(key)) {
			Debug.Log("key null !!" + key);
			return null;
		}

		ret = this.packer.Unpack(this.ConvertStringToBit(this.getString(key)));

		setMemory(key, ret);
		return ret;
	}

	/// <summary>
	/// Clears both stores, so a later Load cannot restore the value from either one.
	/// </summary>
	public void Remove(string key)
	{
		removeMemory (key);
		delete (key);
	}

	/// <summary>
	/// Rebuilds both lists from scratch. For each non-empty key of unit_skills, every entry adds
	/// its use_unit_bag_id to unit_skills_use, but only the first entry adds its unit_bag_id to
	/// unit_skills_base, so each list needs at least one entry. For example, two keys with lists of
	/// 3 and 1 entries yield 4 use ids and 2 base ids.
	/// </summary>
	private void CreateUseSkillList (){
		unit_skills_use = new List<int>();
		unit_skills_base = new List<int>();
		foreach(string key in unit_skills.Keys){
			if (key == string.Empty) {
				continue;
			}
			IList thisSkillList = (IList)unit_skills[key];
			foreach(IDictionary thisSkill in thisSkillList){
				unit_skills_use.Add((int)thisSkill["use_unit_bag_id"]);
			}

			IDictionary thisSkillBase = (IDictionary)thisSkillList[0];
			unit_skills_base.Add((int)thisSkillBase["unit_bag_id"]);
		}
	}
	/// <summary>
	/// Clears this fixed set of keys from both memory and PlayerPrefs; all other keys stay.
	/// </summary>
	public void ResetData(){
		Remove ("receipts");
		Remove ("birth");
		Remove ("pm");
		Remove ("homerun");
		Remove ("temp_game");
		Remove ("form_key");
	}

}
