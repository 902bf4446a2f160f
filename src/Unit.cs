/*
 * Static helpers over untyped unit dictionaries that live in the shared DataManager.Instance
 * tables, where every lookup key is "id" followed by an id. MergeUnitMaster is the main path: it
 * fills a unit record with its master's keys, attaches the captain skill, the active skill slot
 * list and the ability, adds need_exp, then calls UpdateParameter to compute level-scaled stats.
 * UpdateParameter then hands off to MergeEquipParam, which adds equipment bonuses. That order
 * matters, because the bonus is a per-mille of the freshly computed stats. The skill and ability
 * getters and the level, experience and star string helpers expect records that have already been
 * merged this way.
 */
using UnityEngine;

/// <summary>
/// Keeps no fields; the shared state is entirely in DataManager.Instance.
/// </summary>
public class Unit {
	public Unit() {
	}

	public static int GetDeckCount() {
		return DataManager.Instance.unit_deck.Count;
	}

	/// <summary>
	/// Returns how many levels the unit gains, not the new level; 0 when it is already at
	/// level_max. The first threshold is the record's stored need_exp, and each later one is
	/// GetNeedExp at the next level. The loop also stops at level_max, so surplus exp never pushes
	/// past the cap.
	/// </summary>
	public static int CalculateUpLevel( System.Collections.IDictionary unit, int exp ) {
		int need_exp = (int)unit[ "need_exp" ];
		int current_exp = (int)unit[ "exp" ];
		int level = 0;
		while ( (int)unit[ "level" ] + level < (int)unit[ "level_max" ] ) {
			if ( current_exp + exp < need_exp ) {
				break;
			}
			level++;
			need_exp = GetNeedExp( (int)unit[ "exp_type" ], (int)unit[ "level" ] + level );
		}
		return level;
	}

	// 指定ユニットが指定idと同じ系列かどうかをチェックする
	public static bool Ignore( System.Collections.IDictionary unit, string target_master_id ) {
		// ignore is matched as a substring, so any target id appearing anywhere in it counts.
		// Otherwise characters 1 to 5 of both ids are compared, which requires ids of at least six
		// characters or Substring throws.
		string ignore = unit[ "ignore" ].ToString();
		string master_id = unit[ "master_id" ].ToString();
		if ( ignore.IndexOf( target_master_id ) > -1 ) {
			return true;
		}
		if ( master_id.Substring( 1, 5 ) == target_master_id.Substring( 1, 5 ) ) {
			return true;
		}
		return false;
	}

	// 既に持ってるかどうか
	public static bool IsHaved( string master_id ) {
		// Ownership is read from the album table, keyed like the others as "id" plus the master
		// id.
		return DataManager.Instance.unit_album_scores.Contains( "id" + master_id );
	}

	/// <summary>
	/// Returns the cumulative exp needed to leave the given level, computed in float and truncated.
	/// For exp_type 0 (max_exp 200000) at level 1, calc_level is 2: (200000 - 200) * 8 / 512000 +
	/// 200 ≈ 203. At level 79, calc_level reaches 80, the cube factor becomes 1 and the result is
	/// exactly max_exp. Level 0 returns 0 so that GetCurrentExp at level 1 subtracts nothing.
	/// </summary>
	public static int GetNeedExp( int exp_type, int level ) {
		if ( level == 0 ) {
			return 0;
		}
		float max_exp = GetMaxExpFromType( exp_type );
		float max_level = 80.0f;
		float calc_level = level + 1;
		int need_exp = (int)( ( max_exp - max_exp / 1000 * ( calc_level - 1 ) ) *
								( calc_level * calc_level * calc_level / max_level / max_level / max_level ) +
								max_exp / 1000 * ( calc_level - 1 ) );
		return need_exp;
	}

	/// <summary>
	/// Turns the cumulative exp total into progress within the current level, for example level 1
	/// with exp 150 gives 150 - 0 = 150.
	/// </summary>
	public static int GetCurrentExp( int exp_type, int level, int exp ) {
		return exp - GetNeedExp( exp_type, level - 1 );
	}

	public static int GetCurrentExpForData( System.Collections.IDictionary data ) {
		return GetCurrentExp( (int)data[ "exp_type" ], (int)data[ "level" ], (int)data[ "exp" ] );
	}

