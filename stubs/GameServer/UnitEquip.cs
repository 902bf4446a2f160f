// Stand-in for the game's server: a unit's equipment (put an item from the bag on a unit, or take it off).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;

	public sealed partial class Server
	{
		/// <summary>
		/// unit_equip/execute {unit_bag_id, id}: the unit wears the bag item id, taken from any unit
		/// that wore it, in place of its own; id "0" takes its item off. An item for one position
		/// (master pos, Config.IsValidPosition) fits only units of that position. The whole user data.
		/// </summary>
		D UnitEquip(Req r)
		{
			Player p = r.P;
			int unit = r.FI("unit_bag_id");
			D u = BagUnit(p, unit.ToString());
			D e = r.F("id") == "0" ? null : BagEquip(p, r.F("id"));
			if (e != null) {
				int pos = I(Dm(equipMaster["id" + S(e["master_id"])])["pos"]);
				if (pos != 0 && !FitsPosition(I(UnitM(S(u["master_id"]))["position"]), pos)) {
					throw new GameError(-1, "このユニットには装備できません");
				}
			}
			foreach (D worn in p.Equips.Values.Cast<D>().Where(x => I(x["unit_bag_id"]) == unit)) {
				worn["unit_bag_id"] = 0;
			}
			if (e != null) {
				e["unit_bag_id"] = unit;
			}
			return All(p, r.Now);
		}

		/// <summary>The client's Config.IsValidPosition: 10 fits infielders, 11 outfielders, 12 both.</summary>
		static bool FitsPosition(int unitPosition, int pos)
		{
			if (unitPosition == 1 || unitPosition == 2) {
				return pos == unitPosition;
			}
			if (unitPosition >= 3 && unitPosition <= 6) {
				return pos == 10 || pos == 12 || pos == unitPosition;
			}
			if (unitPosition >= 7 && unitPosition <= 9) {
				return pos == 11 || pos == 12 || pos == unitPosition;
			}
			return false;
		}
	}
}
