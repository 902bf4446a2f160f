// Stand-in for the game's server: its clock, which a test can move, the asset version, which a test can raise, and the asset host, which a test can take down.
namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>
		/// Seconds added to the real clock. Start sets it so that the server's day begins at noon
		/// (Japan time) of today, far from a day change whatever the time of day; a test moves the
		/// clock by changing it.
		/// </summary>
		public int ClockOffset;

		/// <summary>The server's clock in epoch seconds: the real clock moved by ClockOffset.</summary>
		public int Clock {
			get { return Now() + ClockOffset; }
		}

		/// <summary>The version of the asset bundles (control/bundles); raising it publishes an asset update.</summary>
		public int BundleVersion {
			get { lock (gate) { return I(master["bundle_version"]); } }
			set { lock (gate) { master["bundle_version"] = value; } }
		}

		/// <summary>While set, asset bundle requests fail (500), as when the asset host is down.</summary>
		public bool BundlesDown;

		static int NoonOffset()
		{
			int now = Now();
			return Day(now) * 86400 + 3 * 3600 - now;
		}

		/// <summary>
		/// A request that names an asset version ("av", sent by POSTs once the client has checked its
		/// bundles) older than the server's is answered with result 1: the client then updates.
		/// </summary>
		int Result(Req r)
		{
			int av;
			return int.TryParse(r.F("av"), out av) && av > 0 && av < I(master["bundle_version"]) ? 1 : 0;
		}
	}
}