	/// <summary>
	/// Type 0 gives 200000, type 1 gives 300000, so each type step adds 100000 to the curve's
	/// ceiling.
	/// </summary>
	protected static int GetMaxExpFromType( int exp_type ) {
		return ( exp_type + 2 ) * 100000;
	}

	// レベル文字列を取得
	public static string GetLevelString( System.Collections.IDictionary data, string prefix = "Lv:" ) {
		return _GetLevelString( (int)data[ "level" ], (int)data[ "level_max" ], prefix );
	}
	public static string GetLevelStringforUnitData( UnitData data, string prefix = "Lv:" ) {
		return _GetLevelString( data.level, data.level_max, prefix );
	}
	/// <summary>
	/// At or beyond level_max, shows the localized "max" wrapped in a colour markup tag instead of
	/// the number.
	/// </summary>
	public static string _GetLevelString( int level, int level_max, string prefix ) {
		if ( level_max <= level ) {
			return "[fea873]" + prefix + LanguageManager.Instance.lang( "max" ) + "[-]";
		}
		else {
			return prefix + level.ToString();
		}
	}
	/// <summary>
	/// Skill levels have a fixed cap of 10 here, independent of any master data.
	/// </summary>
	public static string GetSkillLevelString( int level, string prefix = "Lv:" ) {
		if ( 10 <= level ) {
			return "[fea873]" + prefix + LanguageManager.Instance.lang( "max" ) + "[-]";
		}
		else {
			return prefix + level.ToString();
		}
	}

	/// <summary>
	/// A material whose attr matches the unit's gives 1.5 times exp, truncated: 101 becomes 151.
	/// </summary>
	public static int GetMaterialExp( System.Collections.IDictionary unit, System.Collections.IDictionary material ) {
		int material_exp = (int)material[ "material_exp" ];
		if ( (int)unit[ "attr" ] == (int)material[ "attr" ] ) {
			material_exp = (int)( material_exp * 1.5f );
		}
		return material_exp;
	}

	// ユニットマスターをidから取得して、関連情報を統合させる
	public static System.Collections.IDictionary GetMaster( string master_id ) {
		// Returns the stored master entry itself, so the merge calls below add keys to the shared
		// master. Ability and captain merges skip on later calls because the keys are already
		// present, while MergeSkillActive rebuilds its list every time.
		if ( !DataManager.Instance.unit_master.Contains( "id" + master_id ) ) {
			return null;
		}
		System.Collections.IDictionary result = (System.Collections.IDictionary)DataManager.Instance.unit_master[ "id" + master_id ];
		MergeAbility( result );
		MergeSkillActive( result );
		MergeSkillCaptain( result );
		return result;
	}

	// レベル最大かどうか
	public static bool IsLevelMax( System.Collections.IDictionary data ) {
		// Uses <= so a level above the cap also counts as max.
		return (int)data[ "level_max" ] <= (int)data[ "level" ];
	}

	// キャプテンスキルデータを統合する
	public static void MergeSkillCaptain( System.Collections.IDictionary data ) {
		// Leaves an existing entry untouched. When no master matches, it stores null so the key
		// always exists afterwards; GetSkillCaptainString relies on that null.
		if ( data.Contains( "skill_captain" ) ) {
			return;
		}
		if ( DataManager.Instance.unit_skill_captain_master.Contains( "id" + data[ "skill_captain_master_id" ] ) ) {
			data.Add( "skill_captain", DataManager.Instance.unit_skill_captain_master[ "id" + data[ "skill_captain_master_id" ] ] );
		}
		else {
			data.Add( "skill_captain", null );
		}
	}

	// Ability統合
	public static void MergeAbility( System.Collections.IDictionary data ) {
		// Same pattern as the captain merge: the key is always present afterwards, holding null
		// when no ability master matches.
		if ( data.Contains( "ability" ) ) {
			return;
		}
		if ( DataManager.Instance.unit_ability_master.Contains( "id" + data[ "ability_master_id" ].ToString() ) ) {
			data.Add( "ability", DataManager.Instance.unit_ability_master[ "id" + data[ "ability_master_id" ] ] );
		} else {
			data.Add( "ability", null );
		}
	}

