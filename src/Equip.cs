using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Equipment look-ups over the DataManager tables. Every table is keyed "id" plus the id, like the
/// unit tables.
/// </summary>
public class Equip
{
	/// <summary>
	/// Sub masters ("0000" plus the bag entry's sub) are not equipment items, so they are looked up
	/// in the group master when the item master has no such id. Null when neither has it.
	/// </summary>
	public static IDictionary GetMaster(string master_id)
	{
		DataManager mana = SingletonMonoBehaviour<DataManager>.Instance;
		if (mana.item_equip_master.Contains("id" + master_id))
		{
			return (IDictionary)mana.item_equip_master["id" + master_id];
		}
		// The group master is optional in the master data and stays null when it was never sent.
		if (mana.item_equip_group_master != null && mana.item_equip_group_master.Contains("id" + master_id))
		{
			return (IDictionary)mana.item_equip_group_master["id" + master_id];
		}
		return null;
	}

	// 装備BAGが上限を超えているかどうか
	public static bool IsLimitOver()
	{
		// Same rule as Unit.IsUnitBagOver: false before DataManager exists, and a bag exactly at
		// the limit is not over.
		if (SingletonMonoBehaviour<DataManager>.Instance == null)
		{
			return false;
		}
		return SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag.Count > SingletonMonoBehaviour<DataManager>.Instance.equip_limit;
	}

	/// <summary>
	/// Bag entries are keyed "id" plus the equip bag id.
	/// </summary>
	public static void SetEquipBag(object data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.item_equip_bag = ToDictionary(data, "id");
	}

	/// <summary>
	/// Entries are keyed "id" plus the unit bag id of the unit wearing the item.
	/// </summary>
	public static void SetEquipData(object data)
	{
		SingletonMonoBehaviour<DataManager>.Instance.item_equip_data = ToDictionary(data, "unit_bag_id");
	}

	/// <summary>
	/// Null when the unit wears nothing.
	/// </summary>
	public static IDictionary GetEquipData(string unit_bag_id)
	{
		return SingletonMonoBehaviour<DataManager>.Instance.item_equip_data["id" + unit_bag_id] as IDictionary;
	}

	/// <summary>
	/// The stat bonus of everything the unit wears, in thousandths per stat.
	/// </summary>
	public static IDictionary GetEquipParam(IDictionary equip)
	{
		return (IDictionary)equip["param"];
	}

	/// <summary>
	/// Coin cost of one upgrade, by rarity: equip_prices[0] is the price for rhea 1.
	/// </summary>
	public static int GetIntensifyPrice(IDictionary master)
	{
		return (int)SingletonMonoBehaviour<DataManager>.Instance.equip_prices[(int)master["rhea"] - 1];
	}

	/// <summary>
	/// The server sends an empty list instead of an empty map when there is nothing to send, so
	/// the argument is left uncast. A list is keyed the way the map would be, from each entry's
	/// id_key. The copy stays mutable, because upgrades replace entries in place.
	/// </summary>
	private static IDictionary ToDictionary(object data, string id_key)
	{
		Dictionary<string, IDictionary> result = new Dictionary<string, IDictionary>();
		IDictionary map = data as IDictionary;
		if (map != null)
		{
			foreach (DictionaryEntry entry in map)
			{
				result[entry.Key.ToString()] = (IDictionary)entry.Value;
			}
			return result;
		}
		foreach (IDictionary entry in (IList)data)
		{
			result["id" + entry[id_key].ToString()] = entry;
		}
		return result;
	}
}
