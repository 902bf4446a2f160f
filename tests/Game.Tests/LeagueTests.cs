using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LeagueTests : GameTest
	{
		// Home, past the login stamp and the info window, then the league button.
		private void League()
		{
			// The 300 wait lets the login stamp and the info window pass before OnLeague is sent.
			player.Wait(300);
			player.Send("HomeScene", "OnLeague");
			Assert.True(player.Until("LeagueScene"));
			player.Wait(30);
		}

		// The entry button, its confirmation and the completion window; LeagueScene loads again.
		private void Enter()
		{
			player.Send("LeagueEntrySubScene", "OnEntry");
			player.Wait(10);
			// Two windows appear in turn: the confirmation, then the completion message after the
			// entry request returns; the second OK reloads LeagueScene, which the Until then waits
			// for.
			Assert.Contains("リーグにエントリーしますか?", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("エントリーが完了しました。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(60);
			Assert.True(player.Until("LeagueScene"));
			player.Wait(30);
		}

		/// <summary>
		/// A row click, then the scene it should open; the extra wait gives the new scene time
		/// before callers dump it.
		/// </summary>
		private void Tap(string item, string scene)
		{
			player.Send(item, "click");
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		/// <summary>
		/// The short wait before Until matters when the expected scene is the one already showing,
		/// as with LeagueRecordScene after OnChange has reloaded it; without it, Until could pass
		/// before the back step starts.
		/// </summary>
		private void Back(string scene)
		{
			player.Send("SceneManager", "backScene");
			player.Wait(5);
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		[Fact]
		public void EntryThenTheLeagueDeckIsSavedOnLeaving()
		{
			Home();
			League();
			// entry_btn appears only on the page of a player who has not entered;
			// ALeagueThatCannotLoadGoesBack checks that it is absent when the load fails.
			Assert.Contains("entry_btn", player.Dump("LeagueScene"));
			Enter();
			string top = player.Dump("FrameScene/LeagueScene/Top");
			Assert.Contains("Name \"ルーキーリーグ\"", top);
			Assert.Contains("Name \"第1週\"", top);
			Assert.Contains("deck_name \"リーグ\"", top);

			player.Send("LeagueScene", "OnHelp");
			player.Wait(60);
			player.Send("SGWindow", "OnOk");
			player.Send("LeagueScene", "OnReward");
			Assert.Contains("entered", player.Dump("FrameScene/LeagueScene/Entry"));
			player.Send("LeagueScene", "OnTop");

			// Next pages the deck scroller from the league deck to deck 2; leaving through
			// firstListener then saves the choice and shows the changed-deck window before home.
			player.Send("FrameScene/LeagueScene/Top/deck_component/sv", "Next");
			Assert.Contains("deck_name \"デッキ2\"", player.Dump("FrameScene/LeagueScene/Top"));
			player.Send("SceneManager", "firstListener");
			player.Wait(30);
			Assert.Contains("リーグ用デッキを変更しました。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene"));

			// Started again: the league deck is the second page.
			Login();
			League();
			Assert.Contains("deck_name \"リーグ\"", player.Dump("FrameScene/LeagueScene/Top"));
			player.Send("FrameScene/LeagueScene/Top/deck_component/sv", "Prev");
			Assert.Contains("deck_name \"デッキ1\"", player.Dump("FrameScene/LeagueScene/Top"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ScheduleToAPlayedGamesScorebookAndAUnit()
		{
			Home();
			League();
			Enter();
			player.Send("LeagueTopSubScene", "OnSchedule");
			Assert.True(player.Until("LeagueGameListScene"));
			player.Wait(30);
			string list = player.Dump("LeagueGameListScene");
			Assert.Contains("title \"VS 南工業\"", list);
			Assert.Contains("sub \"試合終了 1 - 4\"", list);
			Assert.Contains("title \"VS 山手実業\"", list);

			// An unplayed game against a computer team opens no user page.
			player.Send("FrameScene/LeagueGameListScene/sub/provider/Item3", "click");
			// The click on the unplayed game leaves the list showing, which is checked through
			// CurrentScene rather than Until.
			player.Wait(30);
			Assert.Equal("LeagueGameListScene", Example.Player.CurrentScene());

			Tap("FrameScene/LeagueGameListScene/sub/provider/Item0", "LeagueGameDetailScene");
			string book = player.Dump("LeagueGameDetailScene");
			Assert.Contains("name1 \"ルーキーチーム\"", book);
			Assert.Contains("name2 \"南工業\"", book);
			Assert.Contains("title \"[投] 本田 剛\"", book);
			Assert.Contains("T \"4\"", book);

			// Item8 of the first scorebook list is the player row whose title matches the one
			// checked above; it opens that unit's page.
			player.Send("FrameScene/LeagueGameDetailScene/scorebook/list1/Item8", "OnClick");
			player.Wait(60);
			Assert.Contains("title \"[投] 本田 剛\"", player.Dump("LeagueGameUnitScene"));
			// Three backs unwind the unit page, the scorebook and the game list in the reverse of
			// the order they were opened.
			Back("LeagueGameDetailScene");
			Back("LeagueGameListScene");
			Back("LeagueScene");
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void RecordsAndRankings()
		{
			Home();
			League();
			Enter();
			player.Send("LeagueTopSubScene", "OnRecord");
			Assert.True(player.Until("LeagueRecordScene"));
			player.Wait(30);
			string weekly = player.Dump("LeagueRecordScene");
			Assert.Contains("title \"第1週\"", weekly);
			Assert.Contains("lose \"3\"", weekly);
			Assert.DoesNotContain("Right", weekly);
			// OnChange switches the weekly record to the totals by reloading the same scene, so
			// the Back that follows also targets LeagueRecordScene.
			player.Send("LeagueRecordScene", "OnChange");
			player.Wait(5);
			Assert.True(player.Until("LeagueRecordScene"));
			player.Wait(30);
			Assert.Contains("title \"通算成績\"", player.Dump("LeagueRecordScene"));
			Back("LeagueRecordScene");

			// The week's games, one date a page.
			player.Send("LeagueRecordSummary", "OnGameList");
			Assert.True(player.Until("LeagueGameListScene"));
			player.Wait(30);
			Assert.Contains("date \"第1節\"", player.Dump("FrameScene/LeagueGameListScene/nav"));
			// OnNext on the nav moves the list to the second match day, one date per page.
			player.Send("FrameScene/LeagueGameListScene/nav", "OnNext");
			player.Wait(30);
			string day2 = player.Dump("LeagueGameListScene");
			Assert.Contains("date \"第2節\"", day2);
			Assert.Contains("title \"VS 東商業\"", day2);
			Back("LeagueRecordScene");

			player.Send("LeagueRecordSummary", "OnUnitRecord");
			Assert.True(player.Until("LeagueRecordUnitListScene"));
			player.Wait(30);
			Assert.Contains("title \"長谷川 俊\"", player.Dump("LeagueRecordUnitListScene"));
			player.Send("FrameScene/LeagueRecordUnitListScene/provider/Item0", "OnClick");
			Assert.True(player.Until("LeagueRecordUnitDetailScene"));
			player.Wait(30);
			string unit = player.Dump("LeagueRecordUnitDetailScene");
			Assert.Contains("nickname \"長谷川\"", unit);
			Assert.Contains("rank1 \"打率 8位\"", unit);
			Back("LeagueRecordUnitListScene");
			player.Wait(30);
			Back("LeagueRecordScene");

			// Rankings: the league, a team's page, the unit categories and one category.
			player.Send("LeagueRecordSummary", "OnRanking");
			Assert.True(player.Until("LeagueRankingScene"));
			player.Wait(30);
			string ranking = player.Dump("LeagueRankingScene");
			Assert.Contains("label \"港第一\"", ranking);
			Assert.Contains("point \"7pt\"", ranking);
			player.Send("LeagueRankingScene", "OnReward");
			player.Wait(60);
			player.Send("SGWindow", "OnOk");
			// Row 0 of the league ranking is the first-placed team, and its user page repeats rank
			// 1 and 7 points.
			Tap("FrameScene/LeagueRankingScene/provider/Item0", "LeagueUserScene");
			string user = player.Dump("FrameScene/LeagueUserScene/Top/Summary");
			Assert.Contains("Rank \"1\"", user);
			Assert.Contains("Point \"7\"", user);
			Assert.Contains("title \"港第一\"", player.Dump("title"));
			Back("LeagueRankingScene");

			player.Send("LeagueRankingScene", "OnUnitRanking");
			Assert.True(player.Until("LeagueRankingUnitScene"));
			player.Wait(60);
			string units = player.Dump("LeagueRankingUnitScene");
			Assert.Contains("title \"本塁打ランキング\"", units);
			Assert.Contains("point \"18個\"", units);
			Tap("FrameScene/LeagueRankingUnitScene/provider/Item2", "LeagueRankingUnitListScene");
			Assert.Contains("point \"18個\"", player.Dump("LeagueRankingUnitListScene"));
			Back("LeagueRankingUnitScene");
			player.Wait(30);
			Assert.Contains("title \"奪三振ランキング\"", player.Dump("LeagueRankingUnitScene"));

			// The unit records cannot load: after the error the records come back.
			Back("LeagueRankingScene");
			Back("LeagueRecordScene");
			// With the server stopped, the unit records scene opens with the error window, and its
			// OK returns to LeagueRecordScene.
			OpenWithServerDown("LeagueRecordSummary", "OnUnitRecord", "LeagueRecordUnitListScene");
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("LeagueRecordScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AComputerTeamHasNoGamesOrRecordsToList()
		{
			Home();
			League();
			Enter();
			player.Send("LeagueTopSubScene", "OnRanking");
			Assert.True(player.Until("LeagueRankingScene"));
			player.Wait(30);
			// The top-ranked team is the computer team here, so its schedule and record requests
			// each bring a notice window whose OK leaves LeagueUserScene showing.
			Tap("FrameScene/LeagueRankingScene/provider/Item0", "LeagueUserScene");

			player.Send("LeagueTopSubScene", "OnSchedule");
			Assert.True(player.Until("LeagueGameListScene"));
			player.Wait(60);
			Assert.Contains("試合履歴はありません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("LeagueUserScene"));
			player.Wait(30);

			player.Send("LeagueTopSubScene", "OnRecord");
			Assert.True(player.Until("LeagueRecordScene"));
			player.Wait(60);
			Assert.Contains("成績はまだありません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("LeagueUserScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ALeagueThatCannotLoadGoesBack()
		{
			Home();
			// The stamp is waited out and the info window is closed by hand before the server is
			// stopped.
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			OpenWithServerDown("HomeScene", "OnLeague", "LeagueScene");
			// The failed load leaves LeagueScene without its entry button, and the error window's
			// OK goes home.
			Assert.DoesNotContain("entry_btn", player.Dump("LeagueScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
