/*
 * Holds game-wide static settings and helpers: integer codes for at-bat outcomes, hit direction,
 * batted-ball type and item types, the build stage and target platform, URL building for server
 * requests, and localized text for play results. Stage and platform answers are fixed returns, and
 * the URL and OS helpers branch on them. Changing GetStage or Android/iOs therefore changes the
 * scheme, host and reported OS together. The result-name helpers read the LanguageManager
 * singleton, so it must exist before they are called.
 */
using UnityEngine;

using System;

public class Config {
        public static string VERSION = "2.0.4";

	// 結果
	public static int BB_HR = 1;
	public static int BB_H3B = 2;
	public static int BB_H2B = 3;
	public static int BB_H1B = 4;
	public static int BB_HP = 5;
	public static int BB_BB = 6;
	public static int BB_SO = 7;
	public static int BB_NSO = 8;
	/// <summary>
	/// Codes 9 to 14 are matched only by GetResultNameU; GetResultName returns an empty string for
	/// them.
	/// </summary>
	public static int BB_1B_STL = 9;
	public static int BB_2B_STL = 10;
	public static int BB_3B_STL = 11;
	public static int BB_1B_NSTL = 12;
	public static int BB_2B_NSTL = 13;
	public static int BB_3B_NSTL = 14;

	// ヒット方向
	public static int BB_LH = 1;
	public static int BB_SH = 2;
	
	// ゴロフライ
	public static int BB_GR = 1;
	/// <summary>
	/// GetDirectionName2 compares d2 only against BB_GR, so BB_FL, BB_LI and any other value all
	/// get the fly label.
	/// </summary>
	public static int BB_FL = 2;
	public static int BB_LI = 3;

	public static int BB_FP = 1;
	public static int BB_ER = 2;

	/// <summary>
	/// BB_DP is checked against r5 in both result-name methods, so a double play is reported
	/// instead of a direction.
	/// </summary>
	public static int BB_DP = 1;
	public static int BB_FO = 2;
	public static int BB_OR = 3;

	public static int BB_R_ST = 1;
	public static int BB_R_2B = 2;
	public static int BB_R_3B = 3;
	public static int BB_R_HB = 4;
	public static int BB_R_OT = 10;

	public static int FRAMERATE = 60;

	public enum STAGE{
		ALPHA,
		BETA,
		REAL
	}

	private static string HTTP = "http://";

	private static string HTTPS = "https://";

	/// <summary>
	/// Fixed to REAL, so IsAlpha is false and IsReal is true, and each URL helper takes its REAL
	/// branch.
	/// </summary>
	public static Config.STAGE GetStage(){
                return Config.STAGE.REAL;
	}

	public static bool IsAlpha(){
		return GetStage() == STAGE.ALPHA;
	}

	public static bool IsReal(){
		return GetStage() == STAGE.REAL;
	}

	public static string sKY = "<ENCRYPTION_KEY>";
	public static string sIV = "<ENCRYPTION_IV>";
	
	/// <summary>
	/// The host ends with a slash so callers can append a path directly; BETA and ALPHA resolve to
	/// the same host.
	/// </summary>
	private static string _GetDomain(){
		string d = string.Empty;
		STAGE s = GetStage();

		if( s == STAGE.REAL  ){
                        d = "app.bc2.example/";
                }
                else if( s == STAGE.BETA ){
		        d = "dev.bc2.example/";
                }
		else{
                        d = "dev.bc2.example/";
		}

		return d;
	}


	/// <summary>
	/// Delegates to GetSSLUrl; for example, the equipment intensify request builds its URL through
	/// this method.
	/// </summary>
	public static string getUrl(string url){
		return GetSSLUrl(url);
	}
	
	/// <summary>
	/// Always uses the plain HTTP scheme whatever the stage, unlike GetSSLUrl.
	/// </summary>
	public static string getUrlForce(string url){
		return HTTP + _GetDomain() + url;
	}

	/// <summary>
	/// HTTPS is chosen only for REAL; with the fixed REAL stage, GetSSLUrl("a/b") is the HTTPS
	/// scheme, then the REAL host, then "a/b".
	/// </summary>
	public static string GetSSLUrl(string url){
		string h = HTTPS;

                STAGE s = GetStage();

		if( s == STAGE.REAL ){
			h = HTTPS;
		}
		else{
			h = HTTP;
		}
		return h + _GetDomain() + url;
	}

	public static float DURATION_LONG_TAP = 0.3f;

	public static int HEAL_STRENGTH_TIME = 180;