	// アクティブスキルの統合
	public static void MergeSkillActive( System.Collections.IDictionary data ) {
		// Always replaces skill_active with a fresh one-element list whose slot 0 is the unit's
		// own skill or null. Anything MergeSkillBag appended earlier is dropped by a later call.
		System.Collections.Generic.List<System.Collections.IDictionary> skill_active = new System.Collections.Generic.List<System.Collections.IDictionary>();

		// Both the master entry and the unit's skill_active_level are required; a record without a
		// level, such as a raw master, gets the empty null slot.
		if ( DataManager.Instance.unit_skill_active_master.Contains( "id" + data[ "skill_active_master_id" ] ) && data.Contains( "skill_active_level" ) ) {
			// レベル補正をかけたマスターを追加
			skill_active.Add( MergeSkillActiveMaster( data[ "skill_active_master_id" ].ToString(), (int)data[ "skill_active_level" ], (int)data[ "id" ] ) );
		} else {
			// まだセットしていないので空枠
			skill_active.Add( null );
		}

		if ( data.Contains( "skill_active" ) ) {
			data[ "skill_active" ] = skill_active;
		} else {
			data.Add( "skill_active", skill_active );
		}
	}

	/// <summary>
	/// Copies the master's keys into a new dictionary so the level and owner id below don't modify
	/// the shared master. Add throws if the master already had either key. The stored unit_bag_id
	/// is what GetUnitFromUseId matches against.
	/// </summary>
	private static System.Collections.IDictionary MergeSkillActiveMaster( string master_id, int level, int unit_bag_id ) {
		System.Collections.IDictionary param = (System.Collections.IDictionary)DataManager.Instance.unit_skill_active_master[ "id" + master_id ];
		System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		// マスターデータをベースとして
		foreach ( string key in param.Keys ) {
			result.Add( key, param[ key ] );
		}
		// レベルと装備ユニットのIDも加える
		result.Add( "level", level );
		result.Add( "unit_bag_id", unit_bag_id );
		return result;
	}

	public static System.Collections.IList GetActiveDeck() {
		// Deck ids are 1-based and the deck list is 0-based, so active deck id 1 reads index 0.
		return (System.Collections.IList)DataManager.Instance.unit_deck[ DataManager.Instance.unit_active_deck_id - 1 ];
	}

	// スキルキャプテンの名前を取得
	public static string GetSkillCaptainName( System.Collections.IDictionary unit ) {
		// Expects a non-null skill_captain; use GetSkillCaptainString when a unit may have none.
		System.Collections.IDictionary skill_captain = (System.Collections.IDictionary)unit[ "skill_captain" ];
		return skill_captain[ "name" ].ToString();
	}
	public static string GetSkillCaptainDescription( System.Collections.IDictionary unit ) {
		System.Collections.IDictionary skill_captain = (System.Collections.IDictionary)unit[ "skill_captain" ];
		if ( skill_captain == null ) {
			return string.Empty;
		}
		return skill_captain[ "description" ].ToString();
	}
	public static string GetSkillCaptainString( System.Collections.IDictionary unit ) {
		// A missing captain skill, stored as null by MergeSkillCaptain, shows the localized "none"
		// text.
		if ( unit[ "skill_captain" ] == null ) {
			return LanguageManager.Instance.lang( "none" );
		} else {
			return GetSkillCaptainDescription( unit );
		}
	}

	// 指定ユニットのアクティブを取得
	public static System.Collections.IDictionary GetSkillActive( System.Collections.IDictionary unit ) {
		// Slot 0 is the unit's own skill from MergeSkillActive and may be null; later slots hold
		// skills appended by MergeSkillBag.
		System.Collections.IList skill_actives = (System.Collections.IList)unit[ "skill_active" ];
		return (System.Collections.IDictionary)skill_actives[ 0 ];
	}
	// アクティブスキルの名前を取得
	public static string GetSkillActiveName( System.Collections.IDictionary unit ) {
		System.Collections.IDictionary skill = GetSkillActive( unit );
		if ( skill == null ) {
			// An empty slot shows LanguageManager.PIPE as a placeholder.
			return LanguageManager.PIPE;
		}
		return skill[ "name" ].ToString();
	}
	// アクティブスキルの説明を取得
	public static string GetSkillActiveDescription( System.Collections.IDictionary unit ) {
		System.Collections.IDictionary skill = GetSkillActive( unit );
		if ( skill == null ) {
			return LanguageManager.PIPE;
		}
		return skill[ "description" ].ToString();
	}
	public static string GetAbilityName( System.Collections.IDictionary unit ) {
		System.Collections.IDictionary ability = (System.Collections.IDictionary)unit[ "ability" ];
		// Expects a non-null ability; GetAbilityString handles the null case.
		return ability[ "name" ].ToString();
	}
	public static string GetAbilityString( System.Collections.IDictionary unit ) {
		if ( unit[ "ability" ] == null ) {
			return LanguageManager.PIPE;
		}
		return GetAbilityName( unit );
	}

