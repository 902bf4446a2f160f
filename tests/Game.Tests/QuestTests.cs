using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuestTests : GameTest
	{
		// The tournament started, then the game closed: the next start offers it again.
		void LeaveInProgress()
		{
			ToConfirm(0);
			player.Send("QuestConfirmScene", "OnExecute");
			Assert.True(player.Until("QuestReadyScene"));
			StartInProgress();
		}

		// The game started again with a tournament in progress: the retry/destroy window.
		void StartInProgress()
		{
			TapStart();
			for (int i = 0; i < 120 && !player.Dump("sgwindow").Contains("破棄する"); i++)
			{
				player.Wait(10);
			}
			Assert.Contains("途中のクエストがあります。再開しますか?", player.Dump("sgwindow"));
		}

		// The tournament left in progress destroyed at the start.
		void Destroy()
		{
			LeaveInProgress();
			player.Send("SGWindow", "OnNg");
			Assert.True(player.Until("HomeScene"));
		}

		[Fact]
		public void PlayedStageShowsTheRewardsAndHomeHasThem()
		{
			Home();
			// Only what can be played is listed: the second area and stage open later.
			Assert.DoesNotContain("県大会", ToStages());
			Assert.DoesNotContain("準決勝", player.Dump("QuestStageScene"));
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene"));
			ToConfirm(1);
			string confirm = player.Dump("QuestConfirmScene");
			Assert.Contains("Title \"一回戦\"", confirm);
			Assert.Contains("Label \"デッキ1\"", confirm);
			PlayToBus();
			player.Wait(120);
			player.Send("FrameScene/QuestBusScene/bus/slot/stop_button", "OnPress", "true");
			player.Wait(300);
			Assert.Contains("result_label \"岡田 海斗\"", player.Dump("QuestBusScene"));
			player.Send("QuestBusScene", "OnNext");
			Assert.True(player.Until("QuestResultScene"));
			player.Wait(120);
			string user = player.Dump("FrameScene/QuestResultScene/result_user");
			Assert.Contains("title_label \"一回戦\"", user);
			Assert.Contains("exp_label \"+10\"", user);
			Assert.Contains("coin_label \"+100\"", user);
			Assert.Contains("premium_label \"+5\"", user);
			player.Send("QuestResultScene", "OnNext");
			player.Wait(300);
			Assert.Contains("level \"Lv7\"", player.Dump("FrameScene/QuestResultScene/result_unit"));
			// The helper was not a friend yet: the friend frame offers a request.
			player.Send("QuestResultScene", "OnNext");
			player.Wait(60);
			Assert.Contains("name_label \"野球ハナコ\"", player.Dump("FrameScene/QuestResultScene/result_friend"));
			Assert.Contains("このユーザーにフレンド申請しますか?", player.Dump("sgwindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("フレンド申請を送りました。", player.Dump("sgwindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("QuestScene"));
			player.Send("QuestScene", "OnNormal");
			Assert.True(player.Until("QuestAreaScene"));
			TapRow("FrameScene/QuestAreaScene/provider/Item0");
			Assert.True(player.Until("QuestStageScene"));
			Assert.Contains("label \"準決勝\"", player.Dump("QuestStageScene"));

			Login();
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3100\"", header);
			Assert.Contains("Premium \"105\"", header);
			Assert.Contains("Strength \"17/20\"", header);
			Assert.Contains("Exp \"10/101\"", header);
			Assert.Equal(12, DataManager.Instance.unit_bag.Count);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void QuestLeftInProgressIsRetriedOrDestroyedAtTheStart()
		{
			Home();
			LeaveInProgress();
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("QuestReadyScene"));
			Assert.Contains("Label \"北高校\"", player.Dump("FrameScene/QuestReadyScene/Deck"));
			Assert.Equal(1, PlayerPrefs.GetInt("tmp_step"));
			StartInProgress();
			player.Send("SGWindow", "OnNg");
			Assert.True(player.Until("HomeScene"));
			Assert.False(PlayerPrefs.HasKey("tmp_step"));
			Assert.Contains("Strength \"17/20\"", player.Dump("FrameScene"));
			// Destroyed on the server too: the next start goes home at once.
			Login();
			Assert.DoesNotContain("破棄する", player.Dump("sgwindow"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void StageCostingMoreThanTheStrengthOffersTheHeal()
		{
			Home();
			for (int i = 0; i < 6; i++)
			{
				Destroy();
			}
			Assert.Contains("Strength \"2/20\"", player.Dump("FrameScene"));
			ToStages();
			TapRow("FrameScene/QuestStageScene/provider/Item0");
			Assert.Contains("スタミナが足りません。", player.Dump("sgwindow"));
			Assert.True(player.Until("QuestStageScene", 1));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			string header = player.Dump("FrameScene");
			Assert.Contains("Strength \"20/20\"", header);
			Assert.Contains("Premium \"90\"", header);
			TapRow("FrameScene/QuestStageScene/provider/Item0");
			Assert.True(player.Until("QuestAssistScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ScorebookShowsTheGameAndItsPlayers()
		{
			Home();
			Destroy();
			player.Send("HomeScene", "OnTounament");
			Assert.True(player.Until("QuestScene"));
			player.Send("QuestScene", "OnScorebook");
			Assert.True(player.Until("QuestHistoryScene"));
			string list = player.Dump("QuestHistoryScene");
			Assert.Contains("Label \"VS 北高校\"", list);
			Assert.Contains("Sub \"7 - 1\"", list);
			TapRow("FrameScene/QuestHistoryScene/provider/Item0");
			Assert.True(player.Until("QuestHistoryLogScene"));
			string book = player.Dump("QuestHistoryLogScene");
			Assert.Contains("name1 \"ルーキー\"", book);
			Assert.Contains("name2 \"北高校\"", book);
			Assert.Contains("T \"7\"", book);
			Assert.Contains("title \"[一] 大野 拓海\"", book);
			player.Wait(30);
			TapRow("FrameScene/QuestHistoryLogScene/scorebook/list1/Item2");
			// Attached over the scorebook.
			player.Wait(60);
			Assert.Contains("title \"[一] 大野 拓海\"", player.Dump("QuestHistoryUnitScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BagOverItsLimitLeadsToTheLimitScene()
		{
			server.SetStartForTest("bag_limit", 11);
			Home();
			// Exactly at the limit: the quests open.
			WinFirstStage();
			// The dropped unit is the twelfth.
			Assert.True(player.Until("UnitLimitOverScene"));
			Assert.Contains("title \"限界突破\"", player.Dump("FrameScene/title"));
			Assert.Equal(12, DataManager.Instance.unit_bag.Count);
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene"));
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("UnitLimitOverScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		// From the quests, the semifinal (the second stage) started with the first helper.
		void PlaySemifinal()
		{
			player.Send("QuestScene", "OnNormal");
			Assert.True(player.Until("QuestAreaScene"));
			TapRow("FrameScene/QuestAreaScene/provider/Item0");
			Assert.True(player.Until("QuestStageScene"));
			TapRow("FrameScene/QuestStageScene/provider/Item1");
			Assert.True(player.Until("QuestAssistScene"));
			TapRow("FrameScene/QuestAssistScene/provider/Item0");
			Assert.True(player.Until("QuestConfirmScene"));
			player.Send("QuestConfirmScene", "OnExecute");
			Assert.True(player.Until("GameScene"));
			player.Send("GameSubScene", "OnSkip");
		}

		[Fact]
		public void ResumeContinuesFromTheSavedRound()
		{
			Home();
			WinFirstStage();
			Assert.True(player.Until("QuestScene"));
			// The semifinal has two rounds; the seeded games lose the first round twice, and a
			// lost game ends the tournament.
			PlaySemifinal();
			TapUntil("QuestScene");
			PlaySemifinal();
			TapUntil("QuestScene");
			// The third try wins the first round; the game closes before the second.
			PlaySemifinal();
			TapUntil("QuestReadyScene");
			Assert.Equal(2, PlayerPrefs.GetInt("tmp_step"));
			StartInProgress();
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("QuestReadyScene"));
			Assert.Contains("Label \"東商業\"", player.Dump("FrameScene/QuestReadyScene/Deck"));
			Assert.True(player.Until("GameScene"));
			player.Send("GameSubScene", "OnSkip");
			// The won final brings its opponent's ending, though a team never met is listed before it.
			for (int i = 0; i < 300 && !player.Dump("FrameScene").Contains("Body \"優勝おめでとう！\""); i++)
			{
				player.Wait(30);
			}
			Assert.Contains("Body \"優勝おめでとう！\"", player.Dump("FrameScene"));
			TapUntil("QuestBusScene");
			Assert.False(PlayerPrefs.HasKey("tmp_step"));
			// Exp: the first stage 10, the semifinal 20 and half of that for each lost try.
			Assert.Contains("Exp \"50/101\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