	// アイテム種別
	public static int ITEM_TYPE_UNIT = 1;
	public static int ITEM_TYPE_EVOLVE = 2;
	public static int ITEM_TYPE_EVENT = 3;
	public static int ITEM_TYPE_EQUIP = 4;

	/// <summary>
	/// Item type codes are grouped by tens: 1 to 4, 10 to 12, and 21.
	/// </summary>
	public static int ITEM_TYPE_COIN = 10;
	public static int ITEM_TYPE_FRENDPOINT = 11;
	public static int ITEM_TYPE_PREMIUM = 12;

	public static int ITEM_TYPE_TICKET = 21;

	public static string Lang(){
                return "ja";
	}

	public static bool Android(){
                return true;
	}

	public static bool iOs(){
		return false;
	}

	public static bool Amazon(){
		return false;
	}

	/// <summary>
	/// iOs is checked before Android, and when neither is set the result falls back to "iphone";
	/// with the current fixed returns this yields "android".
	/// </summary>
	public static string Os(){
		if( Config.iOs() ){
			return "iphone";
		}
		else if( Config.Android() ){
			return "android";
		}
		return "iphone";
	}

	/// <summary>
	/// Same as Os, except that Amazon is also recognized; it is reached only when both iOs and
	/// Android are false.
	/// </summary>
	public static string Platform(){
		if( Config.iOs() ){
			return "iphone";
		}
		else if( Config.Android() ){
			return "android";
		}
		else if( Config.Amazon() ){
			return "amazon";
		}

		return "iphone";
	}

	/// <summary>
	/// On Android, this keeps the last space-separated word before the first dot: "Android OS 9.0
	/// x" becomes "Android OS 9" and then "9". Returns null when neither iOs nor Android is set.
	/// </summary>
	public static string OsVersion(){
		if( Config.iOs() ){
			return SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		}
		else if( Config.Android() ){
			string v = SystemInfo.operatingSystem;
			v = v.Split(new char[]{'.'})[0];
			string[] _v = v.Split(new char[]{' '});
			v = _v[_v.Length-1];
			return v;
		}
		return null;
	}

	/// <summary>
	/// Both branches read the same DataManager field, so the URL does not depend on the platform.
	/// </summary>
	public static string AppUrl(){
		if( Config.iOs() ){
                        return SingletonMonoBehaviour<DataManager>.Instance.app_url;
		}
		else{
                        return SingletonMonoBehaviour<DataManager>.Instance.app_url;
		}
	}

	/// <summary>
	/// Positions 1 and 2 accept only themselves; 3 to 6 also accept 10 and 12; 7 to 9 also accept
	/// 11 and 12; any other position_id is invalid. For example, IsValidPosition(4,10) is true and
	/// IsValidPosition(8,10) is false.
	/// </summary>
	public static bool IsValidPosition(int position_id,int position){
		switch( position_id ){
		case 1:
			return position == 1;
		case 2:
			return position == 2;
		case 3:
		case 4:
		case 5:
		case 6:
			return position == 10
					|| position == 12
					|| position == position_id;
		case 7:
		case 8:
		case 9:
			return position == 11
					|| position == 12
					|| position == position_id;
		}
		return false;
	}

	/// <summary>
	/// Interpolates linearly from min at level 1 to max at max_level, with integer division
	/// truncating the result. Example: level 3, max_level 5, min 10, max 50 gives 40*2/4+10 = 30.
	/// When max_level is 1, it divides by 1 instead of 0, so level 1 gives min.
	/// </summary>
	public static int Liner( int level,int max_level,int min,int max ){
		if( max_level == 1 ){
			return ( max - min ) * (level - 1) / max_level + min;
		}
		return ( max - min ) * (level - 1) / (max_level - 1) + min;
	}

	/// <summary>
	/// Collapses a direction code into 7, 8 or 9: for example, 10 gives 7, 15 gives 8, and any
	/// unlisted code, including 1 to 5, gives 9.
	/// </summary>
	public static int GetDirectionForHR(int d1){
		switch( d1 ){
		case 6:
		case 7:
		case 10:
			return 7;
		case 8:
		case 9:
		case 11:
		case 12:
		case 15:
			return 8;
		default:
			return 9;
		}
	}