	public static string GetAttrName( int attr ) {
		// Attribute keys have no underscore before the number (attr 2 gives "unit_attr_type2"),
		// unlike the arm, position and character keys.
		return LanguageManager.Instance.lang( "unit_attr_type" + attr.ToString() );
	}
	public static string GetArmName( int arm ) {
		return LanguageManager.Instance.lang( "unit_arm_" + arm.ToString() );
	}
	public static string GetPositionName( int position ) {
		return LanguageManager.Instance.lang( "unit_pos_" + position.ToString() );
	}
	public static string GetCharacterName( int character ) {
		return LanguageManager.Instance.lang( "unit_chara_" + character.ToString() );
	}

	public static int GetSkillActiveLevel( int unit_bag_id ) {
		// Reads the raw bag record, so this holds whatever level was last stored there.
		System.Collections.IDictionary unit = GetUnitData( unit_bag_id );
		return (int)unit[ "skill_active_level" ];
	}

	public static bool ExistSkillActive( int unit_bag_id ) {
		System.Collections.IDictionary unit = GetUnitData( unit_bag_id );
		return DataManager.Instance.unit_skill_active_master.Contains( "id" + unit[ "skill_active_master_id" ] );
	}

	public static System.Collections.IDictionary GetUnitData( int unit_bag_id ) {
		return (System.Collections.IDictionary)DataManager.Instance.unit_bag[ "id" + unit_bag_id.ToString() ];
	}

	// 指定したIDのアクティブスキルを装備に使用するかどうか
	public static bool ExistUseSkill( int unit_bag_id ) {
		// Tests membership in unit_skills_use, a flat list of unit bag ids.
		return DataManager.Instance.unit_skills_use.IndexOf( unit_bag_id ) > -1;
	}
	public static bool ExistEquipSkill( int unit_bag_id ) {
		return DataManager.Instance.unit_skills_base.IndexOf( unit_bag_id ) > -1;
	}

	// 指定スキルを使用するユニットを検索
	public static System.Collections.IDictionary GetUnitFromUseId( int unit_bag_id ) {
		// Scans every unit in unit_skills_base and returns the first whose skill slots hold one
		// recorded with this owner id, or null. Both ids are compared as strings, so the boxed
		// types don't need to match.
		string target_id = unit_bag_id.ToString();

		foreach ( int equip_unit_id in DataManager.Instance.unit_skills_base ) {
			System.Collections.IDictionary unit = GetUnitData( equip_unit_id );
			System.Collections.IList skill_actives = (System.Collections.IList)unit[ "skill_active" ];
			foreach ( System.Collections.IDictionary skill_active in skill_actives ) {
				// An empty slot holds no skill.
				if ( skill_active == null ) {
					continue;
				}
				string use_id = skill_active[ "unit_bag_id" ].ToString();
				if ( target_id == use_id ) {
					return unit;
				}
			}
		}
		return null;
	}

	// BAGが満タン以上かどうか
	public static bool IsUnitBagOver() {
		// A strict comparison: a bag holding exactly unit_bag_limit units is not over.
		if ( DataManager.Instance == null ) {
			return false;
		}
		return DataManager.Instance.unit_bag.Count > DataManager.Instance.unit_bag_limit;
	}

	// BAG拡張が可能かどうか
	public static bool IsAddUnitBagLimit() {
		// Expansion is allowed while the current limit is below its maximum; equal means no
		// further expansion.
		return DataManager.Instance.unit_bag_limit < DataManager.Instance.unit_bag_limit_max;
	}

	// 編成拡張が可能かどうか
	public static bool IsAddUnitDeckLimit() {
		return DataManager.Instance.unit_deck_limit < DataManager.Instance.unit_deck_limit_max;
	}

	// 指定ユニットの星の文字列を取得
	public static string GetStarString( System.Collections.IDictionary data ) {
		string star = string.Empty;
		// One coloured star per point of rhea; 0 or a negative value gives an empty string.
		for ( int i = 0; i < (int)data[ "rhea" ]; ++i ) {
			star += "[FFFF00]★[-]";
		}
		return star;
	}

