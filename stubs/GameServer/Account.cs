// Stand-in for the game's server: registration, login, master and user data, asset bundles, transfer and options.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	public sealed partial class Server
	{
		/// <summary>Owners handed out by regist/index and not yet confirmed by regist/execute.</summary>
		readonly Dictionary<string, string> pendingOwners = new Dictionary<string, string>();
		int ownerCount, sessionCount;

		string NewSession(Player p)
		{
			foreach (string old in sessions.Where(kv => kv.Value == p).Select(kv => kv.Key).ToList()) {
				sessions.Remove(old);
			}
			string sk = Sha1("sk:" + p.UserId + ":" + (++sessionCount));
			sessions[sk] = p;
			return sk;
		}

		D RegistIndex(Req r)
		{
			ownerCount++;
			string owner = Sha1("owner:" + ownerCount).Substring(0, 20);
			string formKey = Sha1("form:" + ownerCount).Substring(0, 32);
			pendingOwners[owner] = formKey;
			return H("owner_id", owner, "form_key", formKey);
		}

		D RegistExecute(Req r)
		{
			string owner = r.F("owner_id"), formKey;
			if (!pendingOwners.TryGetValue(owner, out formKey) || formKey != r.F("form_key")) {
				throw new GameError(-1, "登録に失敗しました");
			}
			pendingOwners.Remove(owner);
			owners[owner] = NewPlayer(owner, formKey, r.Now);
			return new D();
		}

		/// <summary>
		/// Ends the registration: the password is the SHA-1 of the form key. No get_master runs in this
		/// flow, so the reply carries the master tables with the user data.
		/// </summary>
		D RegistComplete(Req r)
		{
			Player p;
			if (!owners.TryGetValue(r.F("owner_id"), out p) || p.FormKey != r.F("form_key") || Sha1(p.FormKey) != r.F("password")) {
				throw new GameError(-1, "登録に失敗しました");
			}
			p.Password = r.F("password");
			p.Completed = true;
			p.LastLogin = r.Now;
			p.Add("login@" + Day(r.Now));
			D d = All(p, r.Now);
			foreach (KeyValuePair<string, object> kv in MasterReply(r.Now)) {
				d[kv.Key] = kv.Value;
			}
			d["sk"] = NewSession(p);
			D stamp = LoginStamp(p, r.Now);
			if (stamp != null) {
				d["login_stamp"] = stamp;
			}
			return d;
		}

		D LoginExecute(Req r)
		{
			Player p;
			if (!owners.TryGetValue(r.F("owner_id"), out p) || !p.Completed || p.Password != r.F("password")) {
				throw new GameError(-1, "ログインに失敗しました");
			}
			Sync(p, r.Now);
			p.LastLogin = r.Now;
			p.Add("login@" + Day(r.Now));
			D d = H("sk", NewSession(p), "timeout", clientMaster["timeout"], "asset_timeout", clientMaster["asset_timeout"],
				"asset_retry", clientMaster["asset_retry"]);
			D stamp = LoginStamp(p, r.Now);
			if (stamp != null) {
				d["login_stamp"] = stamp;
			}
			return d;
		}

		/// <summary>
		/// The first login of a day moves the stamp card on by one; the day's reward goes to the
		/// presents. The card: "list" of the seven rewards {item_type, item_id, item_cnt} and "count",
		/// the days stamped with today's included.
		/// </summary>
		D LoginStamp(Player p, int now)
		{
			if (p.StampDay == Day(now)) {
				return null;
			}
			p.StampDay = Day(now);
			p.StampDays++;
			L rewards = Ls(master["login_stamp"]);
			int today = (p.StampDays - 1) % rewards.Count;
			D reward = Dm(rewards[today]);
			AddPresent(p, "ログインボーナス " + (today + 1) + "日目", "ログインありがとう！", I(reward["item_type"]), S(reward["item_id"]), I(reward["item_cnt"]), now);
			return H("list", rewards, "count", today + 1);
		}

		D GetMaster(Req r)
		{
			Player p = r.P;
			return MasterReply(r.Now);
		}

		D GetUser(Req r)
		{
			Player p = r.P;
			D q = p.Pending;
			D progress = q == null ? new D() : H("master_id", q["master_id"], "seeds", q["seeds"], "logs", q["logs"],
				"drops", q["drops"], "drop_unit_list", q["drop_unit_list"], "drop_unit", q["drop_unit"]);
			return All(p, r.Now, "is_progress", q != null, "quest_progress_data", progress);
		}

		/// <summary>Every asset name the client loads, as "name:crc:version" (crc 0 turns the check off).</summary>
		D Bundles(Req r)
		{
			int version = I(master["bundle_version"]);
			return H("bundle", H("version", version, "bundles", bundleNames.Select(n => (object)(n + ":0:" + version)).ToList()));
		}

		/// <summary>After the first download: the home runs of the batting game become premium (at most 50) in the presents.</summary>
		D ControlDownload(Req r)
		{
			Player p = r.P;
			if (!p.FirstDownload) {
				p.FirstDownload = true;
				int hr = 0;
				int.TryParse(r.F("hr"), out hr);
				int premium = Math.Min(Math.Max(hr, 0) * I(clientMaster["batting_rate"]), 50);
				if (premium > 0) {
					AddPresent(p, "ホームラン賞", "ホームラン" + hr + "本！", 12, "000000", premium, r.Now);
				}
			}
			D d = MasterReply(r.Now);
			d["present"] = p.Presents;
			return d;
		}

		D TransferCreate(Req r)
		{
			Player p = r.P;
			string password = r.F("password");
			if (password.Length < 4 || password.Length > 12) {
				throw new GameError(-1, "パスワードは4文字以上12文字以内で入力してください");
			}
			p.TransferCode = Sha1("transfer:" + p.UserId + ":" + r.Now).Substring(0, 10).ToUpperInvariant();
			p.TransferPassword = password;
			string expire = DateTimeOffset.FromUnixTimeSeconds(r.Now + 30 * 86400).ToOffset(TimeSpan.FromHours(9)).ToString("yyyy/MM/dd HH:mm");
			return H("code", p.TransferCode, "password", password, "expire", expire);
		}

		/// <summary>Moves the account to the new device: new owner id and password, the old ones stop working.</summary>
		D TransferRemake(Req r)
		{
			Player p = players.FirstOrDefault(x => x.TransferCode != null && x.TransferCode == r.F("code") && x.TransferPassword == r.F("password"));
			if (p == null) {
				throw new GameError(-1, "引き継ぎコードまたはパスワードが違います");
			}
			owners.Remove(p.OwnerId);
			ownerCount++;
			p.OwnerId = Sha1("owner:" + ownerCount).Substring(0, 20);
			p.Password = Sha1("password:" + p.OwnerId);
			p.TransferCode = null;
			owners[p.OwnerId] = p;
			foreach (string old in sessions.Where(kv => kv.Value == p).Select(kv => kv.Key).ToList()) {
				sessions.Remove(old);
			}
			return H("owner_id", p.OwnerId, "password", p.Password);
		}

		D ChangeName(Req r)
		{
			Player p = r.P;
			string name = r.F("name").Trim();
			if (name.Length == 0 || name.Length > 12 || name.IndexOfAny(new[] { '\n', '[', ']', '{', '}' }) >= 0) {
				throw new GameError(-1, "その名前は使えません");
			}
			p.Name = name;
			p.TeamName = name + "チーム";
			return H("name", p.Name, "team_name", p.TeamName);
		}

		D UserAge(Req r)
		{
			Player p = r.P;
			DateTimeOffset today = DateTimeOffset.FromUnixTimeSeconds(r.Now).ToOffset(TimeSpan.FromHours(9));
			int y = r.FI("y"), m = r.FI("m");
			if (y < 1900 || y > today.Year || m < 1 || m > 12) {
				throw new GameError(-1, "生年月が正しくありません");
			}
			p.Age = today.Year - y - (today.Month < m ? 1 : 0);
			return new D();
		}

		/// <summary>Enters the inviter's uid: both get a present, and the inviter's invite count goes up.</summary>
		D Invite(Req r)
		{
			Player p = r.P;
			Player from = players.FirstOrDefault(x => x.Completed && x.Uid == r.F("uid").Replace(" ", string.Empty));
			if (from == null || from == p) {
				throw new GameError(-1, "招待IDが見つかりません");
			}
			if (p.Invited) {
				throw new GameError(-1, "招待IDは入力済みです");
			}
			p.Invited = true;
			from.InviteSendCnt++;
			AddPresent(p, "招待ボーナス", "招待ありがとう！", 12, "000000", 10, r.Now);
			AddPresent(from, "招待ボーナス", p.Name + "さんが招待IDを入力しました", 12, "000000", 10, r.Now);
			return All(p, r.Now);
		}

		D Review(Req r)
		{
			r.P.Counters["review"] = 1;
			return H("review_url", master["review_url"]);
		}

		D PresentReceive(Req r)
		{
			Player p = r.P;
			D present = p.Presents.Cast<D>().FirstOrDefault(x => I(x["id"]) == r.FI("id"));
			if (present == null) {
				throw new GameError(-1, "プレゼントが見つかりません");
			}
			Grant(p, I(present["item_type"]), S(present["item_id"]), I(present["item_count"]));
			p.Presents.Remove(present);
			return All(p, r.Now);
		}

		D PresentReceiveAll(Req r)
		{
			Player p = r.P;
			int n = p.Presents.Count;
			foreach (D present in p.Presents.Cast<D>()) {
				Grant(p, I(present["item_type"]), S(present["item_id"]), I(present["item_count"]));
			}
			p.Presents.Clear();
			return All(p, r.Now, "receive_mes", n + "件のプレゼントを受け取りました");
		}

		L CampaignList(Player p)
		{
			return Ls(master["campaigns"]).Cast<D>().Where(c => !p.Campaigns.Contains(S(c["master_id"])))
				.Select(c => (object)H("master_id", c["master_id"], "title", c["title"], "item_id", c["item_id"], "item_type", c["item_type"], "item_cnt", c["item_cnt"]))
				.ToList();
		}

		/// <summary>A serial code; the reply's list is the campaigns still open (left out when none is, so the client goes back).</summary>
		D CampaignExecute(Req r)
		{
			Player p = r.P;
			D c = Ls(master["campaigns"]).Cast<D>().FirstOrDefault(x => S(x["master_id"]) == r.F("master_id"));
			if (c == null || p.Campaigns.Contains(S(c["master_id"])) || !string.Equals(S(c["code"]), r.F("code").Trim(), StringComparison.OrdinalIgnoreCase)) {
				throw new GameError(-1, "シリアルコードが正しくありません");
			}
			p.Campaigns.Add(S(c["master_id"]));
			Grant(p, I(c["item_type"]), S(c["item_id"]), I(c["item_cnt"]));
			D d = All(p, r.Now);
			L left = CampaignList(p);
			if (left.Count > 0) {
				d["list"] = left;
			}
			return d;
		}

		/// <summary>The debug menu's helpers (reachable only in an alpha build).</summary>
		D Debug(Req r, string what)
		{
			Player p = r.P;
			switch (what) {
				case "heal": p.Strength = p.StrengthMax; break;
				case "coin": p.Coin += 10000; break;
				case "premium": p.Premium += 1000; break;
				case "friendpoint": p.FriendPoint += 1000; break;
				case "evolve":
					foreach (string id in Dm(Dm(master["items"])["evolve"]).Keys) {
						p.Evolve[id] = p.Evolve.GetValueOrDefault(id) + 5;
					}
					break;
				case "unit": AddUnit(p, S(Ls(Dm(master["gacha"])["arrived"])[0]), 1); break;
			}
			return All(p, r.Now);
		}
	}
}
