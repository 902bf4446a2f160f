// Stand-in for the game's server: friends and the league.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	public sealed partial class Server
	{
		// ---- friends -------------------------------------------------------------------------
		// Between players a request waits for the other side; an NPC accepts at once.

		D FriendReply(Player p, string list)
		{
			return H("friend_summary", FriendSummary(p), "friend_list", FriendList(p, list));
		}

		/// <summary>
		/// Ends a link between two players (a friendship, a sent request or a received one): the id
		/// leaves this player's set and this player leaves the matching set of the other.
		/// </summary>
		D FriendUnlink(Req r, Func<Player, HashSet<string>> mine, Func<Player, HashSet<string>> theirs, string list, string missing)
		{
			Player p = r.P;
			string id = r.F("friend_user_id");
			if (!mine(p).Remove(id)) {
				throw new GameError(-1, missing);
			}
			Player other = Who(id, p).P;
			if (other != null) {
				theirs(other).Remove(p.Id);
			}
			return FriendReply(p, list);
		}

		D FriendCommit(Req r)
		{
			Player p = r.P;
			string id = r.F("friend_user_id");
			if (!p.From.Contains(id)) {
				throw new GameError(-1, "申請が見つかりません");
			}
			Player other = Who(id, p).P;
			CheckFriendLimit(p, other);
			p.From.Remove(id);
			MakeFriends(p, id, other);
			return FriendReply(p, "from");
		}

		D FriendApply(Req r)
		{
			Player p = r.P;
			string id = r.F("friend_user_id");
			Other o = Who(id, p);
			if (o.P == p || p.Friends.Contains(id) || p.Applied.Contains(id)) {
				throw new GameError(-1, "申請できません");
			}
			CheckFriendLimit(p, o.P);
			if (p.From.Remove(id)) {
				MakeFriends(p, id, o.P);
			} else if (o.P == null) {
				MakeFriends(p, id, null);
			} else {
				p.Applied.Add(id);
				o.P.From.Add(p.Id);
			}
			return FriendReply(p, "apply");
		}

		void CheckFriendLimit(Player p, Player other)
		{
			if (p.Friends.Count >= p.FriendLimit || (other != null && other.Friends.Count >= other.FriendLimit)) {
				throw new GameError(-1, "フレンドの上限に達しています");
			}
		}

		void MakeFriends(Player p, string id, Player other)
		{
			p.Friends.Add(id);
			if (other != null) {
				other.Applied.Remove(p.Id);
				other.From.Remove(p.Id);
				other.Friends.Add(p.Id);
			}
		}

		/// <summary>Finds a player (or NPC) by the uid shown as "xxx xxx xxx".</summary>
		D FriendSearch(Req r)
		{
			Player p = r.P;
			string uid = r.F("uid").Replace(" ", string.Empty);
			Player found = players.FirstOrDefault(x => x.Completed && x.Uid == uid && x != p);
			if (found != null) {
				return H("user", FriendEntry(Other(found)));
			}
			D npc = Ls(master["npcs"]).Cast<D>().FirstOrDefault(n => S(n["uid"]) == uid);
			if (npc == null) {
				throw new GameError(-1, "ユーザーが見つかりません");
			}
			return H("user", FriendEntry(Who(S(npc["user_id"]), p)));
		}

		// ---- league --------------------------------------------------------------------------
		// One league of the week: the user and the master's CPU teams ("e_" ids have no user page).
		// The first "played" games are made up once from the league deck and kept. CPU teams keep no
		// schedule or weekly records of their own; their standing is the one in the viewer's table.

		D League { get { return Dm(master["league"]); } }

		List<Other> LeagueTeams()
		{
			return Ls(League["teams"]).Select((t, k) => Npc("e_" + (k + 1), string.Empty, string.Empty, 10, I(t), 3 + k)).ToList();
		}

		L LeagueGames(Other o)
		{
			if (o.P == null) {
				return new L();
			}
			if (o.P.LeagueGames != null) {
				return o.P.LeagueGames;
			}
			Random rng = Rng(Seed(o.UserId), 99);
			Func<List<GUnit>> side = () => DeckTeam(o.P, (o.P.LeagueDeck > 0 ? o.P.LeagueDeck : o.P.ActiveDeck) - 1);
			L games = new L();
			int k = 0, played = I(League["played"]);
			foreach (Other cpu in LeagueTeams()) {
				k++;
				bool play = k <= played;
				D game = play ? PlayGame(rng, side(), Team(cpu, true)) : new D();
				games.Add(H("name1", o.TeamName, "name2", cpu.TeamName, "queue_id", o.UserId + "_" + k, "user_id", cpu.UserId,
					"stadium", "第" + k + "球場", "date", "第" + k + "節", "is_play", play, "is_finish", play, "turn", true,
					"s1", play ? Score(game, "sb1") : 0, "s2", play ? Score(game, "sb2") : 0, "hour", 17 + k,
					"game", game, "captain", H("mid", cpu.CaptainMid, "lv", cpu.CaptainLevel)));
			}
			o.P.LeagueGames = games;
			return games;
		}

		/// <summary>Win/lose/draw and points (3 a win, 1 a draw) of a user's played league games.</summary>
		(int win, int lose, int draw, int point) LeagueResult(Other o)
		{
			int w = 0, l = 0, d = 0;
			foreach (D g in LeagueGames(o).Cast<D>().Where(g => (bool)g["is_play"])) {
				int s1 = I(g["s1"]), s2 = I(g["s2"]);
				if (s1 > s2) {
					w++;
				} else if (s1 < s2) {
					l++;
				} else {
					d++;
				}
			}
			return (w, l, d, w * 3 + d);
		}

		/// <summary>The standings: the user and the CPU teams (whose results are seeded), best first.</summary>
		List<(Other who, (int win, int lose, int draw, int point) result)> LeagueTable(Other o)
		{
			Random rng = Rng(Seed(o.UserId), 98);
			int played = I(League["played"]);
			List<(Other, (int, int, int, int))> table = LeagueTeams().Select(t => {
				int w = rng.Next(played + 1), d = rng.Next(played - w + 1);
				return (t, (w, played - w - d, d, w * 3 + d));
			}).ToList();
			table.Add((o, LeagueResult(o)));
			return table.OrderByDescending(t => t.Item2.Item4).ThenBy(t => t.Item1.UserId).ToList();
		}

		/// <summary>A user's line in the standings of the viewer's league (by default the user's own).</summary>
		D LeagueSummary(Other o, Other viewer = null)
		{
			var table = LeagueTable(viewer ?? o);
			int rank = table.FindIndex(t => t.who.UserId == o.UserId);
			(int w, int l, int d, int pt) = table[rank].result;
			return H("week_id", League["week_id"], "league_id", League["league_id"], "name", League["name"], "rank", rank + 1,
				"win", w, "lose", l, "draw", d, "point", pt);
		}

		L LeagueWeeks(Other o)
		{
			if (o.P == null) {
				return new L();
			}
			D week = LeagueSummary(o);
			week["name"] = "第" + S(League["week_id"]) + "週";
			week["dates"] = LeagueGames(o).Cast<D>().Select(g => g["date"]).ToList();
			return new L { week };
		}

		D LeagueTop(Req r)
		{
			Player p = r.P;
			D d = H("league_data", H("name", League["name"]), "league_entry_status", p.LeagueEntered ? 1 : 0, "league_entry_next", 0,
				"league_active_deck", p.LeagueDeck, "league_schedule", clientMaster["league_schedule"]);
			if (p.LeagueEntered) {
				Other o = Other(p);
				d["league_summary"] = LeagueSummary(o);
				d["league_game_list"] = LeagueGames(o);
				d["league_record"] = LeagueWeeks(o);
			}
			return d;
		}

		D LeagueDeck(Req r)
		{
			Player p = r.P;
			int deck = r.FI("deck_id");
			if (deck < 1 || deck > p.Decks.Count) {
				throw new GameError(-1, "デッキが正しくありません");
			}
			p.LeagueDeck = deck;
			return new D();
		}

		D LeagueUser(Req r)
		{
			Other o = Who(r.F("user_id"), r.P);
			L deck = o.Units.Select(u => (object)H("mid", u.mid, "lv", u.level)).ToList();
			if (o.P != null && o.P.LeagueDeck > 0) {
				deck = DeckTeam(o.P, o.P.LeagueDeck - 1).Select(u => (object)H("mid", u.Mid, "lv", u.Level)).ToList();
			}
			return H("nickname", o.Name, "summary", LeagueSummary(o, o.P == null ? Other(r.P) : o), "record", LeagueWeeks(o), "deck", deck);
		}

		D LeagueGameList(Req r)
		{
			string date = r.F("date");
			return H("list", LeagueGames(Who(r.F("user_id"), r.P)).Cast<D>().Where(g => date.Length == 0 || S(g["date"]) == date).ToList());
		}

		D LeagueGameDetail(Req r)
		{
			string id = r.F("game_id");
			int cut = id.LastIndexOf('_');
			D game = cut > 0 ? LeagueGames(Who(id.Substring(0, cut), r.P)).Cast<D>().FirstOrDefault(g => S(g["queue_id"]) == id) : null;
			if (game == null) {
				throw new GameError(-1, "試合が見つかりません");
			}
			return H("data", game["game"]);
		}

		D LeagueRanking(Req r)
		{
			L list = new L();
			int rank = 1;
			foreach ((Other o, (int, int, int, int point) result) in LeagueTable(Other(r.P))) {
				list.Add(H("captain", H("mid", o.CaptainMid, "uid", o.UserId), "user_id", o.UserId, "point", result.point.ToString(), "rank", rank++, "name", o.TeamName));
			}
			return H("entity", "{0}pt", "title", League["name"], "list", list);
		}

		/// <summary>Box scores of every unit in the user's played league games: (owner, game deck entry) summed by unit.</summary>
		List<(string owner, D stats)> LeagueUnitStats(Other o)
		{
			Dictionary<string, (string, D)> sums = new Dictionary<string, (string, D)>();
			foreach (D g in LeagueGames(o).Cast<D>().Where(g => (bool)g["is_play"])) {
				D game = Dm(g["game"]);
				foreach ((string side, string owner) in new[] { ("deck1", o.UserId), ("deck2", S(g["user_id"])) }) {
					foreach (D u in Dm(game[side]).Values.Cast<D>()) {
						string key = owner + "/" + I(u["id"]);
						if (!sums.ContainsKey(key)) {
							sums[key] = (owner, H("mid", u["mid"], "unit_bag_id", u["id"], "p", u["p"]));
						}
						D sum = sums[key].Item2;
						foreach (string k in BoxKeys) {
							sum[k] = (sum.ContainsKey(k) ? I(sum[k]) : 0) + I(u[k]);
						}
					}
				}
			}
			return sums.Values.ToList();
		}

		/// <summary>The three unit-ranking categories: batting average, home runs, strikeouts.</summary>
		static readonly (string id, string name, string point)[] UnitCategories = { ("1", "打率", "割"), ("2", "本塁打", "本"), ("3", "奪三振", "個") };

		List<(string owner, D stats, double value)> UnitRanking(Other o, string category)
		{
			return LeagueUnitStats(o).Select(s => (s.owner, s.stats, category == "1" ? (I(s.stats["bat"]) == 0 ? 0 : (double)I(s.stats["hit"]) / I(s.stats["bat"]))
				: category == "2" ? I(s.stats["hr"]) : I(s.stats["p_so"])))
				.OrderByDescending(t => t.Item3).ThenBy(t => t.owner).ThenBy(t => I(t.stats["unit_bag_id"])).ToList();
		}

		static string UnitPoint(string category, double value)
		{
			return category == "1" ? value.ToString("0.000") : ((int)value).ToString();
		}

		D LeagueUnitRanking(Req r)
		{
			Other me = Other(r.P);
			L list = new L();
			foreach ((string id, string name, string point) in UnitCategories) {
				var top = UnitRanking(me, id).Take(3).ToList();
				list.Add(H("name", name, "master_id", id, "unit_master_id", top.Count > 0 ? S(top[0].stats["mid"]) : string.Empty, "point_name", point,
					"list", top.Select((t, i) => (object)H("rank", i + 1, "name", S(UnitM(S(t.stats["mid"]))["name"]), "point", UnitPoint(id, t.value), "mid", t.stats["mid"])).ToList()));
			}
			return H("list", list);
		}

		D LeagueRankingUnit(Req r)
		{
			string category = r.F("category_id");
			L list = new L();
			int rank = 1;
			foreach ((string owner, D stats, double value) in UnitRanking(Other(r.P), category).Take(10)) {
				list.Add(H("captain", H("mid", stats["mid"], "uid", owner), "user_id", owner, "point", UnitPoint(category, value), "rank", rank++,
					"name", S(UnitM(S(stats["mid"]))["name"])));
			}
			string unit = UnitCategories.FirstOrDefault(c => c.id == category).point ?? string.Empty;
			return H("entity", "{0}" + unit, "list", list);
		}

		D LeagueRecordTotal(Req r)
		{
			Other o = Who(r.F("user_id"), r.P);
			D total = LeagueSummary(o, o.P == null ? Other(r.P) : o);
			total["name"] = "通算";
			return H("data", total);
		}

		D LeagueUnitRecord(Req r)
		{
			Other o = Who(r.F("user_id"), r.P);
			return H("list", LeagueUnitStats(o).Where(s => s.owner == o.UserId).Select(s => (object)s.stats).ToList());
		}

		D LeagueUnitRecordRanking(Req r)
		{
			Other o = Who(r.F("user_id"), r.P);
			int id = r.FI("unit_bag_id");
			Func<string, string> rank = c => {
				int i = UnitRanking(o, c).FindIndex(t => t.owner == o.UserId && I(t.stats["unit_bag_id"]) == id);
				return UnitCategories.First(x => x.id == c).name + " " + (i < 0 ? "-" : (i + 1) + "位");
			};
			return H("rank1_txt", rank("1"), "rank2_txt", rank("2"));
		}
	}
}
