using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MailTests : GameTest
	{
		// At home after the first visit's login stamp and info window.
		void AtHome()
		{
			Home();
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		// A tap on the list row that shows this title.
		void TapRow(string list, string title)
		{
			foreach (UILabel label in GameObject.Find(list).GetComponentsInChildren<UILabel>(true))
			{
				if (label.text == title)
				{
					label.transform.parent.gameObject.SendMessage("click");
					Engine.Step();
					return;
				}
			}
			throw new ArgumentException("no row " + title);
		}

		[Fact]
		public void ReceivingAPresentCreditsItAndTheBadgeFollows()
		{
			AtHome();
			Assert.Contains("Coin \"3000\"", player.Dump("FrameScene"));
			player.Send("HomeScene", "OnMail");
			Assert.True(player.Until("MailScene", 600));
			player.Wait(30);
			string mail = player.Dump("MailScene");
			Assert.Contains("Label \"はじめてのプレゼント\"", mail);
			Assert.Contains("Label \"ログインボーナス 1日目\"", mail);

			TapRow("FrameScene/MailScene/provider", "ログインボーナス 1日目");
			player.Wait(30);
			Assert.Contains("title_label \"ログインボーナス 1日目\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			player.Wait(60);
			mail = player.Dump("MailScene");
			Assert.Contains("Label \"はじめてのプレゼント\"", mail);
			Assert.DoesNotContain("ログインボーナス 1日目", mail);
			Assert.Contains("Coin \"3500\"", player.Dump("FrameScene"));

			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("HomeScene", 600));
			player.Wait(30);
			Assert.Contains("mail_btn\n    Badge\n    Badge\n      Label \"1\"", player.Dump("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);

			// The server has credited it: after a restart the coins and the one present left stay.
			Login();
			player.Wait(30);
			Assert.Contains("Coin \"3500\"", player.Dump("FrameScene"));
			Assert.Contains("mail_btn\n    Badge\n    Badge\n      Label \"1\"", player.Dump("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ReceiveAllEmptiesTheInboxAndAnEmptyInboxGoesBack()
		{
			AtHome();
			player.Send("HomeScene", "OnMail");
			Assert.True(player.Until("MailScene", 600));
			player.Wait(30);
			player.Send("MailScene", "ReceiveAll");
			player.Wait(30);
			Assert.Contains("title_label \"一括受け取り\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("body_label \"2件のプレゼントを受け取りました\"", player.Dump("Root"));
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3500\"", header);
			Assert.Contains("Premium \"150\"", header);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("body_label \"プレゼントはありません。\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene", 600));
			player.Wait(30);
			Assert.DoesNotContain("mail_btn\n    Badge\n    Badge", player.Dump("HomeScene"));

			// The inbox is empty now: the no-list window, and its OK goes back home.
			player.Send("HomeScene", "OnMail");
			Assert.True(player.Until("MailScene", 600));
			player.Wait(30);
			Assert.Contains("body_label \"プレゼントはありません。\"", player.Dump("Root"));
			Assert.DoesNotContain("Item0", player.Dump("MailScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene", 600));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ReceivingAMissionRewardCreditsItAndAReceivedOneOnlyGoesBack()
		{
			AtHome();
			player.Send("HomeScene", "OnMission");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			TapRow("FrameScene/MissionScene/provider", "今日のログイン");
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			Assert.Contains("Btn\n      Label \"受け取る\"", player.Dump("MissionDetailScene"));
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			Assert.Contains("Count \"×300\"", player.Dump("Root"));
			Assert.Contains("Coin \"3300\"", player.Dump("FrameScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			Assert.DoesNotContain("今日のログイン", player.Dump("MissionScene"));

			// The received list: the mission there only offers back.
			player.Send("MissionScene", "OnClick");
			player.Wait(30);
			Assert.True(player.Until("MissionScene", 600));
			string received = player.Dump("MissionScene");
			Assert.Contains("btn\n    Label \"進行中のミッション\"", received);
			Assert.Contains("Title \"今日のログイン\"", received);
			TapRow("FrameScene/MissionScene/provider", "今日のログイン");
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			Assert.Contains("Btn\n      Label \"戻る\"", player.Dump("MissionDetailScene"));
			player.Send("MissionDetailScene", "OnSelect");
			Assert.True(player.Until("MissionScene", 600));
			Assert.Contains("Coin \"3300\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnUnclearedMissionFollowsItsLink()
		{
			AtHome();
			player.Send("HomeScene", "OnMission");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			TapRow("FrameScene/MissionScene/provider", "はじめての大会");
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			Assert.Contains("Btn\n      Label \"大会へ\"", player.Dump("MissionDetailScene"));
			player.Send("MissionDetailScene", "OnSelect");
			Assert.True(player.Until("QuestScene", 600));

			// The review mission: the review page opens and the mission is then cleared and can be received.
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene", 600));
			player.Send("HomeScene", "OnMission");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			TapRow("FrameScene/MissionScene/provider", "レビューを書こう");
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			Assert.Contains("Btn\n      Label \"レビュー\"", player.Dump("MissionDetailScene"));
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			TapRow("FrameScene/MissionScene/provider", "レビューを書こう");
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			Assert.Contains("Btn\n      Label \"受け取る\"", player.Dump("MissionDetailScene"));
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			Assert.Contains("Premium \"105\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnUnclearedMissionOpensItsServerPathOrWebAddress()
		{
			AtHome();
			player.Send("HomeScene", "OnMission");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			// The Debug output, where the opened addresses are logged.
			TextWriter error = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				foreach (string[] m in new[] { new[] { "イベントを見よう", "イベントへ" }, new[] { "公式サイトを見よう", "サイトへ" } })
				{
					TapRow("FrameScene/MissionScene/provider", m[0]);
					Assert.True(player.Until("MissionDetailScene", 600));
					player.Wait(30);
					Assert.Contains("Btn\n      Label \"" + m[1] + "\"", player.Dump("MissionDetailScene"));
					player.Send("MissionDetailScene", "OnSelect");
					player.Wait(30);
					Assert.Equal("MissionDetailScene", Example.Player.CurrentScene());
					player.Send("SceneManager", "backScene");
					Assert.True(player.Until("MissionScene", 600));
					player.Wait(30);
				}
			}
			finally
			{
				Console.SetError(error);
			}
			string sk = (string)SingletonMonoBehaviour<DataManager>.Instance.getMemory("sk");
			Assert.Contains("OpenURL https://app.bc2.example//webview/event?sk=" + sk + "&form_key=", log.ToString());
			Assert.Contains("OpenURL https://portal.example/news\n", log.ToString());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ACampaignCodeGivesItsRewardAndAWrongOneIsRefused()
		{
			AtHome();
			player.Send("HomeScene", "OnExtra");
			Assert.True(player.Until("ExtraScene", 600));
			player.Wait(30);
			TapRow("FrameScene/ExtraScene/provider", "オプション");
			Assert.True(player.Until("OptionScene", 600));
			player.Send("OptionScene", "OnSerialcode");
			Assert.True(player.Until("CampaignScene", 600));
			player.Wait(30);
			string list = player.Dump("CampaignScene");
			Assert.Contains("Title \"スタートダッシュ\"", list);
			Assert.Contains("Title \"応援ありがとう\"", list);

			TapRow("FrameScene/CampaignScene/provider", "スタートダッシュ");
			Assert.True(player.Until("CampaignDetailScene", 600));
			player.Input("FrameScene/CampaignDetailScene/input", "WRONG");
			player.Send("CampaignDetailScene", "OnSubmit");
			player.Wait(30);
			Assert.Contains("body_label \"シリアルコードが正しくありません\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("Premium \"100\"", player.Dump("FrameScene"));

			player.Input("FrameScene/CampaignDetailScene/input", "bc2start");
			player.Send("CampaignDetailScene", "OnSubmit");
			player.Wait(30);
			Assert.Contains("Count \"×30\"", player.Dump("Root"));
			Assert.Contains("Premium \"130\"", player.Dump("FrameScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("CampaignScene", 600));
			player.Wait(30);
			list = player.Dump("CampaignScene");
			Assert.DoesNotContain("スタートダッシュ", list);
			Assert.Contains("Title \"応援ありがとう\"", list);

			// The last campaign: then there are none, and the list gives the no-list window.
			TapRow("FrameScene/CampaignScene/provider", "応援ありがとう");
			Assert.True(player.Until("CampaignDetailScene", 600));
			player.Input("FrameScene/CampaignDetailScene/input", "THANKYOU");
			player.Send("CampaignDetailScene", "OnSubmit");
			player.Wait(30);
			Assert.Contains("Coin \"8000\"", player.Dump("FrameScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("CampaignScene", 600));
			player.Wait(30);
			player.Send("SceneManager", "extraListener");
			Assert.True(player.Until("ExtraScene", 600));
			player.Wait(30);
			TapRow("FrameScene/ExtraScene/provider", "オプション");
			Assert.True(player.Until("OptionScene", 600));
			player.Send("OptionScene", "OnSerialcode");
			Assert.True(player.Until("CampaignScene", 600));
			player.Wait(30);
			Assert.Contains("body_label \"開催中のキャンペーンはありません。\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("OptionScene", 600));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
