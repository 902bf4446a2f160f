// Stand-in for the game's server: HTTP on 127.0.0.1, the `crypt` form field in, one MessagePack map out.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using MessagePack;

namespace GameServer
{
	using D = Dictionary<string, object>;
	using L = List<object>;

	/// <summary>An error answered the client's way: a negative result with a message.</summary>
	sealed class GameError : Exception
	{
		public readonly int Code;
		public GameError(int code, string message) : base(message) { Code = code; }
	}

	/// <summary>One request: the fields of its crypt JSON, the path parameter and the caller.</summary>
	sealed class Req
	{
		public Dictionary<string, string> Form = new Dictionary<string, string>();
		public string Arg;
		public Player Me;
		public int Now;

		public string F(string key)
		{
			string v;
			return Form.TryGetValue(key, out v) && v != null ? v : string.Empty;
		}

		public int FI(string key)
		{
			int v;
			if (!int.TryParse(F(key), out v)) {
				throw new GameError(-1, "パラメータが正しくありません");
			}
			return v;
		}

		public Player P {
			get {
				if (Me == null) {
					throw new GameError(-100, "セッションが切れました。タイトルからやり直してください");
				}
				return Me;
			}
		}
	}

	public sealed partial class Server
	{
		readonly object gate = new object();
		readonly Dictionary<string, Func<Req, D>> handlers = new Dictionary<string, Func<Req, D>>();
		readonly HashSet<string> platforms = new HashSet<string> { "android", "iphone", "amazon" };
		TcpListener tcp;
		Thread thread;

		/// <summary>The port the server listens on (127.0.0.1 only).</summary>
		public int Port { get; private set; }

		/// <summary>Starts listening on 127.0.0.1; port 0 picks a free port (see Port).</summary>
		public static Server Start(int port)
		{
			Server s = new Server();
			s.tcp = new TcpListener(IPAddress.Loopback, port);
			s.tcp.Start();
			s.Port = ((IPEndPoint)s.tcp.LocalEndpoint).Port;
			s.ClockOffset = NoonOffset();
			s.thread = new Thread(s.AcceptLoop) { IsBackground = true, Name = "GameServer" };
			s.thread.Start();
			return s;
		}

		public void Stop()
		{
			tcp.Stop();
			thread.Join(2000);
		}

		Server()
		{
			LoadMaster();
			RegisterHandlers();
		}

