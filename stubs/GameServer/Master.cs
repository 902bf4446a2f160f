// Stand-in for the game's server: master data read from master.json and shaped the way the client reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	public sealed partial class Server
	{
		static readonly string[] StatNames = { "meet", "power", "speed", "fielding", "throw", "ballpower" };

		D master;
		/// <summary>The keys of DataManager.SetMasterData.</summary>
		D clientMaster;
		/// <summary>"id"+master_id → unit master, as the client keys it.</summary>
		D unitMaster = new D();
		D equipMaster = new D();
		D skillActive = new D();
		readonly Dictionary<string, D> stages = new Dictionary<string, D>();
		readonly Dictionary<string, D> areaOf = new Dictionary<string, D>();
		/// <summary>Normal stages in play order; each opens when the one before it is cleared.</summary>
		readonly List<string> stageOrder = new List<string>();
		readonly List<string> bundleNames = new List<string>();

		void LoadMaster()
		{
			string file = Path.Combine(AppContext.BaseDirectory, "master.json");
			if (!File.Exists(file)) {
				file = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "master.json");
			}
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options)) {
				master = (D)FromJson(doc.RootElement);
			}

			foreach (D u in Ls(master["units"])) {
				int rhea = I(u["rhea"]);
				L st = Ls(u["stats"]);
				D m = H("master_id", u["master_id"], "name", u["name"], "nickname", u["nickname"],
					"description", S(u["name"]) + "。期待のルーキー。", "rhea", rhea, "attr", u["attr"],
					"character", u["character"], "position", u["position"], "arm_fielding", u["arm_fielding"],
					"arm_batter", u["arm_batter"], "level_max", 20 + rhea * 10, "exp_type", rhea >= 4 ? 1 : 0);
				for (int i = 0; i < StatNames.Length; i++) {
					m[StatNames[i] + "_min"] = st[i * 2];
					m[StatNames[i] + "_max"] = st[i * 2 + 1];
				}
				m["skill_active_master_id"] = u["skill_active_master_id"];
				m["skill_captain_master_id"] = u["skill_captain_master_id"];
				m["ability_master_id"] = u["ability_master_id"];
				m["skill_active_slot"] = Math.Min(rhea - 1, 3);
				m["material_exp"] = 100 * rhea;
				m["ignore"] = string.Empty;
				m["sell_price"] = 100 * rhea;
				L evolve = null;
				if (u.ContainsKey("evolve")) {
					evolve = new L();
					foreach (D e in Ls(u["evolve"])) {
						evolve.Add(H("evolve_master_id", e["evolve_master_id"], "final", e["final"], "items", e["items"]));
					}
				}
				m["evolve"] = evolve;
				unitMaster["id" + S(u["master_id"])] = m;
				bundleNames.Add("unit_" + S(u["master_id"]));
				bundleNames.Add("unit_" + S(u["master_id"]) + ".msk");
			}
			bundleNames.AddRange(Ls(master["bundles_extra"]).Select(S));

			foreach (D e in Ls(master["equips"])) {
				L p = Ls(e["params"]);
				D m = H("master_id", e["master_id"], "name", e["name"], "rhea", e["rhea"], "region", e["region"],
					"pos", e["pos"], "price", e["price"]);
				for (int i = 0; i < StatNames.Length; i++) {
					m[StatNames[i] + "_min"] = p[i * 2];
					m[StatNames[i] + "_max"] = p[i * 2 + 1];
				}
				equipMaster["id" + S(e["master_id"])] = m;
			}

			foreach (D s in Ls(master["skill_active"])) {
				skillActive["id" + S(s["id"])] = H("name", s["name"], "description", s["description"], "when", s["when"], "who", s["who"]);
			}
			D captain = new D();
			foreach (D s in Ls(master["skill_captain"])) {
				captain["id" + S(s["id"])] = H("name", s["name"], "description", s["description"]);
			}
			D ability = new D();
			foreach (D s in Ls(master["ability"])) {
				ability["id" + S(s["id"])] = H("name", s["name"], "desc", s["desc"]);
			}
			D products = new D();
			foreach (D p in Ls(master["products"])) {
				products[S(p["id"])] = H("desc", p["desc"]);
			}

			foreach (D area in Ls(master["areas"])) {
				foreach (D stage in Ls(area["quests"])) {
					stages[S(stage["master_id"])] = stage;
					areaOf[S(stage["master_id"])] = area;
					if (!(bool)area["event"]) {
						stageOrder.Add(S(stage["master_id"]));
					}
				}
			}

			clientMaster = (D)Copy(master["client"]);
			clientMaster["unit_master"] = unitMaster;
			clientMaster["unit_skill_active_master"] = skillActive;
			clientMaster["unit_skill_captain_master"] = captain;
			clientMaster["unit_ability_master"] = ability;
			clientMaster["item_equip_master"] = equipMaster;
			clientMaster["products"] = products;
			clientMaster["help"] = master["help"];
			clientMaster["info"] = master["info"];
			clientMaster["league_data"] = H("name", Dm(master["league"])["name"]);
		}

		static object FromJson(JsonElement e)
		{
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					D d = new D();
					foreach (JsonProperty p in e.EnumerateObject()) {
						d[p.Name] = FromJson(p.Value);
					}
					return d;
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(FromJson).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					int i;
					return e.TryGetInt32(out i) ? (object)i : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>The master tables plus the day change, as get_master and control_download send them.</summary>
		D MasterReply(int now)
		{
			D d = new D(clientMaster);
			d["tomorrow"] = Tomorrow(now);
			return d;
		}

		D UnitM(string mid)
		{
			object m;
			if (!unitMaster.TryGetValue("id" + mid, out m)) {
				throw new GameError(-1, "ユニットが見つかりません");
			}
			return (D)m;
		}

		D Stage(string id)
		{
			D s;
			if (!stages.TryGetValue(id, out s)) {
				throw new GameError(-1, "大会が見つかりません");
			}
			return s;
		}

		/// <summary>A unit's stat at a level, as Config.Liner computes it on the client.</summary>
		static int Liner(int level, int maxLevel, int min, int max)
		{
			if (maxLevel == 1) {
				return (max - min) * (level - 1) / maxLevel + min;
			}
			return (max - min) * (level - 1) / (maxLevel - 1) + min;
		}

		/// <summary>Cumulative unit exp to reach level+1, as Unit.GetNeedExp computes it on the client.</summary>
		static int UnitNeedExp(int expType, int level)
		{
			if (level == 0) {
				return 0;
			}
			float maxExp = (expType + 2) * 100000;
			float c = level + 1;
			return (int)((maxExp - maxExp / 1000 * (c - 1)) * (c * c * c / 80f / 80f / 80f) + maxExp / 1000 * (c - 1));
		}

		/// <summary>Cumulative user exp for the next level, as User.GetNeedExp computes it on the client.</summary>
		static int UserNeedExp(int level)
		{
			return (int)(Math.Sqrt(level) * Math.Sqrt(level) * Math.Sqrt(level) * level + 100);
		}
	}
}
