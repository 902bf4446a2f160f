// Stand-in for the game's server: the in-memory state of each player and the full user-data payload built from it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	/// <summary>One registered owner and everything the server keeps for the player.</summary>
	sealed class Player
	{
		public int UserId;
		public string OwnerId, Password, FormKey, Uid, Name, TeamName;
		public bool Completed, FirstDownload;
		public int Level = 1, Exp, Strength, StrengthMax, StrengthAt, LastLogin;
		public int Coin, Premium, FriendPoint;
		/// <summary>"id"+bag id → {id, master_id, level, exp, skill_active_level, is_lock}.</summary>
		public D Bag = new D();
		public int NextBag = 1;
		/// <summary>Decks of {no, unit_bag_id, position_id, sort_num, captain}; ActiveDeck is 1-based.</summary>
		public List<List<D>> Decks = new List<List<D>>();
		public int ActiveDeck = 1;
		/// <summary>"id"+bag id → list of {unit_bag_id, use_unit_bag_id} (support skills).</summary>
		public D Skills = new D();
		public Dictionary<string, int> Evolve = new Dictionary<string, int>(), Events = new Dictionary<string, int>(), Tickets = new Dictionary<string, int>();
		/// <summary>"id"+equip id → {id, master_id, level, sub, is_sub, unit_bag_id (0 = not worn)}.</summary>
		public D Equips = new D();
		public int NextEquip = 1;
		public HashSet<string> Album = new HashSet<string>();
		public L Presents = new L();
		public int NextPresent = 1;
		/// <summary>User ids: friends, requests I sent, requests sent to me.</summary>
		public HashSet<string> Friends = new HashSet<string>(), Applied = new HashSet<string>(), From = new HashSet<string>();
		/// <summary>Mission counters ("win", "gacha", "login@day"...) and the mission keys already received.</summary>
		public Dictionary<string, int> Counters = new Dictionary<string, int>();
		public HashSet<string> Received = new HashSet<string>();
		public HashSet<string> Cleared = new HashSet<string>();
		/// <summary>The quest whose games were sent by quest/execute and not yet finished or cancelled.</summary>
		public D Pending;
		public L QuestHistory = new L(), FriendHistory = new L(), EventHistory = new L();
		public int BagLimit, DeckLimit, FriendLimit, InviteSendCnt;
		public bool Invited;
		public int RouletteAt, Games, Draws, StampDays, StampDay;
		public int EventStr, EventStrAt, EventPoint;
		public bool LeagueEntered;
		public int LeagueDeck;
		public L LeagueGames;
		public int ShopRefresh, ShopDay;
		public Dictionary<string, int> ShopBought = new Dictionary<string, int>();
		public HashSet<string> Campaigns = new HashSet<string>();
		public int Age, Monthly;
		public string TransferCode, TransferPassword;

		public string Id { get { return UserId.ToString(); } }

		public int Count(string counter)
		{
			int v;
			return Counters.TryGetValue(counter, out v) ? v : 0;
		}

		public void Add(string counter, int n = 1)
		{
			Counters[counter] = Count(counter) + n;
		}
	}

	/// <summary>Another user as seen by a player: a registered player or one of the master's NPCs.</summary>
	sealed class Other
	{
		public string UserId, Uid, Name, TeamName;
		public int Level;
		public Player P;
		/// <summary>The team in batting order: master id, fielding position, level, bag id (0 for NPCs).</summary>
		public List<(string mid, int p, int level, int bag)> Units = new List<(string, int, int, int)>();
		public string CaptainMid;
		public int CaptainLevel;
	}

	public sealed partial class Server
	{
		readonly Dictionary<string, Player> owners = new Dictionary<string, Player>();
		readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
		readonly List<Player> players = new List<Player>();
		int nextUser = 100001;

		Player NewPlayer(string ownerId, string formKey, int now)
		{
			D start = Dm(master["start"]);
			Player p = new Player { UserId = nextUser++, OwnerId = ownerId, FormKey = formKey };
			p.Uid = (p.UserId * 7919L % 900000000 + 100000000).ToString();
			p.Name = S(start["name"]);
			p.TeamName = p.Name + "チーム";
			p.StrengthMax = I(start["strength_max"]);
			p.Strength = p.StrengthMax;
			p.StrengthAt = now;
			p.Coin = I(start["coin"]);
			p.Premium = I(start["premium"]);
			p.FriendPoint = I(start["friendpoint"]);
			p.BagLimit = I(start["bag_limit"]);
			p.DeckLimit = I(start["deck_limit"]);
			p.FriendLimit = I(start["friend_limit"]);
			// A second back: the client counts the wheel playable only once its time is strictly past (HomeScene.cs:207).
			p.RouletteAt = now - 1;
			p.EventStr = I(Dm(master["battle_event"])["strength_max"]);
			p.EventStrAt = now;
			p.LastLogin = now;
			// The first nine units fill fielding positions 1-9; the batting order follows "order".
			Dictionary<int, int> byPosition = new Dictionary<int, int>();
			foreach (object mid in Ls(start["units"])) {
				int bag = AddUnit(p, S(mid), 1);
				int pos = I(UnitM(S(mid))["position"]);
				if (pos <= 9 && !byPosition.ContainsKey(pos)) {
					byPosition[pos] = bag;
				}
			}
			List<int> order = Ls(start["order"]).Select(I).ToList();
			for (int n = 0; n < p.DeckLimit; n++) {
				List<D> deck = new List<D>();
				for (int pos = 1; pos <= 9; pos++) {
					int sort = order.IndexOf(pos) + 1;
					deck.Add(H("no", pos.ToString(), "unit_bag_id", byPosition[pos], "position_id", pos, "sort_num", sort, "captain", sort == 1));
				}
				p.Decks.Add(deck);
			}
			foreach (KeyValuePair<string, object> kv in Dm(start["evolve_items"])) {
				p.Evolve[kv.Key] = I(kv.Value);
			}
			foreach (KeyValuePair<string, object> kv in Dm(start["tickets"])) {
				p.Tickets[kv.Key] = I(kv.Value);
			}
			foreach (D e in Ls(Dm(master["items"])["event"])) {
				p.Events[S(e["master_id"])] = 0;
			}
			foreach (L e in Ls(start["equips"])) {
				AddEquip(p, S(e[0]));
			}
			foreach (D pr in Ls(start["presents"])) {
				AddPresent(p, S(pr["title"]), S(pr["description"]), I(pr["item_type"]), S(pr["item_id"]), I(pr["item_count"]), now);
			}
			foreach (D npc in Ls(master["npcs"])) {
				if ((bool)npc["friend"]) {
					p.Friends.Add(S(npc["user_id"]));
				}
				if (npc.ContainsKey("applies")) {
					p.From.Add(S(npc["user_id"]));
				}
			}
			players.Add(p);
			return p;
		}

		/// <summary>Strength and event strength recover with time; the coin shop's refresh count resets daily.</summary>
		void Sync(Player p, int now)
		{
			if (p.Strength >= p.StrengthMax) {
				p.StrengthAt = now;
			} else {
				int gained = (now - p.StrengthAt) / 180;
				p.Strength = Math.Min(p.StrengthMax, p.Strength + gained);
				p.StrengthAt = p.Strength >= p.StrengthMax ? now : p.StrengthAt + gained * 180;
			}
			D be = Dm(master["battle_event"]);
			int max = I(be["strength_max"]), heal = I(be["heal_time"]);
			if (p.EventStr >= max) {
				p.EventStrAt = now;
			} else {
				int gained = (now - p.EventStrAt) / heal;
				p.EventStr = Math.Min(max, p.EventStr + gained);
				p.EventStrAt = p.EventStr >= max ? now : p.EventStrAt + gained * heal;
			}
			if (p.ShopDay != Day(now)) {
				p.ShopDay = Day(now);
				p.ShopRefresh = 0;
			}
		}

		/// <summary>The full user-data payload of DataManager.SetAllData.</summary>
		D All(Player p, int now)
		{
			D items = Dm(master["items"]);
			D evolve = new D();
			foreach (KeyValuePair<string, object> kv in Dm(items["evolve"])) {
				evolve["id" + kv.Key] = H("cnt", p.Evolve.GetValueOrDefault(kv.Key), "name", kv.Value);
			}
			D events = new D();
			foreach (D e in Ls(items["event"])) {
				string mid = S(e["master_id"]);
				events["id" + mid] = H("cnt", p.Events.GetValueOrDefault(mid), "master_id", mid, "need_cnt", e["need_cnt"]);
			}
			D tickets = new D();
			foreach (KeyValuePair<string, object> kv in Dm(items["ticket"])) {
				tickets[kv.Key] = H("cnt", p.Tickets.GetValueOrDefault(kv.Key), "name", kv.Value);
			}
			D album = new D();
			foreach (string mid in p.Album) {
				album["id" + mid] = 1;
			}
			L active, received;
			Missions(p, now, out active, out received);
			return H(
				"quest", QuestList(p, false),
				"quest_event", QuestList(p, true),
				"user", UserMap(p, now),
				"currency", H("coin", p.Coin, "premium", p.Premium, "friendpoint", p.FriendPoint),
				"unit_bag", BagMap(p),
				"unit_active_deck_id", p.ActiveDeck,
				"unit_skills", Copy(p.Skills),
				"item_evolve", evolve,
				"item_event", events,
				"item_ticket", tickets,
				"unit_album_scores", album,
				"assists", Assists(p),
				"present", p.Presents,
				"friend", FriendList(p, "commit"),
				"friend_summary", FriendSummary(p),
				"schedules", master["schedules"],
				"mission_list", active,
				"mission_received_list", received,
				"gacha_arrived", Ls(Dm(master["gacha"])["arrived"]).Select(m => (object)H("unit_master_id", m)).ToList(),
				"home_notice", master["home_notice"],
				"nav_b", master["nav_b"],
				"nav_f", master["nav_f"],
				"pcamp_img", string.Empty,
				"pcamp_rest", 0,
				"pcamp_id", string.Empty,
				"payment_monthly", p.Monthly,
				"age", p.Age,
				"item_equip_bag", p.Equips,
				"item_equip_data", EquipData(p),
				"league_entry_status", p.LeagueEntered ? 1 : 0,
				"league_entry_next", 0,
				"league_active_deck", p.LeagueDeck,
				"unit_deck", p.Decks,
				"roulette_playable_time", p.RouletteAt,
				"unit_bag_limit", p.BagLimit,
				"unit_deck_limit", p.DeckLimit,
				"friend_limit", p.FriendLimit,
				"invite_send_cnt", p.InviteSendCnt,
				"now", now);
		}

		/// <summary>The full payload with extra keys on top (an endpoint's own result keys).</summary>
		D All(Player p, int now, params object[] kv)
		{
			D d = All(p, now);
			foreach (KeyValuePair<string, object> e in H(kv)) {
				d[e.Key] = e.Value;
			}
			return d;
		}

		D UserMap(Player p, int now)
		{
			int diff = p.Strength >= p.StrengthMax ? 0 : (p.StrengthMax - p.Strength) * 180 - (now - p.StrengthAt);
			return H("name", p.Name, "team_name", p.TeamName, "level", p.Level, "exp", p.Exp, "need_exp", UserNeedExp(p.Level),
				"strength", p.Strength, "strength_max", p.StrengthMax, "strength_max_diff", diff,
				"uid", p.Uid, "user_id", p.Id);
		}

		D BagMap(Player p)
		{
			HashSet<int> used = new HashSet<int>(p.Decks.SelectMany(d => d).Select(e => I(e["unit_bag_id"])));
			D bag = new D();
			foreach (KeyValuePair<string, object> kv in p.Bag) {
				D u = (D)Copy(kv.Value);
				u["use"] = used.Contains(I(u["id"]));
				bag[kv.Key] = u;
			}
			return bag;
		}

		/// <summary>Areas with their stages; a normal stage opens once the one before it is cleared.</summary>
		L QuestList(Player p, bool events)
		{
			L list = new L();
			foreach (D area in Ls(master["areas"])) {
				if ((bool)area["event"] != events) {
					continue;
				}
				L quests = new L();
				bool clear = true, canPlay = false;
				foreach (D s in Ls(area["quests"])) {
					string id = S(s["master_id"]);
					bool c = p.Cleared.Contains(id), can = events || CanPlay(p, id);
					quests.Add(H("master_id", id, "name", s["name"], "cost", s["cost"], "clear", c, "can_play", can,
						"drops", s["drops"], "area_master_id", area["master_id"], "place", area["place"]));
					clear &= c;
					canPlay |= can;
				}
				list.Add(H("master_id", area["master_id"], "name", area["name"], "quests", quests, "clear", clear,
					"can_play", canPlay, "unit_drop", area["unit_drop"], "group", area["group"], "thumb", area["thumb"],
					"bg", area["bg"], "place", area["place"]));
			}
			return list;
		}

		bool CanPlay(Player p, string stageId)
		{
			int i = stageOrder.IndexOf(stageId);
			return i <= 0 || p.Cleared.Contains(stageOrder[i - 1]);
		}

		/// <summary>"id"+unit bag id → {param, item_equip_bag_id}: the per-mille bonuses of the equipment the unit wears, and the item.</summary>
		D EquipData(Player p)
		{
			D data = new D();
			foreach (D e in p.Equips.Values.Cast<D>()) {
				int unit = I(e["unit_bag_id"]);
				if (unit == 0) {
					continue;
				}
				D param;
				if (data.ContainsKey("id" + unit)) {
					param = Dm(Dm(data["id" + unit])["param"]);
				} else {
					param = StatNames.ToDictionary(n => n, n => (object)0);
					data["id" + unit] = H("param", param, "item_equip_bag_id", e["id"]);
				}
				int level = I(e["level"]);
				foreach (D m in new[] { Dm(equipMaster["id" + S(e["master_id"])]), Dm(equipMaster["id0000" + S(e["sub"])]) }) {
					foreach (string n in StatNames) {
						param[n] = I(param[n]) + Liner(level, 10, I(m[n + "_min"]), I(m[n + "_max"]));
					}
				}
			}
			return data;
		}

		// ---- items ---------------------------------------------------------------------------

		int AddUnit(Player p, string mid, int level)
		{
			UnitM(mid);
			int id = p.NextBag++;
			int exp = UnitNeedExp(I(UnitM(mid)["exp_type"]), level - 1);
			p.Bag["id" + id] = H("id", id, "master_id", mid, "level", level, "exp", exp, "skill_active_level", 1, "is_lock", false);
			p.Album.Add(mid);
			return id;
		}

		int AddEquip(Player p, string mid)
		{
			D m = Dm(equipMaster["id" + mid]);
			int id = p.NextEquip++;
			p.Equips["id" + id] = H("id", id, "master_id", mid, "level", 1, "sub", "0" + I(m["region"]), "is_sub", I(m["rhea"]) >= 2, "unit_bag_id", 0);
			return id;
		}

		/// <summary>Gives an item (Config item types); returns the new bag id for a unit or equipment.</summary>
		int Grant(Player p, int type, string id, int count)
		{
			int made = 0;
			switch (type) {
				case 1:
					for (int i = 0; i < count; i++) {
						made = AddUnit(p, id, 1);
					}
					break;
				case 2: p.Evolve[id] = p.Evolve.GetValueOrDefault(id) + count; break;
				case 3: p.Events[id] = p.Events.GetValueOrDefault(id) + count; break;
				case 4:
					for (int i = 0; i < count; i++) {
						made = AddEquip(p, id);
					}
					break;
				case 10: p.Coin += count; break;
				case 11: p.FriendPoint += count; break;
				case 12: p.Premium += count; break;
				case 21: p.Tickets[id] = p.Tickets.GetValueOrDefault(id) + count; break;
			}
			return made;
		}

		void AddPresent(Player p, string title, string description, int type, string id, int count, int now)
		{
			string created = DateTimeOffset.FromUnixTimeSeconds(now).ToOffset(TimeSpan.FromHours(9)).ToString("yyyy/MM/dd HH:mm");
			p.Presents.Add(H("id", p.NextPresent++, "title", title, "description", description, "created", created,
				"item_id", id, "item_type", type, "item_count", count, "receive_flag", false));
		}

		void Pay(Player p, string currency, int price)
		{
			int have = currency == "coin" ? p.Coin : currency == "premium" ? p.Premium : p.FriendPoint;
			if (have < price) {
				throw new GameError(-1, currency == "coin" ? "コインが足りません" : currency == "premium" ? "プレミアムが足りません" : "フレンドポイントが足りません");
			}
			if (currency == "coin") {
				p.Coin -= price;
			} else if (currency == "premium") {
				p.Premium -= price;
			} else {
				p.FriendPoint -= price;
			}
		}

		/// <summary>Adds exp to the user; each level up refills strength and raises its maximum.</summary>
		void GainUserExp(Player p, int exp, int now)
		{
			p.Exp += exp;
			while (p.Exp >= UserNeedExp(p.Level)) {
				p.Level++;
				p.StrengthMax++;
				p.Strength = Math.Max(p.Strength, p.StrengthMax);
				p.StrengthAt = now;
			}
		}

		void GainUnitExp(Player p, int bag, int exp)
		{
			D u = Dm(p.Bag["id" + bag]);
			D m = UnitM(S(u["master_id"]));
			int level = I(u["level"]), max = I(m["level_max"]), type = I(m["exp_type"]);
			int total = I(u["exp"]) + exp;
			while (level < max && total >= UnitNeedExp(type, level)) {
				level++;
			}
			u["level"] = level;
			u["exp"] = level >= max ? Math.Min(total, UnitNeedExp(type, max - 1)) : total;
		}

		// ---- missions ------------------------------------------------------------------------

		void Missions(Player p, int now, out L active, out L received)
		{
			active = new L();
			received = new L();
			foreach (D m in Ls(master["missions"])) {
				bool daily = (bool)m["daily"];
				string key = S(m["master_id"]) + (daily ? "@" + Day(now) : string.Empty);
				string counter = S(m["counter"]) + (daily ? "@" + Day(now) : string.Empty);
				int clearScore = I(m["clear_score"]);
				int score = Math.Min(counter == "friend" ? p.Friends.Count : p.Count(counter), clearScore);
				bool clear = score >= clearScore, got = p.Received.Contains(key);
				D e = H("master_id", m["master_id"], "name", m["name"], "message", m["message"], "link", m["link"],
					"link_text", m["link_text"], "clear_score", clearScore, "score", score, "item_type", m["item_type"],
					"item_id", m["item_id"], "item_count", m["item_count"], "is_clear", clear, "is_received", got,
					"daily", daily, "is_max", clear, "type", m["type"]);
				// Every unreceived mission carries its form_key: the review flow marks a mission clear on
				// the client (Social.cs:49), and the mission list then reads its form_key (MissionListProvider.cs:112).
				if (!got) {
					e["form_key"] = Sha1(p.Id + ":" + key).Substring(0, 16);
				}
				(got ? received : active).Add(e);
			}
		}

		D MissionReceive(Req r)
		{
			Player p = r.P;
			L active, received;
			Missions(p, r.Now, out active, out received);
			D m = active.Cast<D>().FirstOrDefault(e => S(e["master_id"]) == r.F("master_id"));
			if (m == null || !(bool)m["is_clear"] || S(m["form_key"]) != r.F("form_key")) {
				throw new GameError(-1, "このミッションの報酬は受け取れません");
			}
			p.Received.Add(S(m["master_id"]) + ((bool)m["daily"] ? "@" + Day(r.Now) : string.Empty));
			Grant(p, I(m["item_type"]), S(m["item_id"]), I(m["item_count"]));
			return All(p, r.Now);
		}

		// ---- other users ---------------------------------------------------------------------

		/// <summary>A user by user_id ("" = the caller): a registered player or an NPC.</summary>
		Other Who(string userId, Player self)
		{
			if (string.IsNullOrEmpty(userId) || userId == self.Id) {
				return Other(self);
			}
			Player p = players.FirstOrDefault(x => x.Id == userId);
			if (p != null) {
				return Other(p);
			}
			Other cpu = LeagueTeams().FirstOrDefault(t => t.UserId == userId);
			if (cpu != null) {
				return cpu;
			}
			D npc = Ls(master["npcs"]).Cast<D>().FirstOrDefault(n => S(n["user_id"]) == userId);
			if (npc == null) {
				throw new GameError(-1, "ユーザーが見つかりません");
			}
			return Npc(S(npc["user_id"]), S(npc["uid"]), S(npc["name"]), I(npc["level"]), I(npc["team"]), I(npc["unit_level"]));
		}

		Other Other(Player p)
		{
			Other o = new Other { UserId = p.Id, Uid = p.Uid, Name = p.Name, TeamName = p.TeamName, Level = p.Level, P = p };
			List<D> deck = p.Decks[p.ActiveDeck - 1];
			foreach (D e in deck.OrderBy(e => I(e["sort_num"]))) {
				D u = Dm(p.Bag["id" + I(e["unit_bag_id"])]);
				o.Units.Add((S(u["master_id"]), I(e["position_id"]), I(u["level"]), I(u["id"])));
				if ((bool)e["captain"]) {
					o.CaptainMid = S(u["master_id"]);
					o.CaptainLevel = I(u["level"]);
				}
			}
			return o;
		}

		Other Npc(string userId, string uid, string name, int level, int team, int unitLevel)
		{
			D t = Dm(Ls(master["teams"])[team % Ls(master["teams"]).Count]);
			Other o = new Other { UserId = userId, Uid = uid, Name = name.Length > 0 ? name : S(t["name"]), TeamName = S(t["name"]), Level = level };
			foreach (L u in Ls(t["units"])) {
				string mid = S(u[0]);
				o.Units.Add((mid, I(u[1]), Math.Min(unitLevel, I(UnitM(mid)["level_max"])), 0));
			}
			o.CaptainMid = o.Units[0].mid;
			o.CaptainLevel = o.Units[0].level;
			return o;
		}

		static D Captain(Other o)
		{
			return H("master_id", o.CaptainMid, "level", o.CaptainLevel, "exp", 0, "skill_active_level", 1, "id", 0);
		}

		D FriendEntry(Other o)
		{
			string last = o.P == null ? "1時間前" : DateTimeOffset.FromUnixTimeSeconds(o.P.LastLogin).ToOffset(TimeSpan.FromHours(9)).ToString("MM/dd HH:mm");
			return H("user_id", o.UserId, "name", o.Name, "level", o.Level, "captain", Captain(o), "last_login", last);
		}

		/// <summary>friend lists: "commit" (friends), "apply" (sent), "from" (received), "recommend".</summary>
		L FriendList(Player p, string kind)
		{
			IEnumerable<string> ids;
			if (kind == "commit") {
				ids = p.Friends;
			} else if (kind == "apply") {
				ids = p.Applied;
			} else if (kind == "from") {
				ids = p.From;
			} else {
				ids = Ls(master["npcs"]).Cast<D>().Select(n => S(n["user_id"])).Concat(players.Where(x => x.Completed).Select(x => x.Id))
					.Where(id => id != p.Id && !p.Friends.Contains(id) && !p.Applied.Contains(id) && !p.From.Contains(id)).Take(10);
			}
			return ids.Select(id => (object)FriendEntry(Who(id, p))).ToList();
		}

		D FriendSummary(Player p)
		{
			return H("commit_count", p.Friends.Count.ToString(), "from_count", p.From.Count, "apply_count", p.Applied.Count);
		}

		/// <summary>Helpers for a quest: friends first, then NPCs who are not friends.</summary>
		L Assists(Player p)
		{
			L list = new L();
			IEnumerable<string> others = Ls(master["npcs"]).Cast<D>().Select(n => S(n["user_id"])).Where(id => !p.Friends.Contains(id));
			foreach (string id in p.Friends.Concat(others)) {
				Other o = Who(id, p);
				bool friend = p.Friends.Contains(id);
				list.Add(H("name", o.Name, "level", o.Level, "user_id", o.UserId, "is_committed", friend, "pt", friend ? 10 : 5, "captain", Captain(o)));
			}
			return list;
		}
	}
}
