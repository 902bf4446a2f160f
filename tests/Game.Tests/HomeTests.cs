using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HomeTests : GameTest
	{
		// At home after the first visit's login stamp and info window.
		void AtHome()
		{
			Home();
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		// The jackpot's tap as the home scene binds it (its onClick runs HomeScene.OnJackpot).
		void TapJackpot()
		{
			HomeScene home = (HomeScene)UnityEngine.Object.FindObjectOfType(typeof(HomeScene));
			GameObject.Find("FrameScene/HomeScene/jackpot").GetComponent<SGTapObject>().onClick = new EventDelegate(home.OnJackpot);
			player.Send("FrameScene/HomeScene/jackpot", "OnClick");
		}

		[Fact]
		public void HomeShowsTheDeckAndBadgesThenTheStampTheInfoAndTheNavigator()
		{
			Home();
			player.Wait(30);
			string home = player.Dump("HomeScene");
			Assert.Contains("Name \"長谷川 俊\"", home);
			Assert.Contains("league_label \"リーグ戦開催中！\"", home);
			Assert.Contains("mail_btn\n    Badge\n    Badge\n      Label \"2\"", home);
			Assert.Contains("mission_btn\n    Badge\n    Badge\n      Label \"!\"", home);
			string screen = player.Dump("FrameScene");
			Assert.Contains("LoginStamp", screen);
			Assert.Contains("Stamp1", screen);
			Assert.DoesNotContain("SGWebView", screen);

			player.Wait(300);
			screen = player.Dump("FrameScene");
			Assert.DoesNotContain("LoginStamp", screen);
			Assert.Contains("SGWebView", player.Dump("Root"));
			Assert.Contains("message \"今日も元気に試合しよう\"", player.Dump("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);

			// Later the same day there is no stamp: Home goes straight to the info.
			Login();
			player.Wait(30);
			Assert.DoesNotContain("LoginStamp", player.Dump("FrameScene"));
			Assert.Contains("SGWebView", player.Dump("Root"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void HomeButtonsAndFooterOpenTheirScreensAndBackReturns()
		{
			AtHome();
			foreach (string[] b in new[] {
				new[] { "HomeScene", "OnTounament", "QuestScene" }, new[] { "HomeScene", "OnLeague", "LeagueScene" },
				new[] { "HomeScene", "OnMail", "MailScene" }, new[] { "HomeScene", "OnMission", "MissionScene" },
				new[] { "HomeScene", "OnShop", "ShopScene" }, new[] { "HomeScene", "OnExtra", "ExtraScene" },
				new[] { "SceneManager", "gachaListener", "GachaScene" }, new[] { "SceneManager", "questListener", "QuestScene" },
				new[] { "SceneManager", "unitListener", "UnitScene" }, new[] { "SceneManager", "shopListener", "ShopScene" },
				new[] { "SceneManager", "extraListener", "ExtraScene" }, new[] { "SceneManager", "friendListener", "FriendScene" } })
			{
				player.Send(b[0], b[1]);
				Assert.True(player.Until(b[2], 600), b[1]);
				player.Wait(60);
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("HomeScene", 600), b[1] + " back");
				player.Wait(30);
			}

			// The deck goes back through the unit menu.
			player.Send("HomeScene", "OnDeck");
			Assert.True(player.Until("UnitDeckScene", 600));
			player.Wait(60);
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("UnitScene", 600));
			player.Wait(60);
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("HomeScene", 600));

			player.Wait(30);
			player.Send("HomeScene", "OnInfo");
			player.Wait(40);
			Assert.Contains("SGWebView", player.Dump("Root"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheJackpotStopsOnTheServersPrizeAndCreditsIt()
		{
			AtHome();
			Assert.Contains("Coin \"3000\"", player.Dump("FrameScene"));
			TapJackpot();
			Assert.True(player.Until("JackpotScene", 600));
			player.Wait(30);
			Assert.Contains("label \"スタートを押してね\"", player.Dump("JackpotScene"));

			player.Send("JackpotScene", "WheelStart");
			player.Wait(60);
			Assert.Contains("label \"ストップで止めよう\"", player.Dump("JackpotScene"));
			player.Send("JackpotScene", "WheelStop");
			string stopping = player.Dump("JackpotScene");
			Assert.Contains("label \"どこで止まるかな？\"", stopping);
			Assert.DoesNotContain("Btn2", stopping);
			player.Wait(300);

			// The server's prize was 500 coins, slot 0 of the eight: the wheel rests with it under the pointer.
			string jackpot = player.Dump("JackpotScene");
			Assert.Contains("label \"おめでとう！\"", jackpot);
			Assert.Contains("GetLabel \"500\"", jackpot);
			float z = GameObject.Find("FrameScene/JackpotScene/jackpot/Jackpot/wheelcon/wheel").transform.localEulerAngles.z;
			Assert.Equal(0f, Math.Min(z, 360 - z), 0.01f);
			Assert.Contains("Coin \"3500\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheJackpotTapIsDisabledUntilTheCountdownEnds()
		{
			AtHome();
			Assert.DoesNotContain("jackpot_label", player.Dump("HomeScene"));
			TapJackpot();
			Assert.True(player.Until("JackpotScene", 600));
			player.Wait(60);
			// Home again, as the wheel scene's button does (it has no header or back button).
			player.Send("SceneManager", "HomeScene");
			Assert.True(player.Until("HomeScene", 600));
			player.Wait(30);
			Assert.Matches("jackpot_label \"0[78]:[0-5][0-9]:[0-5][0-9]\"", player.Dump("HomeScene"));
			string coin = player.Dump("Coin");

			TapJackpot();
			player.Wait(60);
			Assert.Equal("HomeScene", Example.Player.CurrentScene());
			Assert.Equal(coin, player.Dump("Coin"));

			// The server holds the next play time: after a restart the countdown is still there.
			Login();
			player.Wait(30);
			Assert.Matches("jackpot_label \"0[78]:[0-5][0-9]:[0-5][0-9]\"", player.Dump("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
