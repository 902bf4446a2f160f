// Stand-in for the game's server: unit training (composite), an endpoint that no src line names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	public sealed partial class Server
	{
		/// <summary>
		/// unit_composite/execute {unit_bag_id, id_list "a:b:..."}: the materials go and the base unit gains
		/// their material_exp (1.5 times for the base's attr, as Unit.GetMaterialExp). The base itself, locked
		/// units, deck members and support-skill links are refused as materials.
		/// </summary>
		D UnitComposite(Req r)
		{
			Player p = r.P;
			int baseId = r.FI("unit_bag_id");
			D u = BagUnit(p, baseId.ToString());
			HashSet<int> deck = new HashSet<int>(p.Decks.SelectMany(d => d).Select(e => I(e["unit_bag_id"])));
			HashSet<int> linked = new HashSet<int>(p.Skills.Values.Cast<L>().SelectMany(l => l.Cast<D>())
				.SelectMany(s => new[] { I(s["unit_bag_id"]), I(s["use_unit_bag_id"]) }));
			List<string> ids = r.F("id_list").Split(':', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
			if (ids.Count == 0) {
				throw new GameError(-1, "素材を選んでください");
			}
			int exp = 0;
			foreach (string id in ids) {
				D m = BagUnit(p, id);
				if (I(id) == baseId || (bool)m["is_lock"] || deck.Contains(I(id)) || linked.Contains(I(id))) {
					throw new GameError(-1, "素材にできないユニットが含まれています");
				}
				D mm = UnitM(S(m["master_id"]));
				int e = I(mm["material_exp"]);
				if (I(mm["attr"]) == I(UnitM(S(u["master_id"]))["attr"])) {
					e = (int)(e * 1.5f);
				}
				exp += e;
			}
			foreach (string id in ids) {
				p.Bag.Remove("id" + id);
				foreach (D e in p.Equips.Values.Cast<D>().Where(e => I(e["unit_bag_id"]) == I(id))) {
					e["unit_bag_id"] = 0;
				}
			}
			GainUnitExp(p, baseId, exp);
			return All(p, r.Now);
		}
	}
}
