// Stand-in for the game's server: games made up from two teams with simple seeded at-bats, in the client's log format.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	/// <summary>A unit in a game: its id in the game deck, fielding position, stats and box score.</summary>
	sealed class GUnit
	{
		public int Id, P, Level, Meet, Power, Speed, Ball, SkillWhen;
		public string Mid, Skill;
		public D St = new D();

		public void Add(string key, int n = 1)
		{
			St[key] = (int)St[key] + n;
		}
	}

	public sealed partial class Server
	{
		static readonly string[] BoxKeys = { "bat", "hit", "1b", "2b", "3b", "hr", "run", "rbi", "hp", "bb", "sb", "so", "f_c", "f_o",
			"p_bb", "p_hit", "p_hp", "p_inn", "p_hr", "p_run", "p_so" };

		/// <summary>
		/// A team for a game. The batting side's ids are its bag ids (so the client finds their
		/// equipment); the other side, second, gets 100001.. so the two never clash.
		/// </summary>
		List<GUnit> Team(Other o, bool second)
		{
			List<GUnit> team = new List<GUnit>();
			int n = 0;
			foreach ((string mid, int p, int level, int bag) in o.Units) {
				D m = UnitM(mid);
				int max = I(m["level_max"]);
				Func<string, int> stat = s => Liner(level, max, I(m[s + "_min"]), I(m[s + "_max"]));
				GUnit u = new GUnit {
					Id = second ? 100001 + n : bag > 0 ? bag : n + 1, Mid = mid, P = p, Level = level,
					Meet = stat("meet"), Power = stat("power"), Speed = stat("speed"), Ball = stat("ballpower")
				};
				object skill;
				if (skillActive.TryGetValue("id" + S(m["skill_active_master_id"]), out skill)) {
					u.Skill = S(m["skill_active_master_id"]);
					u.SkillWhen = I(Dm(skill)["when"]);
				}
				foreach (string k in BoxKeys) {
					u.St[k] = 0;
				}
				team.Add(u);
				n++;
			}
			return team;
		}

		/// <summary>Scales a team's stats to pct percent (a stage's handicap for the opponents).</summary>
		static List<GUnit> Handicap(List<GUnit> team, int pct)
		{
			foreach (GUnit u in team) {
				u.Meet = u.Meet * pct / 100;
				u.Power = u.Power * pct / 100;
				u.Speed = u.Speed * pct / 100;
				u.Ball = u.Ball * pct / 100;
			}
			return team;
		}

		/// <summary>The player's deck (0-based index) as a team, in batting order.</summary>
		List<GUnit> DeckTeam(Player p, int deck)
		{
			Other o = Other(p);
			o.Units.Clear();
			foreach (D e in p.Decks[deck].OrderBy(e => I(e["sort_num"]))) {
				D u = Dm(p.Bag["id" + I(e["unit_bag_id"])]);
				o.Units.Add((S(u["master_id"]), I(e["position_id"]), I(u["level"]), I(u["id"])));
			}
			return Team(o, false);
		}

		static double Clamp(double v, double lo, double hi)
		{
			return v < lo ? lo : v > hi ? hi : v;
		}

		/// <summary>The fielder's position for a direction d1 (1-6 infield, then left, centre, right).</summary>
		static int FieldPosition(int d1)
		{
			if (d1 <= 6) {
				return d1;
			}
			if (d1 == 7 || d1 == 10) {
				return 7;
			}
			if (d1 == 8 || d1 == 9 || d1 == 11 || d1 == 12 || d1 == 15) {
				return 8;
			}
			return 9;
		}

		/// <summary>
		/// Plays nine innings, team a (deck1, turn=true) batting first. Each log entry keeps the
		/// rules the client replays: outs after the play, runner moves (first/second/third), runners
		/// before the play (b1..b3), the half-inning's runs (sc) and the team's total (tsc). The
		/// bottom of the ninth is not played when the home side leads, and ends on a walk-off.
		/// </summary>
		D PlayGame(Random rng, List<GUnit> a, List<GUnit> b)
		{
			L log = new L();
			int[][] sb = { new int[9], new int[9] };
			int[] total = { 0, 0 }, next = { 0, 0 };
			List<GUnit>[] teams = { a, b };
			bool over = false;
			for (int inn = 1; inn <= 9 && !over; inn++) {
				for (int half = 0; half < 2 && !over; half++) {
					if (inn == 9 && half == 1 && total[1] > total[0]) {
						break;
					}
					bool turn = half == 0;
					List<GUnit> bat = teams[half], fld = teams[1 - half];
					GUnit pitcher = fld.First(u => u.P == 1);
					Func<int, GUnit> fielder = pos => fld.First(u => u.P == pos);
					pitcher.Add("p_inn");
					int outs = 0, sc = 0;
					GUnit[] bases = new GUnit[3];
					while (outs < 3 && !over) {
						GUnit batter = bat[next[half] % bat.Count];
						D e = H("turn", turn, "inn", inn, "pid", batter.Id, "skip", 2, "r1", 3, "r2", 8, "fr1", 0, "fr2", 0,
							"d1", 0, "d2", 0, "fid", 0, "out", 0, "first", 0, "second", 0, "third", 0,
							"b1", bases[0] == null ? 0 : bases[0].Id, "b2", bases[1] == null ? 0 : bases[1].Id, "b3", bases[2] == null ? 0 : bases[2].Id,
							"sc", 0, "tsc", 0, "bs", string.Empty, "ps", string.Empty, "fs", string.Empty,
							"rfs", string.Empty, "rss", string.Empty, "rts", string.Empty, "be", 0, "pe", 0, "fe", 0);
						int runs = 0;
						// A steal of second by the runner on first; the batter stays at the plate.
						if (bases[0] != null && bases[1] == null && outs < 2 && rng.NextDouble() < 0.03 + bases[0].Speed / 2500.0) {
							GUnit runner = bases[0];
							e["r1"] = 4;
							e["skip"] = 4;
							bases[0] = null;
							if (rng.NextDouble() < 0.45 + runner.Speed / 300.0) {
								e["r2"] = 9;
								e["first"] = 2;
								bases[1] = runner;
								runner.Add("sb");
							} else {
								e["r2"] = 12;
								e["first"] = 10;
								e["fid"] = fielder(6).Id;
								outs++;
							}
						} else {
							next[half]++;
							runs = PlateAppearance(rng, e, batter, pitcher, fielder, bases, ref outs);
						}
						sc += runs;
						total[half] += runs;
						e["out"] = outs;
						e["sc"] = sc;
						e["tsc"] = total[half];
						if (runs > 0 || (int)e["r2"] == 1) {
							e["skip"] = 7;
						}
						log.Add(e);
						over = inn == 9 && half == 1 && total[1] > total[0];
					}
					sb[half][inn - 1] = sc;
				}
			}
			((D)log[log.Count - 1])["skip"] = 7;
			return H("deck1", GameDeck(a), "deck2", GameDeck(b), "sb1", sb[0].Cast<object>().ToList(), "sb2", sb[1].Cast<object>().ToList(), "log", log);
		}

		/// <summary>One plate appearance: fills the entry and moves the runners; returns the runs scored.</summary>
		int PlateAppearance(Random rng, D e, GUnit batter, GUnit pitcher, Func<int, GUnit> fielder, GUnit[] bases, ref int outs)
		{
			batter.Add("bat");
			double so = Clamp(0.16 + (pitcher.Ball - batter.Meet) / 700.0, 0.06, 0.30);
			double hit = Clamp(0.26 + (batter.Meet - pitcher.Ball) / 400.0, 0.14, 0.45);
			double x = rng.NextDouble();
			int r2 = x < 0.01 ? 5 : x < 0.10 ? 6 : x < 0.10 + so ? 7 : x < 0.10 + so + hit ? 0 : 8;
			// Where each runner ends: its own base number (stays), 2/3 (a base), 4 (scores) or 10 (out).
			int[] to = { 1, 2, 3 };
			int d1 = 0, d2 = 0;
			int batterBase = 0;
			bool rbi = true;
			if (r2 == 0) {
				double y = rng.NextDouble();
				double hr = Clamp(0.04 + batter.Power / 700.0, 0.05, 0.25), triple = 0.02 + batter.Speed / 4000.0;
				r2 = y < hr ? 1 : y < hr + triple ? 2 : y < hr + triple + 0.18 ? 3 : 4;
				batter.Add("hit");
				pitcher.Add("p_hit");
				if (r2 == 1) {
					int[] hrDirections = { 7, 10, 8, 9, 11, 12, 15, 13, 14, 16 };
					d1 = hrDirections[rng.Next(hrDirections.Length)];
					d2 = 2;
					to = new[] { 4, 4, 4 };
					batter.Add("hr");
					pitcher.Add("p_hr");
					batter.Add("run");
					batterBase = 4;
				} else {
					d1 = r2 == 4 && rng.NextDouble() < 0.15 ? 3 + rng.Next(4) : 7 + rng.Next(12);
					d2 = d1 <= 6 ? 1 : rng.NextDouble() < 0.5 ? 1 : 3;
					batter.Add(r2 == 2 ? "3b" : r2 == 3 ? "2b" : "1b");
					if (r2 == 4) {
						// Single: third scores, second scores or takes third, first takes second (third if free).
						to[2] = 4;
						to[1] = rng.NextDouble() < 0.6 ? 4 : 3;
						to[0] = (bases[1] == null || to[1] == 4) && rng.NextDouble() < 0.3 ? 3 : 2;
						batterBase = 1;
					} else if (r2 == 3) {
						to = new[] { 3, 4, 4 };
						batterBase = 2;
					} else {
						to = new[] { 4, 4, 4 };
						batterBase = 3;
					}
				}
				if (batter.Skill != null && rng.NextDouble() < 0.3) {
					e["bs"] = batter.Skill;
					e["be"] = 1;
				}
			} else if (r2 == 5 || r2 == 6) {
				// Walk or hit by pitch: only forced runners move.
				batter.Add(r2 == 5 ? "hp" : "bb");
				pitcher.Add(r2 == 5 ? "p_hp" : "p_bb");
				if (bases[0] != null) {
					to[0] = 2;
					if (bases[1] != null) {
						to[1] = 3;
						if (bases[2] != null) {
							to[2] = 4;
						}
					}
				}
				batterBase = 1;
			} else if (r2 == 7) {
				batter.Add("so");
				pitcher.Add("p_so");
				outs++;
				if (pitcher.Skill != null && pitcher.SkillWhen == 1 && rng.NextDouble() < 0.3) {
					e["ps"] = pitcher.Skill;
					e["pe"] = 1;
				}
			} else {
				// Ball in play caught: a grounder may turn two, a fly may bring the runner home from third.
				double kind = rng.NextDouble();
				d2 = kind < 0.45 ? 1 : kind < 0.85 ? 2 : 3;
				int[] infield = { 1, 3, 4, 5, 6 };
				d1 = d2 == 1 ? infield[rng.Next(infield.Length)] : d2 == 2 && rng.NextDouble() < 0.8 ? 7 + rng.Next(12) : 3 + rng.Next(16);
				if (d2 == 1 && bases[0] != null && outs < 2 && rng.NextDouble() < 0.4) {
					e["fr1"] = 1;
					to[0] = 10;
					outs += 2;
					rbi = false;
					e["skip"] = 4;
				} else {
					if (d2 == 2 && d1 > 6 && bases[2] != null && outs < 2 && rng.NextDouble() < 0.6) {
						to[2] = 4;
					}
					outs++;
				}
				// No run scores on the third out.
				for (int i = 0; outs >= 3 && i < 3; i++) {
					to[i] = to[i] == 4 ? i + 1 : to[i];
				}
			}
			int runs = 0;
			if (d1 > 0 && r2 != 1) {
				GUnit f = fielder(FieldPosition(d1));
				e["fid"] = f.Id;
				f.Add("f_c");
				if (r2 == 8) {
					f.Add("f_o");
					if (f.Skill != null && f.SkillWhen == 2 && rng.NextDouble() < 0.25) {
						e["fs"] = f.Skill;
						e["fe"] = 1;
					}
				}
			}
			GUnit[] after = new GUnit[3];
			string[] codes = { "first", "second", "third" };
			for (int i = 2; i >= 0; i--) {
				GUnit runner = bases[i];
				if (runner == null) {
					continue;
				}
				int t = to[i];
				if (t == 4) {
					runs++;
					runner.Add("run");
				} else if (t >= 1 && t <= 3) {
					after[t - 1] = runner;
				}
				if (t != i + 1) {
					e[codes[i]] = t;
				}
			}
			if (batterBase == 4) {
				runs++;
			} else if (batterBase > 0) {
				after[batterBase - 1] = batter;
			}
			Array.Copy(after, bases, 3);
			if (rbi) {
				batter.Add("rbi", runs);
			}
			pitcher.Add("p_run", runs);
			e["r1"] = r2 <= 4 ? 1 : r2 == 8 ? 3 : 2;
			e["r2"] = r2;
			e["d1"] = d1;
			e["d2"] = d2;
			if (r2 <= 6) {
				e["skip"] = 4;
			}
			return runs;
		}

		/// <summary>A game deck: "id"+id in batting order, each with its box score (never an "n").</summary>
		static D GameDeck(List<GUnit> team)
		{
			D deck = new D();
			foreach (GUnit u in team) {
				D e = H("id", u.Id, "mid", u.Mid, "p", u.P, "level", u.Level);
				foreach (KeyValuePair<string, object> kv in u.St) {
					e[kv.Key] = kv.Value;
				}
				deck["id" + u.Id] = e;
			}
			return deck;
		}

		static int Score(D game, string key)
		{
			return Ls(game[key]).Sum(I);
		}

		/// <summary>A scorebook row: opponent name, both scores, the game and the opponent's captain.</summary>
		static void AddHistory(L history, Other o, D game)
		{
			history.Insert(0, H("name", o.TeamName, "score1", Score(game, "sb1"), "score2", Score(game, "sb2"), "data", game,
				"captain", H("master_id", o.CaptainMid, "level", o.CaptainLevel)));
			if (history.Count > 10) {
				history.RemoveAt(history.Count - 1);
			}
		}
	}
}