		/// <summary>
		/// Every endpoint, keyed by its path without the platform and version suffix. A path with a
		/// trailing parameter (control/bundles/3, gacha2/execute_free/000001) is found under the path
		/// without it and gets the parameter as Req.Arg. New endpoints go here.
		/// </summary>
		void RegisterHandlers()
		{
			// Boot, registration, login, assets
			handlers["regist/index"] = RegistIndex;
			handlers["regist/execute"] = RegistExecute;
			handlers["regist_complete/execute"] = RegistComplete;
			handlers["login/execute"] = LoginExecute;
			handlers["user_data/get_master"] = GetMaster;
			handlers["user_data/get_user"] = GetUser;
			handlers["control/bundles"] = Bundles;
			handlers["control/first_bundles"] = Bundles;
			handlers["control_download/execute"] = ControlDownload;
			// Quest and games
			handlers["quest/execute"] = QuestExecute;
			handlers["quest_finish/execute"] = QuestFinish;
			handlers["quest_finish/cancel"] = QuestCancel;
			handlers["quest_game_history/index"] = r => H("list", r.P.QuestHistory);
			handlers["roulette/execute"] = Roulette;
			// Battles
			handlers["battle_friend/index"] = BattleFriendIndex;
			handlers["battle_friend/execute"] = BattleFriendExecute;
			handlers["battle_friend/history"] = r => H("list", r.P.FriendHistory);
			handlers["battle_event/index"] = BattleEventIndex;
			handlers["battle_event/execute"] = BattleEventExecute;
			handlers["battle_event/history"] = r => H("list", r.P.EventHistory);
			handlers["battle_event_ranking/index"] = BattleEventRanking;
			handlers["battle_event_heal/execute"] = BattleEventHeal;
			// Friends, invite, social
			handlers["user_friend/commitlist"] = r => H("friend_list", FriendList(r.P, "commit"));
			handlers["user_friend/applylist"] = r => H("friend_list", FriendList(r.P, "apply"));
			handlers["user_friend/fromlist"] = r => H("friend_list", FriendList(r.P, "from"));
			handlers["user_friend/recommendlist"] = r => H("friend_list", FriendList(r.P, "recommend"));
			handlers["user_friend_delete/execute"] = r => FriendUnlink(r, p => p.Friends, p => p.Friends, "commit", "フレンドではありません");
			handlers["user_friend_cancel/execute"] = r => FriendUnlink(r, p => p.Applied, p => p.From, "apply", "申請が見つかりません");
			handlers["user_friend_deny/execute"] = r => FriendUnlink(r, p => p.From, p => p.Applied, "from", "申請が見つかりません");
			handlers["user_friend_commit/execute"] = FriendCommit;
			handlers["user_friend_apply/execute"] = FriendApply;
			handlers["user_friend_search/uid"] = FriendSearch;
			handlers["invite/execute"] = Invite;
			handlers["navigation/review"] = Review;
			// Gacha
			handlers["gacha/execute_free"] = r => Gacha(r, "free", 1);
			handlers["gacha/execute_free_loop"] = r => Gacha(r, "free", 10);
			handlers["gacha/execute_premium"] = r => Gacha(r, "premium", 1);
			handlers["gacha/execute_premium_loop"] = r => Gacha(r, "premium", 10);
			handlers["gacha2/index"] = Gacha2Index;
			handlers["gacha2/execute_free"] = r => Gacha2(r, "free", 1);
			handlers["gacha2/execute_ticket"] = r => Gacha2(r, "ticket", 1);
			handlers["gacha2/execute_premium"] = r => Gacha2(r, "premium", 1);
			handlers["gacha2/execute_free_loop"] = r => Gacha2(r, "free", 10);
			handlers["gacha2/execute_ticket_loop"] = r => Gacha2(r, "ticket", 10);
			handlers["gacha2/execute_premium_loop"] = r => Gacha2(r, "premium", 10);
			// Units and equipment
			handlers["unit_deck/execute"] = UnitDeck;
			handlers["unit_lock/execute"] = UnitLock;
			handlers["unit_evolve/execute"] = UnitEvolve;
			handlers["unit_sell/execute"] = UnitSell;
			handlers["unit_skill/execute"] = UnitSkill;
			handlers["item_equip_sell/execute"] = EquipSell;
			handlers["item_equip_intensify/execute"] = EquipIntensify;
			handlers["unit_composite/execute"] = UnitComposite;
			handlers["unit_equip/execute"] = UnitEquip;
			// Shop and payment
			handlers["shop_bag_limit/execute"] = ShopBagLimit;
			handlers["shop_deck_limit/execute"] = ShopDeckLimit;
			handlers["shop_coin/index"] = r => ShopCoinList(r.P, r.Now);
			handlers["shop_coin/refresh"] = ShopCoinRefresh;
			handlers["shop_coin/execute"] = ShopCoinExecute;
			handlers["shop_exchange/index"] = r => H("list", ExchangeList());
			handlers["shop_exchange/execute"] = ShopExchangeExecute;
			handlers["shop_event/execute"] = ShopEventExecute;
			handlers["shop_payment/index"] = ShopPaymentIndex;
			handlers["shop_payment_items/index"] = ShopPaymentItems;
			handlers["user_age/execute"] = UserAge;
			handlers["shop_heal/execute"] = ShopHeal;
			handlers["shop_payment/execute"] = ShopPaymentExecute;
			// Mail, missions, info, options
			handlers["user_present/index"] = r => H("present", r.P.Presents);
			handlers["user_present/receive"] = PresentReceive;
			handlers["user_present/receive_all"] = PresentReceiveAll;
			handlers["mission/receive"] = MissionReceive;
			handlers["campaign/getlist"] = r => H("list", CampaignList(r.P));
			handlers["campaign/execute"] = CampaignExecute;
			handlers["help/index"] = r => H("help", Copy(master["help"]));
			handlers["info/today"] = r => H("info", Copy(master["info"]));
			handlers["user_change_name/execute"] = ChangeName;
			handlers["user_transfer/create"] = TransferCreate;
			handlers["user_transfer_remake/execute"] = TransferRemake;
			handlers["debug/user_heal"] = r => Debug(r, "heal");
			handlers["debug/add_coin"] = r => Debug(r, "coin");
			handlers["debug/add_premium"] = r => Debug(r, "premium");
			handlers["debug/add_friendpoint"] = r => Debug(r, "friendpoint");
			handlers["debug/add_evolve_package"] = r => Debug(r, "evolve");
			handlers["debug/add_unit"] = r => Debug(r, "unit");
			// League
			handlers["league_top/index"] = LeagueTop;
			handlers["league_deck/execute"] = LeagueDeck;
			handlers["league_user/detail"] = LeagueUser;
			handlers["league_game_list/date"] = LeagueGameList;
			handlers["league_game_detail/index"] = LeagueGameDetail;
			handlers["league_ranking/index"] = LeagueRanking;
			handlers["league_ranking/unit"] = LeagueRankingUnit;
			handlers["league_unit_ranking/index"] = LeagueUnitRanking;
			handlers["league_record/total"] = LeagueRecordTotal;
			handlers["league_record/weekly"] = r => H("list", LeagueWeeks(Who(r.F("user_id"), r.P)));
			handlers["league_unit_record/weekly"] = LeagueUnitRecord;
			handlers["league_unit_record_ranking/index"] = LeagueUnitRecordRanking;
			handlers["league_entry/execute"] = LeagueEntry;
		}

