/*
 * Static helpers over the DataManager user record and saved keys. They cover the birthday, monthly
 * payment and age limit, mission-gated unlocks, names, UID display, the experience curve and
 * stamina recovery. TimeScheduleObserver registers OnTick with TimeManager. OnTick recomputes
 * stamina from start_strength and elapsed time, and pushes the result to LayoutManager.
 */
using System.Collections;
using UnityEngine;
using System;

// ユーザー情報管理
public class User
{
	/// <summary>
	/// Stamina at the last data change. OnTick raises strength to this value plus the recovered
	/// points.
	/// </summary>
	public static int start_strength = 0;
	// 誕生日
	public static bool IsBirthDay()
	{
		// Only tests that a birth key is saved; it does not compare any date.
		return SingletonMonoBehaviour<DataManager>.Instance.exist("birth");
	}

	public static void SetBirthDay(string year, string month)
	{
		// Saves the year followed by the month padded to two digits. For example, 1999 and 7 give
		// 199907.
		SingletonMonoBehaviour<DataManager>.Instance.Save("birth", year + month.PadLeft(2, '0'));
	}

	// 月額決済
	public static int GetMonthlyPayment()
	{
		return SingletonMonoBehaviour<DataManager>.Instance.payment_monthly;
	}
	public static void SetMonthlyPayment(int payment)
	{
		// Saves pm as the two-digit current month followed by the new total. For example, a stored
		// 1200 plus 500 in July gives 071700.
		string now = System.DateTime.Now.Month.ToString().PadLeft(2, '0');
		payment += GetMonthlyPayment();
		SingletonMonoBehaviour<DataManager>.Instance.Save("pm", now + payment.ToString());
	}

	public static int GetPaymentLimit()
	{
		int age = GetAge();
		int limit = 0;
		// The limit is 5000 under 16, 30000 from 16 to 19, and 0 from 20 upward.
		if (age < 16) {
			limit = 5000;
		}else if (age < 20) {
			limit = 30000;
		}else {
			limit = 0;
		}
		return limit;
	}

	public static int GetAge()
	{
		return SingletonMonoBehaviour<DataManager>.Instance.age;
	}
	
	// 特定サポートの解放
	public static bool UnlockSkillSupport()
	{
		string lock_id = SingletonMonoBehaviour<DataManager>.Instance.skill_support_lock_id;
		// Returns true when the lock mission is among the received missions, or is in the current
		// list and cleared.
		foreach (IDictionary mission in SingletonMonoBehaviour<DataManager>.Instance.mission_received_list) {
			if (mission["master_id"].ToString() == lock_id) {
				return true;
			}
		}
		foreach (IDictionary mission in SingletonMonoBehaviour<DataManager>.Instance.mission_list) {
			if (mission["master_id"].ToString() == lock_id && (bool)mission["is_clear"]) {
				return true;
			}
		}
		return false;
	}
	
	// 特定イベントの解放
	public static bool UnlockQuestEvent()
	{
		string lock_id = SingletonMonoBehaviour<DataManager>.Instance.quest_event_lock_id;
		// Uses the same test as UnlockSkillSupport, but with the quest event lock id.
		foreach (IDictionary mission in SingletonMonoBehaviour<DataManager>.Instance.mission_received_list) {
			if (mission["master_id"].ToString() == lock_id) {
				return true;
			}
		}
		foreach (IDictionary mission in SingletonMonoBehaviour<DataManager>.Instance.mission_list) {
			if (mission["master_id"].ToString() == lock_id && (bool)mission["is_clear"]) {
				return true;
			}
		}
		return false;
	}
	
	// ユーザー名
	public static string GetName()
	{
		return SingletonMonoBehaviour<DataManager>.Instance.user["name"].ToString();
	}
	
	public static string GetTeamName()
	{
		if (SingletonMonoBehaviour<DataManager>.Instance.user.Contains("team_name")) {
			return SingletonMonoBehaviour<DataManager>.Instance.user["team_name"].ToString();
		}
		// Without a team_name, returns the user name followed by the localized team word.
		return GetName() + SingletonMonoBehaviour<LanguageManager>.Instance.lang("team");
	}
	
