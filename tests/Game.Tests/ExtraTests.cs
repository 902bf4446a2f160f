/*
 * Walks the option, help, extra and support screens and checks what they show or write to the log:
 * the nickname after a rename, the pages and links each row opens, and the mail each support row
 * builds. ChangeName opens the option screen, submits a name and returns the window layer's dump
 * for the caller to check. Two tests move the server object's clock or its asset version and
 * follow the game back through login or a download. Each test ends by requiring no engine
 * exceptions.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ExtraTests : GameTest
	{
		// Option, the name change, a name typed and OK pressed: the window it shows.
		string ChangeName(string name)
		{
			Extra(1, "OptionScene");
			player.Send("OptionScene", "OnNameChange");
			Assert.True(player.Until("UserChangeNameScene"));
			player.Input("UserChangeNameScene/Bg/Input", name);
			player.Send("UserChangeNameScene", "OnBtn");
			player.Wait(10);
			// The window layer is dumped because the confirmation or the error appears there, not
			// in the name scene.
			return player.Dump("FrameScene/Root");
		}

		[Fact]
		public void ANewNameShowsInTheHeaderAndStays()
		{
			AtHome();
			// The spaces around the typed name are trimmed, so " たろう " is asked about as 「たろう」.
			Assert.Contains("body_label \"「たろう」でよろしいですか?\"", ChangeName(" たろう "));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("OptionScene"));
			Assert.Contains("Nickname \"たろう\"", player.Dump("FrameScene"));
			// Logging in again reloads the nickname from the server, which shows that it was
			// saved.
			Login();
			Assert.Contains("Nickname \"たろう\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ANameWithBracketsBracesOrALineBreakIsRefused()
		{
			AtHome();
			Assert.Contains("body_label \"使用できない文字が含まれています。\"", ChangeName("[たろう]"));
			foreach (string name in new[] { "{たろう}", "た\nろう" })
			{
				// Each OK closes the refusal and leaves the input on screen for the next name, as
				// the scene check after the loop confirms.
				player.Send("SGWindow", "OnOk");
				player.Input("UserChangeNameScene/Bg/Input", name);
				player.Send("UserChangeNameScene", "OnBtn");
				player.Wait(10);
				Assert.Contains("body_label \"使用できない文字が含まれています。\"", player.Dump("FrameScene/Root"));
			}
			player.Send("SGWindow", "OnOk");
			Assert.Equal("UserChangeNameScene", Example.Player.CurrentScene());
			Login();
			// None of the three names was kept, so the default nickname is still there after
			// login.
			Assert.Contains("Nickname \"ルーキー\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void HelpListsTheQuestionsOfEitherListAndShowsAnAnswer()
		{
			AtHome();
			Extra(2, "HelpScene");
			player.Wait(10);
			string help = player.Dump("HelpScene");
			Assert.Contains("Label \"スタミナとは？\"", help);
			Assert.Contains("Label \"よくある質問\"", help);
			// onChange swaps to the other question list, and the first list's question must then
			// be gone.
			player.Send("HelpScene", "onChange");
			Assert.True(player.Until("HelpScene"));
			player.Wait(10);
			string faq = player.Dump("HelpScene");
			Assert.Contains("Label \"引き継ぎ方法は？\"", faq);
			Assert.DoesNotContain("スタミナとは？", faq);
			player.Send("HelpScene/provider/Item1", "click");
			Assert.True(player.Until("HelpDetailScene"));
			string detail = player.Dump("HelpDetailScene");
			Assert.Contains("Title \"データが消えた\"", detail);
			Assert.Contains("Body \"お問い合わせください。\"", detail);
			player.Send("HelpDetailScene", "OnBack");
			Assert.True(player.Until("HelpScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheExtraAndOptionRowsOpenTheirPagesAndLinks()
		{
			AtHome();
			Extra(0, "ExtraScene");
			// Logged collects the log written while the steps run. The links are checked
			// afterwards by substring, so the order they were written in does not matter.
			string log = Logged(() =>
			{
				player.Wait(30);
				// This OK closes the window the extra scene opens with, before rows 4 to 6 are
				// tapped.
				player.Send("SGWindow", "OnOk");
				for (int row = 4; row <= 6; row++)
				{
					player.Send("ExtraScene/provider/Item" + row, "click");
				}
				player.Send("ExtraScene/provider/Item1", "click");
				Assert.True(player.Until("OptionScene"));
				foreach (string page in new[] { "OnTerm", "OnSettlement", "OnSCTL" })
				{
					player.Send("OptionScene", page);
					player.Wait(30);
					player.Send("SGWindow", "OnOk");
				}
			});
			// The web view prefixes end at user_id=, so any player id matches.
			foreach (string shown in new[] { "WebViewObject: would show https://app.bc2.example/info/index?user_id=", "OpenURL https://lobi.example/community",
				"OpenURL https://portal.example/", "OpenURL https://twitter.com/example_account", "would show https://app.bc2.example/webview/term?user_id=",
				"would show https://app.bc2.example/webview/settlement?user_id=", "would show https://app.bc2.example/webview/sctl?user_id=" })
			{
				Assert.Contains(shown, log);
			}
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void InReviewTheCommunitySiteAndTwitterRowsAreHidden()
		{
			// The master flag is set before home so that the extra scene is built with it.
			server.SetMaster("in_review", true);
			AtHome();
			player.Send("SceneManager", "extraListener");
			Assert.True(player.Until("ExtraScene"));
			player.Wait(30);
			string extra = player.Dump("ExtraScene");
			// Support is the last row: Item4 is absent, so the list stops at Item3, and none of
			// the hidden rows' labels appear anywhere.
			Assert.Contains("Item3\n      Label \"サポート\"", extra);
			foreach (string hidden in new[] { "Item4", "コミュニティ", "公式サイト", "公式Twitter" })
			{
				Assert.DoesNotContain(hidden, extra);
			}
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void SupportMailsCarryThePlayerAndTheDevice()
		{
			AtHome();
			Extra(3, "SupportScene");
			string log = Logged(() =>
			{
				player.Send("SupportScene", "Demand");
				player.Send("SupportScene", "Defect");
				player.Send("SupportScene", "Contact");
			});
			foreach (string subject in new[] { "ご要望", "不具合報告", "お問い合わせ" })
			{
				// Subjects are compared after percent-encoding with Uri.EscapeDataString, because
				// that is how the mailto link carries them.
				Assert.Contains("OpenURL mailto:support@mail.example?subject=" + Uri.EscapeDataString(subject) + "&body=", log);
			}
			Assert.Contains(Uri.EscapeDataString("名前: ルーキー\nユーザーID: "), log);
			// The body ends with the OS, the device model and the game version, each on its own
			// line.
			Assert.Contains(Uri.EscapeDataString("OS: Android OS 4.4.2 / API-19\n端末: Stand-in Device\nバージョン: 2.0.4\n"), log);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void HelpThatCannotLoadGoesBack()
		{
			AtHome();
			Extra(3, "SupportScene");
			// OpenWithServerDown opens Help while requests fail, and OK on the error goes back to
			// the support scene.
			OpenWithServerDown("SupportScene", "Help", "HelpScene");
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("SupportScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheDayChangeSendsThePlayerToLogInAgain()
		{
			Register();
			Start();
			Assert.True(player.Until("StartScene"));
			player.Wait(200);
			// The server's clock three seconds before the day changes (Japan time) as the player logs in.
			server.ClockOffset += 86400 - (server.Clock + 9 * 3600) % 86400 - 3;
			player.Send("StartScene", "startListener");
			Assert.True(player.Until("HomeScene"));
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			// The game counts the time to the day change on the device's own clock.
			Thread.Sleep(3500);
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("QuestScene"));
			player.Wait(10);
			Assert.Contains("body_label \"日付が変わりました。ログイン画面に戻ります。\"", player.Dump("FrameScene/Root"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("LoginScene"));
			// The message sends the player to login, which runs through to home again.
			Assert.True(player.Until("HomeScene"));
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("QuestScene"));
			player.Wait(10);
			// A login after the change brings no day-change message on the next quest visit.
			Assert.DoesNotContain("日付が変わりました", player.Dump("FrameScene/Root"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnAssetUpdateDownloadsBeforeTheNextScene()
		{
			AtHome();
			// Raising the server's asset version makes the next scene change ask for an update.
			server.BundleVersion += 1;
			ChangeName("たろう");
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("OptionScene"));
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("WindowScene"));
			player.Wait(30);
			Assert.Contains("body_label \"新しいバージョンがあります。ストアから更新してください。\"", player.Dump("FrameScene/Root"));
			// The asset host down: the download's retries run out and the error shows over it.
			server.BundlesDown = true;
			player.Send("SGWindow", "OnOk");
			// The wait lets the download's retries run out while the host is down.
			player.Wait(40);
			string windows = player.Dump("FrameScene/Root");
			Assert.Contains("Title \"ダウンロード\"", windows);
			Assert.Contains("body_label \"ダウンロードに失敗しました。電波の良い所で再度お試しください。\"", windows);
			server.BundlesDown = false;
			Assert.True(player.Until("HomeScene"));
			// Once the host is back, the download completes and the stored version "v" equals the
			// server's.
			Assert.Equal(server.BundleVersion, PlayerPrefs.GetInt("v"));
			ChangeName("じろう");
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("OptionScene"));
			player.Send("SceneManager", "firstListener");
			// With no new version, the same path goes straight home.
			Assert.True(player.Until("HomeScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
