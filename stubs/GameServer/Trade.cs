// Stand-in for the game's server: gacha, unit and equipment changes, and the shops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	public sealed partial class Server
	{
		// ---- gacha ---------------------------------------------------------------------------

		D Gacha(Req r, string kind, int times)
		{
			Player p = r.P;
			CheckBag(p, times);
			bool free = kind == "free";
			Pay(p, free ? "friendpoint" : "premium", I(clientMaster[free ? "free_gacha_price" : "premium_gacha_price"]) * times);
			return Draw(p, r.Now, Ls(Dm(master["gacha"])[kind]), times, free);
		}

		D Gacha2Index(Req r)
		{
			L list = new L();
			D arrived = new D();
			foreach (D g in Ls(Dm(master["gacha"])["lists"])) {
				list.Add(H("master_id", g["master_id"], "name", g["name"], "tab", g["tab"], "title", g["title"], "place", g["place"],
					"ticket", g["ticket"], "premium", g["premium"], "friendpoint", g["friendpoint"]));
				arrived["id" + S(g["master_id"])] = Ls(g["arrived"]).Select(m => (object)H("unit_master_id", m)).ToList();
			}
			return H("list", list, "arrived", arrived);
		}

		/// <summary>gacha2/execute_{free|ticket|premium}[_loop]/&lt;gacha master_id&gt;: pays the list's price.</summary>
		D Gacha2(Req r, string kind, int times)
		{
			Player p = r.P;
			D g = Ls(Dm(master["gacha"])["lists"]).Cast<D>().FirstOrDefault(x => S(x["master_id"]) == r.Arg);
			if (g == null) {
				throw new GameError(-1, "ガチャが見つかりません");
			}
			CheckBag(p, times);
			if (kind == "ticket") {
				string ticket = S(g["ticket"]);
				if (p.Tickets.GetValueOrDefault(ticket) < times) {
					throw new GameError(-1, "チケットが足りません");
				}
				p.Tickets[ticket] -= times;
			} else if (kind == "free") {
				Pay(p, "friendpoint", I(g["friendpoint"]) * times);
			} else {
				Pay(p, "premium", I(g["premium"]) * times);
			}
			return Draw(p, r.Now, Ls(Dm(master["gacha"])[S(g["pool"])]), times, kind == "free");
		}

		void CheckBag(Player p, int adding)
		{
			if (p.Bag.Count + adding > p.BagLimit) {
				throw new GameError(-1, "ユニットBOXがいっぱいです");
			}
		}

		/// <summary>Seeded draws from a weighted pool; the animation is 0 for friend points, else 1 (2 for rarity 4+).</summary>
		D Draw(Player p, int now, L pool, int times, bool free)
		{
			Random rng = Rng(p.UserId, ++p.Draws, 3);
			int totalWeight = pool.Sum(e => I(Ls(e)[1]));
			L units = new L();
			int best = 0, lastBag = 0;
			string lastMid = null;
			for (int i = 0; i < times; i++) {
				int x = rng.Next(totalWeight);
				string mid = null;
				foreach (L e in pool) {
					x -= I(e[1]);
					if (x < 0) {
						mid = S(e[0]);
						break;
					}
				}
				bool isNew = !p.Album.Contains(mid);
				lastBag = AddUnit(p, mid, 1);
				lastMid = mid;
				int rhea = I(UnitM(mid)["rhea"]);
				best = Math.Max(best, rhea);
				units.Add(H("master_id", mid, "unit_master_id", mid, "unit_bag_id", lastBag, "level", 1, "rhea", rhea, "is_new", isNew));
			}
			p.Add("gacha");
			int anime = free ? 0 : best >= 4 ? 2 : 1;
			if (times == 1) {
				return All(p, now, "gacha_unit_master_id", lastMid, "gacha_unit_level", 1, "gacha_anime", anime, "gacha_unit_bag_id", lastBag);
			}
			return All(p, now, "gacha_units", units, "gacha_anime", anime);
		}

		// ---- units ---------------------------------------------------------------------------

		D BagUnit(Player p, string id)
		{
			object u;
			if (!p.Bag.TryGetValue("id" + id, out u)) {
				throw new GameError(-1, "ユニットが見つかりません");
			}
			return (D)u;
		}

		/// <summary>
		/// a = the new active deck; deckN = "no_bagid_position_sort:..." for each changed deck (1-based);
		/// cN = the new captain's no. Without cN the captain stays on the same no.
		/// </summary>
		D UnitDeck(Req r)
		{
			Player p = r.P;
			for (int n = 1; n <= p.Decks.Count; n++) {
				if (r.F("deck" + n).Length == 0) {
					continue;
				}
				string captainNo = p.Decks[n - 1].Where(e => (bool)e["captain"]).Select(e => S(e["no"])).FirstOrDefault();
				if (r.F("c" + n).Length > 0) {
					captainNo = r.F("c" + n);
				}
				List<D> deck = new List<D>();
				foreach (string item in r.F("deck" + n).Split(':')) {
					string[] f = item.Split('_');
					if (f.Length != 4) {
						throw new GameError(-1, "デッキが正しくありません");
					}
					BagUnit(p, f[1]);
					deck.Add(H("no", f[0], "unit_bag_id", int.Parse(f[1]), "position_id", int.Parse(f[2]), "sort_num", int.Parse(f[3]), "captain", f[0] == captainNo));
				}
				bool valid = deck.Count == 9 && deck.Select(e => I(e["position_id"])).OrderBy(x => x).SequenceEqual(Enumerable.Range(1, 9))
					&& deck.Select(e => I(e["sort_num"])).OrderBy(x => x).SequenceEqual(Enumerable.Range(1, 9))
					&& deck.Select(e => I(e["unit_bag_id"])).Distinct().Count() == 9 && deck.Count(e => (bool)e["captain"]) == 1;
				if (!valid) {
					throw new GameError(-1, "デッキが正しくありません");
				}
				p.Decks[n - 1] = deck;
			}
			if (r.F("a").Length > 0) {
				int a = r.FI("a");
				if (a < 1 || a > p.Decks.Count) {
					throw new GameError(-1, "デッキが正しくありません");
				}
				p.ActiveDeck = a;
			}
			return All(p, r.Now);
		}

		D UnitLock(Req r)
		{
			BagUnit(r.P, r.F("id"))["is_lock"] = r.F("is_lock") == "1";
			return new D();
		}

		/// <summary>Evolves a unit in place (same bag id): pays unit_evolve_prices (by rarity) and the master's items.</summary>
		D UnitEvolve(Req r)
		{
			Player p = r.P;
			D u = BagUnit(p, r.F("unit_bag_id"));
			D raw = Ls(master["units"]).Cast<D>().First(x => S(x["master_id"]) == S(u["master_id"]));
			D evolve = raw.ContainsKey("evolve") ? Ls(raw["evolve"]).Cast<D>().FirstOrDefault(e => S(e["evolve_master_id"]) == r.F("evolve_master_id")) : null;
			if (evolve == null) {
				throw new GameError(-1, "進化できません");
			}
			D items = Dm(evolve["items"]);
			if (items.Any(kv => p.Evolve.GetValueOrDefault(kv.Key) < I(kv.Value))) {
				throw new GameError(-1, "進化アイテムが足りません");
			}
			Pay(p, "coin", I(Dm(clientMaster["unit_evolve_prices"])[S(UnitM(S(u["master_id"]))["rhea"])]));
			foreach (KeyValuePair<string, object> kv in items) {
				p.Evolve[kv.Key] -= I(kv.Value);
			}
			string target = S(evolve["evolve_master_id"]);
			D m = UnitM(target);
			int level = (bool)evolve["final"] ? Math.Min(I(u["level"]), I(m["level_max"])) : 1;
			u["master_id"] = target;
			u["level"] = level;
			u["exp"] = UnitNeedExp(I(m["exp_type"]), level - 1);
			p.Album.Add(target);
			return All(p, r.Now);
		}

		/// <summary>Sells units for coins; locked units, deck members and support-skill links are refused.</summary>
		D UnitSell(Req r)
		{
			Player p = r.P;
			HashSet<int> deck = new HashSet<int>(p.Decks.SelectMany(d => d).Select(e => I(e["unit_bag_id"])));
			HashSet<int> linked = new HashSet<int>(p.Skills.Values.Cast<L>().SelectMany(l => l.Cast<D>())
				.SelectMany(s => new[] { I(s["unit_bag_id"]), I(s["use_unit_bag_id"]) }));
			List<string> ids = r.F("id_list").Split(':', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
			if (ids.Count == 0) {
				throw new GameError(-1, "ユニットを選んでください");
			}
			foreach (string id in ids) {
				D u = BagUnit(p, id);
				if ((bool)u["is_lock"] || deck.Contains(I(id)) || linked.Contains(I(id))) {
					throw new GameError(-1, "売却できないユニットが含まれています");
				}
			}
			foreach (string id in ids) {
				D u = BagUnit(p, id);
				p.Coin += I(UnitM(S(u["master_id"]))["sell_price"]);
				p.Bag.Remove("id" + id);
				foreach (D e in p.Equips.Values.Cast<D>().Where(e => I(e["unit_bag_id"]) == I(id))) {
					e["unit_bag_id"] = 0;
				}
			}
			return All(p, r.Now);
		}

		/// <summary>Sets a unit's support skills (skill1..3 = bag ids of the supporting units, "" unused).</summary>
		D UnitSkill(Req r)
		{
			Player p = r.P;
			int baseId = r.FI("unit_bag_id");
			D u = BagUnit(p, baseId.ToString());
			List<int> used = new[] { "skill1", "skill2", "skill3" }.Select(r.F).Where(s => s.Length > 0).Select(int.Parse).ToList();
			int slots = I(UnitM(S(u["master_id"]))["skill_active_slot"]);
			HashSet<int> elsewhere = new HashSet<int>(p.Skills.Where(kv => kv.Key != "id" + baseId).SelectMany(kv => Ls(kv.Value).Cast<D>())
				.SelectMany(s => new[] { I(s["unit_bag_id"]), I(s["use_unit_bag_id"]) }));
			if (used.Count > slots || used.Distinct().Count() != used.Count || used.Contains(baseId) || used.Any(elsewhere.Contains)) {
				throw new GameError(-1, "サポートに設定できません");
			}
			foreach (int id in used) {
				BagUnit(p, id.ToString());
			}
			if (used.Count == 0) {
				p.Skills.Remove("id" + baseId);
			} else {
				p.Skills["id" + baseId] = used.Select(id => (object)H("unit_bag_id", baseId, "use_unit_bag_id", id)).ToList();
			}
			return All(p, r.Now);
		}

		// ---- equipment -----------------------------------------------------------------------

		D BagEquip(Player p, string id)
		{
			object e;
			if (!p.Equips.TryGetValue("id" + id, out e)) {
				throw new GameError(-1, "装備が見つかりません");
			}
			return (D)e;
		}

		D EquipSell(Req r)
		{
			Player p = r.P;
			List<string> ids = r.F("id_list").Split(':', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
			if (ids.Count == 0) {
				throw new GameError(-1, "装備を選んでください");
			}
			ids.ForEach(id => BagEquip(p, id));
			foreach (string id in ids) {
				p.Coin += I(Dm(equipMaster["id" + S(BagEquip(p, id)["master_id"])])["price"]);
				p.Equips.Remove("id" + id);
			}
			return All(p, r.Now);
		}

		/// <summary>Upgrades equipment for coins (equip_prices by rarity); a seeded 70% succeed. coin is always sent.</summary>
		D EquipIntensify(Req r)
		{
			Player p = r.P;
			D e = BagEquip(p, r.F("id"));
			int level = I(e["level"]);
			if (level >= 10) {
				throw new GameError(-1, "これ以上強化できません");
			}
			Pay(p, "coin", I(Ls(clientMaster["equip_prices"])[I(Dm(equipMaster["id" + S(e["master_id"])])["rhea"]) - 1]));
			bool success = Rng(p.UserId, ++p.Draws, 13).NextDouble() < 0.7;
			if (success) {
				e["level"] = level + 1;
			}
			D d = H("success", success, "equip_data", Copy(e), "coin", p.Coin);
			string unit = r.F("unit_bag_id");
			D data = EquipData(p);
			if (success && unit.Length > 0 && S(e["unit_bag_id"]) == unit && data.ContainsKey("id" + unit)) {
				d["equip_param"] = Dm(data["id" + unit])["param"];
			}
			return d;
		}

		// ---- shops ---------------------------------------------------------------------------

		D ShopBagLimit(Req r)
		{
			Player p = r.P;
			int max = I(clientMaster["unit_bag_limit_max"]);
			if (p.BagLimit >= max) {
				throw new GameError(-1, "これ以上拡張できません");
			}
			Pay(p, "premium", 10);
			p.BagLimit = Math.Min(max, p.BagLimit + 5);
			return All(p, r.Now);
		}

		/// <summary>Strength refilled for 10 premium, as the shop's heal page offers.</summary>
		D ShopHeal(Req r)
		{
			Player p = r.P;
			Pay(p, "premium", 10);
			p.Strength = p.StrengthMax;
			p.StrengthAt = r.Now;
			return All(p, r.Now);
		}

		/// <summary>One more deck, a copy of the active one.</summary>
		D ShopDeckLimit(Req r)
		{
			Player p = r.P;
			if (p.DeckLimit >= I(clientMaster["unit_deck_limit_max"])) {
				throw new GameError(-1, "これ以上拡張できません");
			}
			Pay(p, "premium", I(clientMaster["shop_deck_price"]));
			p.DeckLimit++;
			p.Decks.Add(p.Decks[p.ActiveDeck - 1].Select(e => new D(e)).ToList());
			return All(p, r.Now);
		}

		/// <summary>Today's coin-shop lineup: a seeded pick that changes with each refresh.</summary>
		List<D> CoinLineup(Player p, int now)
		{
			Random rng = Rng(p.UserId, Day(now), p.ShopRefresh, 11);
			return Ls(master["shop_coin"]).Cast<D>().OrderBy(x => rng.Next()).Take(I(master["shop_coin_lineup"])).ToList();
		}

		string CoinKey(Player p, int now, D item)
		{
			return S(item["master_id"]) + "@" + Day(now) + "#" + p.ShopRefresh;
		}

		D ShopCoinList(Player p, int now)
		{
			L list = new L();
			foreach (D c in CoinLineup(p, now)) {
				int left = I(c["stock"]) - p.ShopBought.GetValueOrDefault(CoinKey(p, now, c));
				list.Add(H("name", c["name"], "item_id", c["item_id"], "master_id", c["master_id"], "price_str", c["price"] + "コイン",
					"rest", "残り" + left + "個", "item_type", c["item_type"], "item_cnt", c["item_cnt"], "price", c["price"], "soldout", left <= 0));
			}
			return H("list", list, "shop_coin_refresh_confirm", clientMaster["shop_coin_refresh_confirm"],
				"is_refresh_limit", p.ShopRefresh >= I(master["shop_coin_refresh_limit"]));
		}

		D ShopCoinRefresh(Req r)
		{
			Player p = r.P;
			if (p.ShopRefresh >= I(master["shop_coin_refresh_limit"])) {
				throw new GameError(-1, "本日はこれ以上更新できません");
			}
			Pay(p, "premium", I(clientMaster["shop_coin_refresh_price"]));
			p.ShopRefresh++;
			D d = All(p, r.Now);
			foreach (KeyValuePair<string, object> kv in ShopCoinList(p, r.Now)) {
				d[kv.Key] = kv.Value;
			}
			return d;
		}

		D ShopCoinExecute(Req r)
		{
			Player p = r.P;
			D c = CoinLineup(p, r.Now).FirstOrDefault(x => S(x["master_id"]) == r.F("master_id"));
			if (c == null || p.ShopBought.GetValueOrDefault(CoinKey(p, r.Now, c)) >= I(c["stock"])) {
				throw new GameError(-1, "この商品は購入できません");
			}
			if (I(c["item_type"]) == 1) {
				CheckBag(p, I(c["item_cnt"]));
			}
			Pay(p, "coin", I(c["price"]));
			p.ShopBought[CoinKey(p, r.Now, c)] = p.ShopBought.GetValueOrDefault(CoinKey(p, r.Now, c)) + 1;
			Grant(p, I(c["item_type"]), S(c["item_id"]), I(c["item_cnt"]));
			return All(p, r.Now, "list", ShopCoinList(p, r.Now)["list"]);
		}

		L ExchangeList()
		{
			return Ls(master["shop_exchange"]).Cast<D>().Select(x => (object)H("name", x["name"], "master_id", x["master_id"],
				"price_str", x["price"] + "プレミアム", "icon", x["icon"], "rest", string.Empty, "amount", x["amount"], "price", x["price"])).ToList();
		}

		D ShopExchangeExecute(Req r)
		{
			Player p = r.P;
			D x = Ls(master["shop_exchange"]).Cast<D>().FirstOrDefault(e => S(e["master_id"]) == r.F("master_id"));
			if (x == null) {
				throw new GameError(-1, "この商品は交換できません");
			}
			Pay(p, "premium", I(x["price"]));
			Grant(p, I(x["item_type"]), S(x["item_id"]), I(x["amount"]));
			return All(p, r.Now, "list", ExchangeList());
		}

		/// <summary>Trades need_cnt event items for their unit (master_id = the unit).</summary>
		D ShopEventExecute(Req r)
		{
			Player p = r.P;
			string mid = r.F("master_id");
			D e = Ls(Dm(master["items"])["event"]).Cast<D>().FirstOrDefault(x => S(x["master_id"]) == mid);
			if (e == null || p.Events.GetValueOrDefault(mid) < I(e["need_cnt"])) {
				throw new GameError(-1, "交換に必要なアイテムが足りません");
			}
			CheckBag(p, 1);
			p.Events[mid] -= I(e["need_cnt"]);
			AddUnit(p, mid, 1);
			return All(p, r.Now);
		}

		/// <summary>The store key (a placeholder here) and a description for every store product.</summary>
		D ShopPaymentIndex(Req r)
		{
			Player p = r.P;
			return H("rsa", "STAND-IN-PUBLIC-KEY", "products", clientMaster["products"]);
		}

		D ShopPaymentItems(Req r)
		{
			D products = new D();
			foreach (D x in Ls(master["products"])) {
				products[S(x["id"])] = H("title", x["title"], "price", x["price"], "currencySymbol", "¥", "currencyCode", "JPY");
			}
			return H("products", products);
		}
	}
}
