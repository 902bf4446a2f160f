// Stand-in for the game's server: the battle event's strength refill.
using System.Collections.Generic;

namespace GameServer
{
	using D = Dictionary<string, object>;

	public sealed partial class Server
	{
		/// <summary>Event strength refilled for 10 premium, as the quest strength in the shop; the reply adds "str".</summary>
		D BattleEventHeal(Req r)
		{
			Player p = r.P;
			int max = I(Dm(master["battle_event"])["strength_max"]);
			Pay(p, "premium", 10);
			p.EventStr = max;
			p.EventStrAt = r.Now;
			return All(p, r.Now, "str", H("strength", p.EventStr, "strength_max", max));
		}
	}
}
