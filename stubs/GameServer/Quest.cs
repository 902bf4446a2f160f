// Stand-in for the game's server: quests (tournaments of made-up games), the prize wheel and battles.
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
		/// Plays the whole tournament at once: one game per round until the player fails to win.
		/// Round 1 is the player's pairing; each later opponent comes from a pairing of its own with
		/// a team the player never meets (is_battle false), listed before it.
		/// </summary>
		D QuestExecute(Req r)
		{
			Player p = r.P;
			string mid = r.F("master_id");
			D stage = Stage(mid), area = areaOf[mid];
			bool isEvent = (bool)area["event"];
			if (!isEvent && !CanPlay(p, mid)) {
				throw new GameError(-1, "この大会はまだ遊べません");
			}
			int deckNo = r.FI("deck_id");
			if (deckNo < 1 || deckNo > p.Decks.Count) {
				throw new GameError(-1, "デッキが正しくありません");
			}
			if (p.Bag.Count > p.BagLimit) {
				throw new GameError(-1, "ユニットBOXがいっぱいです");
			}
			int cost = I(stage["cost"]);
			if (p.Strength < cost) {
				throw new GameError(-1, "スタミナが足りません");
			}
			string friendId = r.F("friend_user_id");
			bool isFriend = p.Friends.Contains(friendId);
			if (friendId.Length > 0) {
				Who(friendId, p);
			}
			if (p.Strength >= p.StrengthMax) {
				p.StrengthAt = r.Now;
			}
			p.Strength -= cost;

			Random rng = Rng(p.UserId, ++p.Games, int.Parse(mid));
			int rounds = I(stage["rounds"]), level = I(stage["level"]), team = I(stage["team"]);
			bool unitDrop = (bool)area["unit_drop"];
			L dropList = Ls(stage["drops"]).Where(d => S(d) != "000000").ToList();
			int dropUnit = rng.Next(dropList.Count);
			L seeds = new L(), logs = new L(), drops = new L();
			List<Other> opponents = new List<Other>();
			for (int k = 0; k < rounds; k++) {
				Other o = Npc("e_" + k, string.Empty, string.Empty, level, team + k, level + k * 2);
				opponents.Add(o);
				if (k > 0) {
					Other x = Npc("x_" + k, string.Empty, string.Empty, level, team + rounds + k, level);
					seeds.Add(H("name", x.TeamName, "is_seed", false, "is_battle", false,
						"deck", x.Units.Select(u => (object)H("unit_master_id", u.mid, "no", u.p.ToString(), "level", u.level)).ToList(),
						"prologue", string.Empty, "ending", string.Empty));
				}
				seeds.Add(H("name", o.TeamName, "is_seed", false, "is_battle", true,
					"deck", o.Units.Select(u => (object)H("unit_master_id", u.mid, "no", u.p.ToString(), "level", u.level)).ToList(),
					"prologue", k == 0 ? o.TeamName + "との試合だ！&全力でいこう！" : string.Empty,
					"ending", k == rounds - 1 ? "優勝おめでとう！&次の大会も頑張ろう！" : string.Empty));
			}
			bool won = true;
			for (int k = 0; k < rounds && won; k++) {
				int handicap = stage.ContainsKey("handicap") ? I(stage["handicap"]) : 100;
				D game = PlayGame(rng, DeckTeam(p, deckNo - 1), Handicap(Team(opponents[k], true), handicap));
				logs.Add(game);
				AddHistory(p.QuestHistory, opponents[k], game);
				won = Score(game, "sb1") > Score(game, "sb2");
				if (!won) {
					drops.Add(null);
				} else if (k == rounds - 1) {
					drops.Add(H("item_type", unitDrop ? 1 : 4, "item_id", dropList[dropUnit], "item_count", 1));
				} else if (stage.ContainsKey("event_item")) {
					drops.Add(H("item_type", 3, "item_id", stage["event_item"], "item_count", 1));
				} else {
					drops.Add(H("item_type", 10, "item_id", "000000", "item_count", I(stage["coin"]) / rounds));
				}
			}
			p.Pending = H("master_id", mid, "seeds", seeds, "logs", logs, "drops", drops, "drop_unit_list", dropList,
				"drop_unit", dropUnit, "won", won, "deck_id", deckNo, "friend", friendId, "is_friend", isFriend);
			return H("seeds", seeds, "logs", logs, "drops", drops, "drop_unit_list", dropList, "drop_unit", dropUnit,
				"quest_master_id", mid, "unit_drop", unitDrop ? 1 : 0);
		}

		/// <summary>
		/// Books the tournament played by quest/execute: a win of every round clears the stage and
		/// gives the full rewards and the slot item; a loss gives half the exp.
		/// </summary>
		D QuestFinish(Req r)
		{
			Player p = r.P;
			D q = p.Pending;
			if (q == null || S(q["master_id"]) != r.F("master_id")) {
				throw new GameError(-1, "大会の結果が見つかりません");
			}
			p.Pending = null;
			string mid = S(q["master_id"]);
			D stage = Stage(mid);
			bool won = (bool)q["won"];
			int bLevel = p.Level, bExp = p.Exp, bNeed = UserNeedExp(p.Level);
			List<D> deck = p.Decks[I(q["deck_id"]) - 1];
			D bDeck = new D();
			foreach (D e in deck) {
				bDeck["id" + I(e["unit_bag_id"])] = Copy(p.Bag["id" + I(e["unit_bag_id"])]);
			}
			L drops = Ls(q["drops"]).Where(d => d != null).ToList();
			p.Add("win", drops.Count);
			bool firstClear = won && !p.Cleared.Contains(mid);
			int gainExp = won ? I(stage["exp"]) : I(stage["exp"]) / 2;
			int gainCoin = won ? I(stage["coin"]) : 0;
			int gainPremium = firstClear ? I(stage["premium"]) : 0;
			int gainUnitExp = won ? I(stage["unit_exp"]) : I(stage["unit_exp"]) / 2;
			int dropBag = 0;
			if (won) {
				p.Cleared.Add(mid);
				p.Add("quest_clear");
			}
			foreach (D d in drops) {
				int made = Grant(p, I(d["item_type"]), S(d["item_id"]), I(d["item_count"]));
				if (made > 0) {
					dropBag = made;
				}
			}
			GainUserExp(p, gainExp, r.Now);
			p.Coin += gainCoin;
			p.Premium += gainPremium;
			foreach (D e in deck) {
				GainUnitExp(p, I(e["unit_bag_id"]), gainUnitExp);
			}
			D assist = Assists(p).Cast<D>().FirstOrDefault(a => S(a["user_id"]) == S(q["friend"])) ?? Dm(Assists(p)[0]);
			p.FriendPoint += I(assist["pt"]);
			return All(p, r.Now, "gain_exp", gainExp, "gain_coin", gainCoin, "gain_premium", gainPremium,
				"b_exp", bExp, "b_level", bLevel, "b_need", bNeed, "drops", drops, "first_clear", firstClear,
				"b_deck", bDeck, "gain_unit_exp", gainUnitExp, "quest_name", stage["name"],
				"is_committed", (bool)q["is_friend"], "quest_assist", assist, "drop_unit_bag_id", dropBag);
		}

		D QuestCancel(Req r)
		{
			r.P.Pending = null;
			return new D();
		}

		/// <summary>The prize wheel: one seeded spin when its time has come; the next one waits "interval" seconds.</summary>
		D Roulette(Req r)
		{
			Player p = r.P;
			if (r.Now < p.RouletteAt) {
				throw new GameError(-1, "まだルーレットは回せません");
			}
			D wheel = Dm(master["roulette"]);
			L list = Ls(wheel["list"]);
			int hit = Rng(p.UserId, ++p.Draws, 7).Next(list.Count);
			D item = Dm(list[hit]);
			Grant(p, I(item["item_type"]), S(item["item_id"]), I(item["item_cnt"]));
			p.RouletteAt = r.Now + I(wheel["interval"]);
			L m = Ls(wheel["messages"]);
			return All(p, r.Now, "jpm1", m[0], "jpm2", m[1], "jpm3", m[2], "jpm4", m[3], "roulette_list", list, "hit_id", hit);
		}

		// ---- battles -------------------------------------------------------------------------

		D BattleFriendIndex(Req r)
		{
			return H("list", FriendList(r.P, "commit"));
		}

		/// <summary>A game against a friend's active deck.</summary>
		D BattleFriendExecute(Req r)
		{
			Player p = r.P;
			string enemy = r.F("enemy_id");
			if (!p.Friends.Contains(enemy)) {
				throw new GameError(-1, "フレンドではありません");
			}
			D game = Battle(p, r, Who(enemy, p), p.FriendHistory);
			return H("log", game);
		}

		D Battle(Player p, Req r, Other enemy, L history)
		{
			int deck = r.FI("deck_id");
			if (deck < 1 || deck > p.Decks.Count) {
				throw new GameError(-1, "デッキが正しくありません");
			}
			D game = PlayGame(Rng(p.UserId, ++p.Games, 5), DeckTeam(p, deck - 1), Team(enemy, true));
			AddHistory(history, enemy, game);
			if (Score(game, "sb1") > Score(game, "sb2")) {
				p.Add("win");
			}
			return game;
		}

		/// <summary>Opponents of the battle event: the NPCs and the other registered players.</summary>
		List<Other> EventOpponents(Player p)
		{
			return Ls(master["npcs"]).Cast<D>().Select(n => Who(S(n["user_id"]), p))
				.Concat(players.Where(x => x.Completed && x != p).Select(Other)).ToList();
		}

		/// <summary>Event points of everyone: players earn theirs, NPCs have fixed ones.</summary>
		List<(Other who, int point)> EventTable(Player p)
		{
			List<(Other, int)> table = Ls(master["npcs"]).Cast<D>().Select(n => (Who(S(n["user_id"]), p), I(n["level"]) * 37))
				.Concat(players.Where(x => x.Completed).Select(x => (Other(x), x.EventPoint))).ToList();
			return table.OrderByDescending(t => t.Item2).ThenBy(t => t.Item1.UserId).ToList();
		}

		int EventRank(Player p)
		{
			return EventTable(p).FindIndex(t => t.who.UserId == p.Id) + 1;
		}

		D BattleEventIndex(Req r)
		{
			Player p = r.P;
			D be = Dm(master["battle_event"]);
			int max = I(be["strength_max"]);
			int heal = p.EventStr >= max ? 0 : (max - p.EventStr) * I(be["heal_time"]) - (r.Now - p.EventStrAt);
			return H("list", EventOpponents(p).Select(o => (object)FriendEntry(o)).ToList(), "str", H("strength", p.EventStr, "strength_max", max),
				"heal_time", heal, "rank", EventRank(p).ToString(), "pt", p.EventPoint.ToString());
		}

		/// <summary>An event game: costs one event strength and gives points by result.</summary>
		D BattleEventExecute(Req r)
		{
			Player p = r.P;
			if (p.EventStr <= 0) {
				throw new GameError(-1, "イベントスタミナが足りません");
			}
			Other enemy = Who(r.F("enemy_id"), p);
			int from = EventRank(p);
			if (p.EventStr >= I(Dm(master["battle_event"])["strength_max"])) {
				p.EventStrAt = r.Now;
			}
			p.EventStr--;
			D game = Battle(p, r, enemy, p.EventHistory);
			int s1 = Score(game, "sb1"), s2 = Score(game, "sb2");
			string result = s1 > s2 ? "win" : s1 == s2 ? "draw" : "lose";
			int pt = I(Dm(Dm(master["battle_event"])["points"])[result]);
			p.EventPoint += pt;
			IEnumerable<D> mine = Dm(game["deck1"]).Values.Cast<D>();
			D points = H(result, pt, "run", s1, "p_run", s2, "h", mine.Sum(u => I(u["hit"])), "hr", mine.Sum(u => I(u["hr"])),
				"sb", mine.Sum(u => I(u["sb"])), "p_so", mine.Sum(u => I(u["p_so"])), "total", p.EventPoint,
				"from_rank", from, "to_rank", EventRank(p));
			return H("log", game, "points", points);
		}

		D BattleEventRanking(Req r)
		{
			L list = new L();
			int rank = 1;
			foreach ((Other o, int point) in EventTable(r.P)) {
				list.Add(H("captain", H("mid", o.CaptainMid, "uid", o.UserId), "user_id", o.UserId, "point", point.ToString(), "rank", rank++, "name", o.Name));
			}
			return H("entity", "{0}pt", "list", list);
		}
	}
}