		void AcceptLoop()
		{
			while (true) {
				TcpClient c;
				try {
					c = tcp.AcceptTcpClient();
				} catch {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		/// <summary>One HTTP request per connection, answered with Connection: close.</summary>
		void Serve(TcpClient c)
		{
			try {
				using (c)
				using (NetworkStream ns = c.GetStream()) {
					c.ReceiveTimeout = 30000;
					byte[] buf = new byte[8192];
					MemoryStream acc = new MemoryStream();
					int headEnd = -1;
					while (headEnd < 0) {
						int n = ns.Read(buf, 0, buf.Length);
						if (n <= 0) {
							return;
						}
						acc.Write(buf, 0, n);
						headEnd = IndexOf(acc.GetBuffer(), (int)acc.Length, "\r\n\r\n");
					}
					byte[] all = acc.ToArray();
					string[] lines = Encoding.ASCII.GetString(all, 0, headEnd).Split("\r\n");
					string[] first = lines[0].Split(' ');
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (string line in lines.Skip(1)) {
						int i = line.IndexOf(':');
						if (i > 0) {
							headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
						}
					}
					if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase)) {
						byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
						ns.Write(cont, 0, cont.Length);
					}
					MemoryStream body = new MemoryStream();
					body.Write(all, headEnd + 4, all.Length - headEnd - 4);
					if (headers.TryGetValue("Transfer-Encoding", out string te) && te.Contains("chunked")) {
						body = new MemoryStream(ReadChunked(ns, body.ToArray()));
					} else if (headers.TryGetValue("Content-Length", out string cl)) {
						int len = int.Parse(cl);
						while (body.Length < len) {
							int n = ns.Read(buf, 0, buf.Length);
							if (n <= 0) {
								break;
							}
							body.Write(buf, 0, n);
						}
					}
					headers.TryGetValue("Content-Type", out string ctype);
					string outType;
					int status;
					byte[] reply = Dispatch(first.Length > 1 ? first[1] : "/", ctype ?? string.Empty, body.ToArray(), out outType, out status);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Internal Server Error") + "\r\nContent-Type: " + outType
						+ "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
					byte[] hb = Encoding.ASCII.GetBytes(head);
					ns.Write(hb, 0, hb.Length);
					ns.Write(reply, 0, reply.Length);
				}
			} catch (Exception e) {
				Console.Error.WriteLine("[GameServer] " + e);
			}
		}

		static int IndexOf(byte[] data, int len, string pattern)
		{
			byte[] p = Encoding.ASCII.GetBytes(pattern);
			for (int i = 0; i + p.Length <= len; i++) {
				int j = 0;
				while (j < p.Length && data[i + j] == p[j]) {
					j++;
				}
				if (j == p.Length) {
					return i;
				}
			}
			return -1;
		}

		static byte[] ReadChunked(NetworkStream ns, byte[] start)
		{
			MemoryStream raw = new MemoryStream();
			raw.Write(start, 0, start.Length);
			byte[] buf = new byte[8192];
			MemoryStream result = new MemoryStream();
			int pos = 0;
			while (true) {
				byte[] data = raw.GetBuffer();
				int lineEnd = IndexOf(data.Skip(pos).ToArray(), (int)raw.Length - pos, "\r\n");
				if (lineEnd >= 0) {
					int size = Convert.ToInt32(Encoding.ASCII.GetString(data, pos, lineEnd).Split(';')[0].Trim(), 16);
					if (size == 0) {
						return result.ToArray();
					}
					if (raw.Length - pos - lineEnd - 2 >= size + 2) {
						result.Write(data, pos + lineEnd + 2, size);
						pos += lineEnd + 2 + size + 2;
						continue;
					}
				}
				int n = ns.Read(buf, 0, buf.Length);
				if (n <= 0) {
					return result.ToArray();
				}
				raw.Write(buf, 0, n);
			}
		}

		/// <summary>Routes one request: asset bundles get a few bytes, API paths a MessagePack map.</summary>
		byte[] Dispatch(string target, string contentType, byte[] body, out string outType, out int status)
		{
			status = 200;
			outType = "application/x-msgpack";
			string path = target.Split('?')[0].Trim('/');
			if (path.StartsWith("assetbundles/")) {
				if (BundlesDown) {
					status = 500;
					outType = "text/plain";
					return Encoding.UTF8.GetBytes("unavailable: " + path);
				}
				// The engine stand-in turns any bytes into a bundle with a blank main asset.
				outType = "application/octet-stream";
				return Encoding.ASCII.GetBytes("BUNDLE " + path.Substring(path.LastIndexOf('/') + 1));
			}
			List<string> segs = path.Split('/').ToList();
			if (segs.Count > 2 && platforms.Contains(segs[segs.Count - 2])) {
				segs.RemoveRange(segs.Count - 2, 2);
			}
			string key = string.Join("/", segs);
			Req r = new Req();
			if (!handlers.ContainsKey(key) && segs.Count > 1) {
				r.Arg = segs[segs.Count - 1];
				key = string.Join("/", segs.Take(segs.Count - 1));
			}
			Func<Req, D> handler;
			if (!handlers.TryGetValue(key, out handler)) {
				status = 404;
				outType = "text/plain";
				return Encoding.UTF8.GetBytes("not found: " + path);
			}
			r.Form = ParseCrypt(contentType, body);
			D reply;
			lock (gate) {
				r.Now = Now() + ClockOffset;
				Player me;
				if (sessions.TryGetValue(r.F("sk"), out me)) {
					r.Me = me;
					Sync(me, r.Now);
				}
				try {
					reply = handler(r) ?? new D();
					if (!reply.ContainsKey("result")) {
						reply["result"] = Result(r);
					}
				} catch (GameError e) {
					reply = H("result", e.Code, "message", e.Message);
				} catch (Exception e) {
					// A fault of the stand-in itself: the client reports it as a server error (-10).
					Console.Error.WriteLine("[GameServer] " + key + ": " + e);
					status = 500;
					outType = "text/plain";
					return Encoding.UTF8.GetBytes(e.Message);
				}
				return Pack(reply);
			}
		}

		/// <summary>
		/// The client sends one form field, crypt, holding plain JSON (the encryption key in Config
		/// is never used). Both url-encoded and multipart bodies are read.
		/// </summary>
		static Dictionary<string, string> ParseCrypt(string contentType, byte[] body)
		{
			string text = Encoding.UTF8.GetString(body);
			string json = null;
			if (contentType.StartsWith("multipart/form-data")) {
				string boundary = contentType.Split("boundary=")[1].Trim('"');
				foreach (string part in text.Split("--" + boundary)) {
					int i = part.IndexOf("\r\n\r\n");
					if (i > 0 && part.Substring(0, i).Contains("name=\"crypt\"")) {
						json = part.Substring(i + 4).TrimEnd('\r', '\n');
					}
				}
			} else {
				foreach (string pair in text.Split('&')) {
					int i = pair.IndexOf('=');
					if (i > 0 && WebUtility.UrlDecode(pair.Substring(0, i)) == "crypt") {
						json = WebUtility.UrlDecode(pair.Substring(i + 1));
					}
				}
			}
			Dictionary<string, string> form = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(json)) {
				return form;
			}
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
					form[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
						: p.Value.ValueKind == JsonValueKind.Null ? null : p.Value.GetRawText();
				}
			}
			return form;
		}

