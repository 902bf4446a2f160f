// Stand-in for the game's server: entering the league.
using System.Collections.Generic;

namespace GameServer
{
	using D = Dictionary<string, object>;

	public sealed partial class Server
	{
		/// <summary>Enters the player in the league with the given deck, which becomes the league deck.</summary>
		D LeagueEntry(Req r)
		{
			Player p = r.P;
			int deck = r.FI("deck_id");
			if (p.LeagueEntered) {
				throw new GameError(-1, "既にエントリーしています");
			}
			if (deck < 1 || deck > p.Decks.Count) {
				throw new GameError(-1, "デッキが正しくありません");
			}
			p.LeagueEntered = true;
			p.LeagueDeck = deck;
			p.LeagueGames = null;
			return new D();
		}
	}
}
