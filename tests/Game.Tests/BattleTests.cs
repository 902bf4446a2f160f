/*
 * End-to-end tests of the battle screens that drive the game through player: Send posts a message
 * to a named object, Until reports whether the named scene came up, Wait lets frames pass, and
 * Dump gives the text of an object tree to assert on. BattleEvent reaches the event list from the
 * battle menu. Play starts a game against a list's first opponent and skips it. PlayEvent adds the
 * event-only result screen and the return to the list. Each test starts at home with Home and
 * CloseInfo, and each ends by checking that no exception was counted.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : GameTest
	{
		// The battle menu (no caller in src: a link opens it), then its event row.
		void BattleEvent()
		{
			player.Send("SceneManager", "changeScene", "BattleScene");
			Assert.True(player.Until("BattleScene"));
			player.Wait(60);
			Assert.Contains("バトルイベント開催中", player.Dump("BattleScene/provider/Item2"));
			player.Send("BattleScene/provider/Item2", "click");
			Assert.True(player.Until("BattleEventScene"));
			player.Wait(60);
		}

		// Picks the first opponent, starts with the active deck (tapped twice) and skips to the end of the game.
		void Play(string list, int deck = 1)
		{
			player.Send(list + "/provider/Item0", "click");
			Assert.True(player.Until("BattleConfirmScene"));
			player.Wait(60);
			// The confirm screen must name the deck the caller expects: 1 by default, and 2 in the
			// friend battle, where the second deck was made active first.
			Assert.Contains("deck_name \"デッキ" + deck + "\"", player.Dump("BattleConfirmScene"));
			player.Send("BattleConfirmScene", "OnTap");
			player.Send("BattleConfirmScene", "OnTap");
			Assert.True(player.Until("BattleGameScene"));
			player.Wait(40);
			// Skipping jumps to the end of the game, and callers handle what follows differently:
			// an event game stops on its result screen, while a friend game goes back to its list.
			player.Send("GameSubScene", "OnSkip");
		}

		// An event game: its points are shown at the end until a tap.
		void PlayEvent()
		{
			Play("BattleEventScene");
			// Checking after 6000 frames that the scene is unchanged shows the event result does
			// not leave by itself; OnNext is the tap that returns to the event list.
			player.Wait(6000);
			Assert.Equal("BattleGameScene", Example.Player.CurrentScene());
			player.Send("BattleGameScene", "OnNext");
			Assert.True(player.Until("BattleEventScene"));
			player.Wait(60);
		}

		[Fact]
		public void AFriendBattleIsPlayedOnceAndScored()
		{
			Home();
			CloseInfo();
			// The second deck, with its 1st and 3rd batters swapped, becomes the active one.
			player.Send("HomeScene", "OnDeck");
			Assert.True(player.Until("UnitDeckScene"));
			player.Send("SGPagingView", "Next");
			SwapBatters(0, 2);
			// The deck scene is left before the friend list opens, and Play then checks that the
			// confirm screen names deck 2.
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("UnitScene"));
			player.Send("SceneManager", "friendListener");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
			player.Send("FriendScene/provider/Item2", "click");
			Assert.True(player.Until("BattleFriendScene"));
			player.Wait(60);
			Assert.Contains("Label \"監督タロウ\"", player.Dump("BattleFriendScene/provider"));
			Play("BattleFriendScene", 2);
			// Unlike an event game, a friend game comes back to its list without a tap, so Until
			// follows Play directly, here given 9000 rather than its default.
			Assert.True(player.Until("BattleFriendScene", 9000));
			player.Wait(60);
			player.Send("BattleFriendScene", "OnScorebook");
			Assert.True(player.Until("QuestHistoryScene"));
			player.Wait(60);
			string history = player.Dump("QuestHistoryScene/provider");
			Assert.Contains("Label \"VS 北高校\"", history);
			// Having no second row shows that the one battle is recorded once in the scorebook.
			Assert.DoesNotContain("Item1", history);
			// Played with the second deck: the first baseman leads off.
			TapRow("FrameScene/QuestHistoryScene/provider/Item0");
			Assert.True(player.Until("QuestHistoryLogScene"));
			Assert.Contains("title \"[一] 大野 拓海\"", player.Dump("FrameScene/QuestHistoryLogScene/scorebook/list1/Item0"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnEventBattleGivesPointsForTheRanking()
		{
			Home();
			CloseInfo();
			BattleEvent();
			// At full strength, OnHeal gives only the already-full message, and OK closes it
			// without a refill.
			Assert.Contains("label \"5/5\"", player.Dump("BattleEventScene/strength"));
			player.Send("BattleEventScene", "OnHeal");
			player.Wait(10);
			Assert.Contains("スタミナはすでに満タンです。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			PlayEvent();
			// One event game costs one point of strength, so 5/5 becomes 4/5.
			Assert.Contains("label \"4/5\"", player.Dump("BattleEventScene/strength"));

			player.Send("BattleEventScene", "OnRanking");
			Assert.True(player.Until("BattleEventRankingScene"));
			player.Wait(60);
			// The rookie rank must be followed by a point line of 10, 40 or 100; any of the three
			// totals passes.
			Assert.Matches("label \"ルーキー\"\n *point \"(10|40|100)pt\"", player.Dump("BattleEventRankingScene/provider"));
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("BattleEventScene"));
			player.Wait(60);
			player.Send("BattleEventScene", "OnScorebook");
			Assert.True(player.Until("QuestHistoryScene"));
			player.Wait(60);
			string history = player.Dump("QuestHistoryScene/provider");
			Assert.Contains("Item0", history);
			Assert.DoesNotContain("Item1", history);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void NoEventStrengthStopsTheBattleUntilHealed()
		{
			Home();
			CloseInfo();
			BattleEvent();
			// Five event games use up the five points of strength the event list showed before the
			// first game.
			for (int i = 0; i < 5; i++)
			{
				PlayEvent();
			}
			Assert.Contains("label \"0/5\"", player.Dump("BattleEventScene/strength"));
			player.Send("BattleEventScene/provider/Item0", "click");
			player.Wait(10);
			Assert.Contains("対戦に必要なスタミナが足りません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			// At zero strength, a tap on an opponent gives only a message, and after OK the event
			// list is still the current scene.
			Assert.Equal("BattleEventScene", Example.Player.CurrentScene());

			player.Send("BattleEventScene", "OnHeal");
			player.Wait(10);
			// With strength empty, the refill offer appears instead of the full-strength notice,
			// and OK accepts it.
			Assert.DoesNotContain("満タン", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("label \"5/5\"", player.Dump("BattleEventScene/strength"));
			// The refill is paid from the premium count shown in the header, which must then read
			// 90.
			Assert.Contains("Premium \"90\"", player.Dump("FrameScene"));

			// The server holds the refill: the event page shows it when opened again.
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene"));
			BattleEvent();
			Assert.Contains("label \"5/5\"", player.Dump("BattleEventScene/strength"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