		/// <summary>
		/// Packs ints as ints, strings as raw strings (old spec, never bin) and maps with string
		/// keys, as the client's unpacker expects.
		/// </summary>
		static byte[] Pack(object o)
		{
			ArrayBufferWriter<byte> buf = new ArrayBufferWriter<byte>();
			MessagePackWriter w = new MessagePackWriter(buf) { OldSpec = true };
			Write(ref w, o);
			w.Flush();
			return buf.WrittenSpan.ToArray();
		}

		static void Write(ref MessagePackWriter w, object o)
		{
			switch (o) {
				case null: w.WriteNil(); break;
				case string s: w.Write(s); break;
				case bool b: w.Write(b); break;
				case int i: w.Write(i); break;
				case long l: w.Write(l); break;
				case double d: w.Write(d); break;
				case IDictionary m:
					w.WriteMapHeader(m.Count);
					foreach (DictionaryEntry e in m) {
						w.Write(e.Key.ToString());
						Write(ref w, e.Value);
					}
					break;
				case IEnumerable e:
					List<object> items = e.Cast<object>().ToList();
					w.WriteArrayHeader(items.Count);
					foreach (object item in items) {
						Write(ref w, item);
					}
					break;
				default: w.Write(o.ToString()); break;
			}
		}

		// ---- small helpers -------------------------------------------------------------------

