// Stand-in for the game's server: the starting values of new players, which a test may change.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>
		/// Test-only: a starting value (master.json "start", e.g. "bag_limit") of the players who
		/// register from now on.
		/// </summary>
		public void SetStartForTest(string key, object value)
		{
			lock (gate) {
				((Dictionary<string, object>)master["start"])[key] = value;
			}
		}
	}
}