	// スタミナ表記
	public static int GetMaxStrength()
	{
		return (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength_max"];
	}
	
	// レベル に応じた累計Exp
	public static int GetNeedExp(int level)
	{
		// Level to the power 2.5 plus 100, cut to a whole number: level 4 gives 2*2*2*4+100 = 132,
		// level 3 gives 115.
		return (int)(Math.Sqrt(level)*Math.Sqrt(level)*Math.Sqrt(level)*level+100);
	}
	
	public static string GetUID(bool is_view=true)
	{
		// Returns an empty string when there is no user record yet.
		if (SingletonMonoBehaviour<DataManager>.Instance.user == null) {
			return string.Empty;
		}
		string src = SingletonMonoBehaviour<DataManager>.Instance.user["uid"].ToString();
		if (!is_view) {
			return src;
		}
		// The display form puts LanguageManager.SPACE between three groups of three characters. A
		// uid shorter than nine characters makes Substring throw.
		string text = src.Substring(0, 3) + LanguageManager.SPACE;
		text += src.Substring(3, 3) + LanguageManager.SPACE;
		text += src.Substring(6, 3);
		return text;
	}
	
	// 全快スタミナ取得
	public static int GetMaxHealTime()
	{
		// Returns seconds to full stamina: strength_max_diff minus TimeManager.Elapsed(), never
		// below 0. For example, 700 with 250 elapsed gives 450.
		int max = (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength_max_diff"];
		int rest = max - SingletonMonoBehaviour<TimeManager>.Instance.Elapsed();
		return rest > 0 ? rest : 0;
	}
	
	public static void SetHealLabel()
	{
		int rest = GetMaxHealTime();
		// Shows only the time left in the current recovery interval. For example, a rest of 450
		// with an interval of 300 gives 150 seconds, shown as 2 minutes 30 seconds.
		int tsec = rest % Config.HEAL_STRENGTH_TIME;
		int m = tsec / 60;
		int s = tsec - (m * 60);
		SingletonMonoBehaviour<LayoutManager>.Instance.SetHealLabel(m, s);
	}
	
	public static bool IsFullStrength()
	{
		return (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength"] >= (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength_max"];
	}
	
	// スタミナ回復
	private static int counter = 0;

	public static void OnTick()
	{
		if (!SceneManager.is_awake) {
			return;
		}

		if (!SingletonMonoBehaviour<LayoutManager>.Instance.healLabel.gameObject.activeSelf) {
			return;
		}

		// After each full pass the next ten ticks are skipped, so the rest of the method runs on
		// every eleventh tick.
		if (counter > 0) {
			--counter;
			return;
		}

		counter = 10;
		
		int rest = User.GetMaxHealTime();
		if (rest == 0) {
			// With no time left, the label is hidden and strength is set straight to its maximum.
			SingletonMonoBehaviour<LayoutManager>.Instance.healLabel.gameObject.SetActive(false);
			SingletonMonoBehaviour<DataManager>.Instance.user["strength"] = SingletonMonoBehaviour<DataManager>.Instance.user["strength_max"];
			SingletonMonoBehaviour<LayoutManager>.Instance.SetStrength();
			return;
		}
		
		User.SetHealLabel();
		
		int diff = (int)SingletonMonoBehaviour<DataManager>.Instance.user["strength_max_diff"];
		int now = SingletonMonoBehaviour<TimeManager>.Instance.Elapsed();
		int recovered = 0;
		// The first point arrives after diff mod interval seconds (a whole interval when diff is a
		// multiple of it), then one more every interval; e.g. diff 700 and interval 300 give the
		// first point at 100s and the second at 400s, diff 600 at 300s and 600s.
		if (now < Config.HEAL_STRENGTH_TIME) {
			recovered = now >= (diff - 1) % Config.HEAL_STRENGTH_TIME + 1 ? 1 : 0;
		}else {
			now -= (diff - 1) % Config.HEAL_STRENGTH_TIME + 1;
			recovered = 1 + (now / Config.HEAL_STRENGTH_TIME);
		}
		// Strength is only ever raised here, so a higher stored value is kept.
		if ((int)SingletonMonoBehaviour<DataManager>.Instance.user["strength"] < User.start_strength + recovered) {
			SingletonMonoBehaviour<DataManager>.Instance.user["strength"] = User.start_strength + recovered;
			SingletonMonoBehaviour<LayoutManager>.Instance.SetStrength();
		}
	}
}