		/// <summary>A map from alternating keys and values.</summary>
		internal static D H(params object[] kv)
		{
			D d = new D();
			for (int i = 0; i < kv.Length; i += 2) {
				d[(string)kv[i]] = kv[i + 1];
			}
			return d;
		}

		internal static int I(object o)
		{
			return Convert.ToInt32(o);
		}

		internal static string S(object o)
		{
			return o == null ? string.Empty : o.ToString();
		}

		internal static D Dm(object o)
		{
			return (D)o;
		}

		internal static L Ls(object o)
		{
			return (L)o;
		}

		/// <summary>A deep copy of maps and lists, so master data is never changed through state.</summary>
		internal static object Copy(object o)
		{
			if (o is D d) {
				D r = new D();
				foreach (KeyValuePair<string, object> kv in d) {
					r[kv.Key] = Copy(kv.Value);
				}
				return r;
			}
			if (o is L l) {
				return l.Select(Copy).ToList();
			}
			return o;
		}

		internal static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>Seconds until the next day change (Japan time), for TimeManager.SetLoginTime.</summary>
		internal static int Tomorrow(int now)
		{
			return 86400 - (now + 9 * 3600) % 86400;
		}

		internal static int Day(int now)
		{
			return (now + 9 * 3600) / 86400;
		}

		/// <summary>A seeded random from a few numbers, so the same actions repeat the same way.</summary>
		internal static Random Rng(params int[] parts)
		{
			int seed = 17;
			foreach (int p in parts) {
				seed = unchecked(seed * 31 + p);
			}
			return new Random(seed);
		}

		/// <summary>A stable number from a string (string.GetHashCode changes with every run).</summary>
		internal static int Seed(string s)
		{
			return s.Aggregate(7, (h, c) => unchecked(h * 31 + c));
		}

		static string Sha1(string s)
		{
			byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.ASCII.GetBytes(s));
			return string.Concat(h.Select(b => b.ToString("x2")));
		}
	}
}