	// ユニット画像、マスク画像をセット
	public static void LoadImg( UITexture texture, string master_id, System.Action complete = null ) {
		// Nothing loads and complete is not called while the scene isn't awake. The mask asset
		// loads first, and the main texture loads inside its callback, so complete runs only after
		// both are set. The material is a new copy each time, so setting _MaskTex affects only
		// this texture.
		if ( SceneManager.is_awake == false ) { return; }
		AssetLoader.Instance.loadAsset( "unit_" + master_id + ".msk", ( int r, Object d ) => {
			Texture2D tex = d as Texture2D;
			texture.material = new Material( PrefabManager.Instance.LoadMaterial( "Material" ) );
			texture.material.SetTexture( "_MaskTex", tex );
			AssetLoader.Instance.loadAsset( "unit_" + master_id, ( int result, Object data ) => {
				tex = data as Texture2D;
				texture.mainTexture = tex;
				if ( complete != null ) {
					complete();
				}
			} );
		} );
	}

	// 編成の中からキャプテンを取得
	public static System.Collections.IDictionary GetCaptain() { return GetCaptain( DataManager.Instance.unit_active_deck_id - 1 ); }
	/// <summary>
	/// deck_number is 0-based. An entry with a "captain" flag is decided by that bool. An entry
	/// without one counts as captain only when "no" is the string "1"; a non-string "no" becomes
	/// null and never matches. The first match wins, and the method returns null if there is none.
	/// </summary>
	public static System.Collections.IDictionary GetCaptain( int deck_number ) {
		System.Collections.IList deck = (System.Collections.IList)DataManager.Instance.unit_deck[ deck_number ];
		System.Collections.IDictionary result = null;
		foreach ( System.Collections.IDictionary data in deck ) {
			if ( !data.Contains( "captain" ) ) {
				string no_str = data[ "no" ] as string;
				if ( no_str == "1" ) {
					result = data;
					break;
				}
			} else if ( (bool)data[ "captain" ] == true ) {
				result = data;
				break;
			}
		}
		return result;
	}

	// ユニット情報の統合(鍛錬画面で使用)
	public static void MergeUnitMasterList( System.Collections.IDictionary list ) {
		// Two passes: every unit gets its own skill slot first, because MergeSkillBag reads slot 0
		// of other units, and a MergeSkillActive run after MergeSkillBag would discard the
		// appended skills.
		foreach ( string key in list.Keys ) {
			MergeUnitMaster( (System.Collections.IDictionary)list[ key ], "master_id" );
		}
		foreach ( string key in list.Keys ) {
			MergeSkillBag( (System.Collections.IDictionary)list[ key ] );
		}
	}

	private static void MergeSkillBag( System.Collections.IDictionary data ) {
		// For each skill record with a nonzero use_unit_bag_id, appends slot 0 of that other bag
		// unit to this unit's skill list. A zero id is skipped as unset.
		if ( DataManager.Instance.unit_skills.Contains( "id" + data[ "id" ].ToString() ) ) {
			System.Collections.IList skills = (System.Collections.IList)DataManager.Instance.unit_skills[ "id" + data[ "id" ].ToString() ];
			foreach ( System.Collections.IDictionary skill in skills ) {
				if ( (int)skill[ "use_unit_bag_id" ] == 0 ) { 
					continue;
				}
				// 継承元のユニットを探す　
				System.Collections.IDictionary use_unit = (System.Collections.IDictionary)DataManager.Instance.unit_bag[ "id" + skill[ "use_unit_bag_id" ] ];
				System.Collections.IList actives = (System.Collections.IList)use_unit[ "skill_active" ];
				System.Collections.IDictionary skill_active = (System.Collections.IDictionary)actives[ 0 ];
				System.Collections.IList skill_actives = (System.Collections.IList)data[ "skill_active" ];
				skill_actives.Add( skill_active );
				data[ "skill_active" ] = skill_actives;
			}
		}
	}

	/// <summary>
	/// Unlike GetMaster, this neither checks that the id exists nor merges skills or ability.
	/// </summary>
	public static System.Collections.IDictionary GetUnitMaster( string master_id ) {
		return (System.Collections.IDictionary)DataManager.Instance.unit_master[ "id" + master_id ];
	}

	public static System.Collections.IDictionary GetSkillActiveMaster( string master_id ) {
		return (System.Collections.IDictionary)DataManager.Instance.unit_skill_active_master[ "id" + master_id ];
	}

