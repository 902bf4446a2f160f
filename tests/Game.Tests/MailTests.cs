/*
 * Covers the mailbox, missions and campaign codes of a player brought home through AtHome,
 * checking balances in the header's Coin and Premium dumps and the windows that open in Root. Rows
 * are found by their visible text through the local TapRow, which clicks the parent of the first
 * label that matches. Rewards are checked as sums on the starting balances of 3000 coins and 100
 * premium. Some tests restart with Login to show that the server kept the change.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MailTests : GameTest
	{
		// A tap on the list row that shows this title.
		void TapRow(string list, string title)
		{
			// The true argument includes inactive labels; the click goes to the label's direct
			// parent, which must be the row object, and one Engine.Step follows the click before
			// returning.
			foreach (UILabel label in GameObject.Find(list).GetComponentsInChildren<UILabel>(true))
			{
				if (label.text == title)
				{
					label.transform.parent.gameObject.SendMessage("click");
					Engine.Step();
					return;
				}
			}
			// When no label matches, the test fails with the title in the message instead of
			// clicking nothing.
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

			// The login bonus is received on its own: 3000 + 500 = 3500 coins, and the other
			// present stays listed.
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
			// The badge drops from 2 to 1 because one present is left.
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
			// ReceiveAll asks first; the OK then receives both presents, taking the header to 3500
			// coins and from 100 to 150 premium.
			Assert.Contains("title_label \"一括受け取り\"", player.Dump("Root"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("body_label \"2件のプレゼントを受け取りました\"", player.Dump("Root"));
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3500\"", header);
			Assert.Contains("Premium \"150\"", header);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			// With nothing left, the no-presents window opens at once, and its OK leaves the mail
			// scene for home.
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
			// The second visit shows the same window and builds no row, so no Item0 appears.
			Assert.DoesNotContain("Item0", player.Dump("MailScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene", 600));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		// The mission list, from home.
		void Missions()
		{
			player.Send("HomeScene", "OnMission");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
		}

		// A mission of the list opened: its detail, with the button it offers.
		void Mission(string title, string button)
		{
			TapRow("FrameScene/MissionScene/provider", title);
			Assert.True(player.Until("MissionDetailScene", 600));
			player.Wait(30);
			// The button label is matched through the dump's nesting, Btn with its Label one level
			// deeper, so each test checks which action the detail offers before sending OnSelect.
			Assert.Contains("Btn\n      Label \"" + button + "\"", player.Dump("MissionDetailScene"));
		}

		[Fact]
		public void ReceivingAMissionRewardCreditsItAndAReceivedOneOnlyGoesBack()
		{
			AtHome();
			Missions();
			Mission("今日のログイン", "受け取る");
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			// The reward window shows ×300 and the coins go from 3000 to 3300; the received
			// mission then drops out of the open list.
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
			// The OnClick above switched to the received list by reloading MissionScene, and its
			// button now leads back to the missions in progress.
			string received = player.Dump("MissionScene");
			Assert.Contains("btn\n    Label \"進行中のミッション\"", received);
			Assert.Contains("Title \"今日のログイン\"", received);
			Mission("今日のログイン", "戻る");
			// For a received mission, OnSelect only goes back, so the coins stay at 3300.
			player.Send("MissionDetailScene", "OnSelect");
			Assert.True(player.Until("MissionScene", 600));
			Assert.Contains("Coin \"3300\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnUnclearedMissionFollowsItsLink()
		{
			AtHome();
			Missions();
			Mission("はじめての大会", "大会へ");
			// A mission that is not cleared yet offers a link instead of a reward; this one opens
			// the quest scene.
			player.Send("MissionDetailScene", "OnSelect");
			Assert.True(player.Until("QuestScene", 600));

			// The review mission: the review page opens and the mission is then cleared and can be received.
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene", 600));
			Missions();
			Mission("レビューを書こう", "レビュー");
			// OnSelect opens the review page; after backScene the mission offers the receive
			// button, and receiving takes premium from 100 to 105.
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("MissionScene", 600));
			player.Wait(30);
			Mission("レビューを書こう", "受け取る");
			player.Send("MissionDetailScene", "OnSelect");
			player.Wait(30);
			Assert.Contains("Premium \"105\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnUnclearedMissionOpensItsServerPathOrWebAddress()
		{
			AtHome();
			Missions();
			// The Debug output, where the opened addresses are logged.
			string log = Logged(() =>
			{
				// Both missions open an address rather than a scene, so the detail scene stays
				// showing, and the addresses reach only the log that Logged captures.
				foreach (string[] m in new[] { new[] { "イベントを見よう", "イベントへ" }, new[] { "公式サイトを見よう", "サイトへ" } })
				{
					Mission(m[0], m[1]);
					player.Send("MissionDetailScene", "OnSelect");
					player.Wait(30);
					Assert.Equal("MissionDetailScene", Example.Player.CurrentScene());
					player.Send("SceneManager", "backScene");
					Assert.True(player.Until("MissionScene", 600));
					player.Wait(30);
				}
			});
			// The value stored under sk in DataManager memory is read after the steps and must
			// appear in the event address, followed by a form_key parameter; the site address must
			// end its log line with nothing appended.
			string sk = (string)SingletonMonoBehaviour<DataManager>.Instance.getMemory("sk");
			Assert.Contains("OpenURL https://app.bc2.example//webview/event?sk=" + sk + "&form_key=", log);
			Assert.Contains("OpenURL https://portal.example/news\n", log);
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
			// Input fills the code field; the wrong code brings the error window and leaves
			// premium at 100.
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
			// The right code adds 30 premium, taking it from 100 to 130, and removes its campaign
			// from the list.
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
			// The last code adds 5000 coins, taking them from 3000 to 8000.
			Assert.Contains("Coin \"8000\"", player.Dump("FrameScene"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("CampaignScene", 600));
			player.Wait(30);
			// The campaign list is reopened through Extra and Option; with no campaign left, the
			// window's OK returns to OptionScene.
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
