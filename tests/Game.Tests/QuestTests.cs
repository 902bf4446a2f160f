using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuestTests : GameTest
	{
		void Tap(string path)
		{
			player.Send(path, "click");
		}

		// From home to the deck confirmation of the first stage with the given helper row.
		void ToConfirm(int helper)
		{
			player.Send("HomeScene", "OnTounament");
			Assert.True(player.Until("QuestScene"));
			player.Send("QuestScene", "OnNormal");
			Assert.True(player.Until("QuestAreaScene"));
			Tap("FrameScene/QuestAreaScene/provider/Item0");
			Assert.True(player.Until("QuestStageScene"));
			Tap("FrameScene/QuestStageScene/provider/Item0");
			Assert.True(player.Until("QuestAssistScene"));
			Tap("FrameScene/QuestAssistScene/provider/Item" + helper);
			Assert.True(player.Until("QuestConfirmScene"));
		}

		// Taps the screen (messages, results) until the scene comes.
		void TapUntil(string scene)
		{
			for (int i = 0; i < 300 && Player.CurrentScene() != scene; i++)
			{
				player.Wait(30);
				player.Tap();
			}
			Assert.True(player.Until(scene, 1));
		}

		// The tournament started, its games skipped and tapped through to the drop slot.
		void PlayToBus()
		{
			player.Send("QuestConfirmScene", "OnExecute");
			Assert.True(player.Until("GameScene"));
			player.Send("GameSubScene", "OnSkip");
			TapUntil("QuestBusScene");
		}

		[Fact]
		public void PlayedStageShowsTheRewardsAndHomeHasThem()
		{
			Home();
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

			Login();
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3100\"", header);
			Assert.Contains("Premium \"105\"", header);
			Assert.Contains("Strength \"17/20\"", header);
			Assert.Contains("Exp \"10/101\"", header);
			Assert.Equal(12, DataManager.Instance.unit_bag.Count);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