	// ユニットの表示に必要な情報を統合する
	public static void MergeUnitMaster( System.Collections.IDictionary data, string master_id_key = "master_id" ) {
		// Master keys are added only where the unit lacks them, so per-unit values such as level
		// and exp take precedence. The values are shared references, not copies.
		System.Collections.IDictionary master = Unit.GetUnitMaster( data[ master_id_key ].ToString() );
		foreach ( string key in master.Keys ) {
			if ( !data.Contains( key ) ) {
				data.Add( key, master[ key ] );
			}
		}
		MergeSkillCaptain( data );
		MergeSkillActive( data );
		MergeAbility( data );

		// Records without a level are master-only previews and skip need_exp and stat computation.
		if ( !data.Contains( "level" ) ) {
			return;
		}
		if ( !data.Contains( "need_exp" ) ) {
			// At the master's level_max the unit needs no more exp, so need_exp is 0.
			if ( (int)master[ "level_max" ] == (int)data[ "level" ] ) {
				data.Add( "need_exp", 0 );
			}
			else {
				data.Add( "need_exp", Unit.GetNeedExp( (int)data[ "exp_type" ], (int)data[ "level" ] ) );
			}
		}
		UpdateParameter( data );
	}

	// ユニットの表示に必要な情報を統合する
	public static void UpdateParameter( System.Collections.IDictionary data, bool is_equip = true ) {
		// Every stat is recomputed from level and its _min/_max pair, overwriting the previous
		// value, so repeated calls don't stack equipment bonuses. With is_equip false, only base
		// values remain.
		data[ "meet" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "meet_min" ], (int)data[ "meet_max" ] );
		data[ "power" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "power_min" ], (int)data[ "power_max" ] );
		data[ "speed" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "speed_min" ], (int)data[ "speed_max" ] );
		data[ "fielding" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "fielding_min" ], (int)data[ "fielding_max" ] );
		data[ "throw" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "throw_min" ], (int)data[ "throw_max" ] );
		data[ "ballpower" ] = Config.Liner( (int)data[ "level" ], (int)data[ "level_max" ], (int)data[ "ballpower_min" ], (int)data[ "ballpower_max" ] );
		if ( is_equip ) {
			MergeEquipParam( data );
		}
	}

	// ユニットの表示に必要な情報を統合する
	public static void MergeEquipParam( System.Collections.IDictionary data ) {
		// The owner id comes from unit_bag_id when present, otherwise from id; records with
		// neither, or whose id matches LanguageManager.ZERO, get no equipment.
		if ( !data.Contains( "unit_bag_id" ) && !data.Contains( "id" ) ) {
			return;
		}
		string unit_bag_id = ( data.Contains( "unit_bag_id" ) ) ? data[ "unit_bag_id" ].ToString() : data[ "id" ].ToString();
		if ( unit_bag_id == LanguageManager.ZERO ) {
			return;
		}
		System.Collections.IDictionary equip = Equip.GetEquipData( unit_bag_id );
		if ( equip == null ) {
			return;
		}
		System.Collections.IDictionary param = Equip.GetEquipParam( equip );
		System.Collections.Generic.Dictionary<string, int> equip_param = GetEquipUpParam( data, param );
		// The bonus is added onto the stats UpdateParameter just computed, and the bonus table is
		// kept under "equip" for display.
		data[ "meet" ] = (int)data[ "meet" ] + equip_param[ "meet" ];
		data[ "power" ] = (int)data[ "power" ] + equip_param[ "power" ];
		data[ "speed" ] = (int)data[ "speed" ] + equip_param[ "speed" ];
		data[ "fielding" ] = (int)data[ "fielding" ] + equip_param[ "fielding" ];
		data[ "throw" ] = (int)data[ "throw" ] + equip_param[ "throw" ];
		data[ "ballpower" ] = (int)data[ "ballpower" ] + equip_param[ "ballpower" ];

		data[ "equip" ] = equip_param;
	}

	// 装備の効果でステータスアップの反映した数値を取得する
	public static System.Collections.Generic.Dictionary<string, int> GetEquipUpParam( System.Collections.IDictionary data, System.Collections.IDictionary param ) {
		if ( param == null ) {
			return null;
		}
		// Equipment values are per-mille of the current stat with truncating integer division:
		// stat 250 with value 120 gives 250 * 120 / 1000 = 30.
		int meet = (int)data[ "meet" ] * (int)param[ "meet" ] / 1000;
		int power = (int)data[ "power" ] * (int)param[ "power" ] / 1000;
		int speed = (int)data[ "speed" ] * (int)param[ "speed" ] / 1000;
		int fielding = (int)data[ "fielding" ] * (int)param[ "fielding" ] / 1000;
		int throwing = (int)data[ "throw" ] * (int)param[ "throw" ] / 1000;
		int ballpower = (int)data[ "ballpower" ] * (int)param[ "ballpower" ] / 1000;

		System.Collections.Generic.Dictionary<string, int> value = new System.Collections.Generic.Dictionary<string, int>();
		value.Add( "meet", meet );
		value.Add( "power", power );
		value.Add( "speed", speed );
		value.Add( "fielding", fielding );
		value.Add( "throw", throwing );
		value.Add( "ballpower", ballpower );
		foreach ( string key in value.Keys ) {
			Debug.Log( key + "=" + param[ key ].ToString() );
		}

		return value;
	}

	// 編成に表示に必要な情報を統合
	public static void MergeUnitForDeck( System.Collections.IList deck ) {
		int index = 0;
		// Enumerates a copy because assigning deck[index] during a foreach over the same list
		// would invalidate its enumerator. Bag values overwrite matching keys in the deck entry.
		foreach ( System.Collections.IDictionary unit in new System.Collections.ArrayList( deck ) ) {
			string unit_bag_id = unit[ "unit_bag_id" ].ToString();
			System.Collections.IDictionary data = (System.Collections.IDictionary)DataManager.Instance.unit_bag[ "id" + unit_bag_id ];
			foreach ( string key in data.Keys ) {
				if ( unit.Contains( key ) ) {
					unit[ key ] = data[ key ];
				}
				else {
					unit.Add( key, data[ key ] );
				}
			}
			deck[ index ] = unit;
			++index;
		}
	}

	// キャプテン使用にキャプテン情報をマージ
	public static void MergeListForCaptain( System.Collections.IList list ) {
		// Each entry's nested "captain" dictionary is merged in place, so the list itself is not
		// replaced.
		for ( int i = 0; i < list.Count; ++i ) {
			System.Collections.IDictionary unit = (System.Collections.IDictionary)list[ i ];
			Unit.MergeUnitMaster( (System.Collections.IDictionary)unit[ "captain" ], "master_id" );
		}
	}

	// ユニット選択で表示する為の情報を作成
	public static System.Collections.IDictionary CreateDetailData( string master_id, bool is_max = false ) {
		// Builds a preview for a master id that needn't be owned; GetMaster returns null for
		// unknown ids, so the id must exist. Keys are copied into a new dictionary, so the
		// additions below leave the master unchanged. Stats come straight from the _min or _max
		// columns, while need_exp always uses level 1.
		System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		System.Collections.IDictionary master = Unit.GetMaster( master_id );

		foreach ( string key in master.Keys ) {
			result.Add( key, master[ key ] );
		}
		int level = 1;
		string lv_str = "min";
		if ( is_max ) {
			level = (int)master[ "level_max" ];
			lv_str = "max";
		}
		Debug.Log( result[ "meet_max" ].ToString() );
		result.Add( "level", level );
		result.Add( "exp", 0 );
		result.Add( "need_exp", Unit.GetNeedExp( (int)result[ "exp_type" ], 1 ) );
		result.Add( "skill_active_level", 1 );
		result.Add( "meet"    , result[ "meet_" + lv_str ] );
		result.Add( "power"   , result[ "power_" + lv_str ] );
		result.Add( "speed"   , result[ "speed_" + lv_str ] );
		result.Add( "fielding", result[ "fielding_" + lv_str ] );
		result.Add( "throw"   , result[ "throw_" + lv_str ] );
		result.Add( "ballpower", result[ "ballpower_" + lv_str ] );

		// 固体はなく、マスターデータなんのでID０
		result.Add( "id", 0 );

		// skill_active_level is set by now, so the slot gets the level-1 skill recorded with owner
		// id 0, replacing the list copied from GetMaster. The captain and ability keys were copied
		// in already, so those two calls return early.
		Unit.MergeSkillActive( result );
		Unit.MergeSkillCaptain( result );
		Unit.MergeAbility( result );

		return result;
	}
}