	/// <summary>
	/// Codes 1 to 18 map to localization keys bb_d1 to bb_d9, with several codes sharing a key (7
	/// and 8 both use bb_d7); codes outside 1 to 18 give an empty string.
	/// </summary>
	public static string GetDirectionName(int d1){
		if( d1 == 1 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d1");
		}
		else if( d1 == 2 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d2");
		}
		else if( d1 == 3 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d3");
		}
		else if( d1 == 4 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d4");
		}
		else if( d1 == 5 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d5");
		}
		else if( d1 == 6 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d6");
		}
		else if( d1 == 7 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d7");
		}
		else if( d1 == 8 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d7");
		}
		else if( d1 == 9 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d8");
		}
		else if( d1 == 10 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		else if( d1 == 11 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		else if( d1 == 12 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d8");
		}
		else if( d1 == 13 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d8");
		}
		else if( d1 == 14 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		else if( d1 == 15 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		else if( d1 == 16 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d8");
		}
		else if( d1 == 17 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		else if( d1 == 18 ){
			return  SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_d9");
		}
		return string.Empty;
	}

	public static string GetDirectionName2(int d2){
		if( d2 == BB_GR ){
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_gr");
		}
		else{
			return SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_fl");
		}
	}

	public static string GetTurnName(bool is_front){
		return is_front ? SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_front") : SingletonMonoBehaviour<LanguageManager>.Instance.lang("bb_back");
	}

	/// <summary>
	/// Checks run in order on r2. BB_NSO uses r5 to choose between the double-play label and a
	/// direction name joined to the batted-ball label. Unmatched codes give an empty string.
	/// </summary>
	public static string GetResultName(int r1,int r2,int r5,int d1,int d2){
		LanguageManager lm = SingletonMonoBehaviour<LanguageManager>.Instance;

		if( r2 == BB_HR ){
			return lm.lang("bb_hr");
		}
		else if( r2 == BB_HP ){
			return lm.lang("bb_hp");
		}
		else if( r2 == BB_BB ){
			return lm.lang("bb_bb");
		}
		else if( r2 == BB_SO ){
			return lm.lang("bb_so");
		}
		else if( r2 == BB_NSO ){
			if( r5 == BB_DP ){
				return lm.lang("bb_dp");
			}
			else{
				return GetDirectionName(d1) + GetDirectionName2(d2);
			}
		}
		else if( r2 == BB_H1B ){
			// A d1 of 7 or above uses the bb_lh_hit format, and 1 to 6 use bb_sh_hit; each gets
			// the direction name as its argument.
			if( d1 > 6 ){
				return lm.lang("bb_lh_hit",GetDirectionName(d1));
			}
			else{
				return lm.lang("bb_sh_hit",GetDirectionName(d1));
			}
		}
		else if( r2 == BB_H2B ){
			return GetDirectionName(d1) + lm.lang("bb_h2b");
		}
		else if( r2 == BB_H3B ){
			return GetDirectionName(d1) + lm.lang("bb_h3b");
		}
		return string.Empty;
	}

	/// <summary>
	/// The label comes from r2 alone, except BB_NSO, which maps to the double-play label only when
	/// r5 is BB_DP. Any unmatched code, including BB_NSO without a double play, gets the bb_ot
	/// label rather than an empty string.
	/// </summary>
	public static string GetResultNameU(int r1,int r2,int r5){
		Debug.Log("r1="+r1.ToString()+" r2="+r2.ToString());

		LanguageManager lm = SingletonMonoBehaviour<LanguageManager>.Instance;

		if( r2 == BB_H1B ){
			return lm.lang("bb_h1b");
		}
		else if( r2 == BB_H2B ){
			return lm.lang("bb_h2b");
		}
		else if( r2 == BB_H3B ){
			return lm.lang("bb_h3b");
		}
		else if( r2 == BB_HR ){
			return lm.lang("bb_hr");
		}
		else if( r2 == BB_HP ){
			return lm.lang("bb_hp");
		}
		else if( r2 == BB_BB ){
			return lm.lang("bb_bb");
		}
		else if( r2 == BB_SO ){
			return lm.lang("bb_so");
		}
		else if( r2 == BB_NSO && r5 == BB_DP ){
			return lm.lang("bb_dp");
		}
		else if( r2 == BB_1B_STL ){
			return lm.lang("bb_stl");
		}
		else if( r2 == BB_2B_STL ){
			return lm.lang("bb_2b_stl");
		}
		else if( r2 == BB_3B_STL ){
			return lm.lang("bb_3b_stl");
		}
		else if( r2 == BB_1B_NSTL ){
			return lm.lang("bb_nstl");
		}
		else if( r2 == BB_2B_NSTL ){
			return lm.lang("bb_2b_nstl");
		}
		else if( r2 == BB_3B_NSTL ){
			return lm.lang("bb_3b_nstl");
		}


		return lm.lang("bb_ot");
	}
}
