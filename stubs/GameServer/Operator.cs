// Stand-in for the game's server: the operator's side, which the game itself never calls (tests use it).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>A present from the operator to every registered player, received in the mail (Config item types).</summary>
		public void SendPresent(string title, int itemType, string itemId, int count)
		{
			lock (gate) {
				foreach (Player p in players) {
					AddPresent(p, title, "運営からのプレゼントです", itemType, itemId, count, Now());
				}
			}
		}

		/// <summary>Changes a key of the master data the client reads (user_data/get_master), e.g. is_gacha2.</summary>
		public void SetMaster(string key, object value)
		{
			lock (gate) {
				clientMaster[key] = value;
			}
		}
	}
}
