using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Starts the server stand-in on a free port, points the game at it and gives each test a fresh
	// PlayerPrefs file; the game itself starts through the example's Player, as from the console.
	public abstract class GameTest : IDisposable
	{
		protected readonly GameServer.Server server;
		protected readonly string prefs = Path.GetTempFileName();
		protected Player player;

		protected GameTest()
		{
			File.Delete(prefs);
			server = GameServer.Server.Start(0);
			Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + server.Port);
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		}

		// A new start of the game on the same device: the PlayerPrefs file stays.
		protected void Start()
		{
			player = new Player();
		}

		// A new player: Start, the prologue and the first download, to the first quest area.
		protected void Register()
		{
			TapStart();
			Assert.True(player.Until("PrologueMovieScene"));
			player.Send("PrologueMovieScene", "OnTap");
			Assert.True(player.Until("FirstDownloadScene"));
			player.Wait(900);
			player.Send("FirstDownloadScene", "OnFinish");
			Assert.True(player.Until("QuestAreaScene"));
		}

		// The game started again on this device, logging in to the home screen.
		protected void Login()
		{
			TapStart();
			Assert.True(player.Until("HomeScene"));
		}

		// The game started, Start tapped once the warning has played.
		protected void TapStart()
		{
			Start();
			Assert.True(player.Until("StartScene"));
			player.Wait(200);
			player.Send("StartScene", "startListener");
		}

		// A registered player at home, as most jobs begin.
		protected void Home()
		{
			Register();
			Login();
		}

		// The day's info window, which the first visit home shows after the login stamp, closed.
		protected void CloseInfo()
		{
			for (int i = 0; i < 20 && !player.Dump("FrameScene/Root").Contains("SGWebView"); i++)
			{
				player.Wait(30);
			}
			Assert.Contains("SGWebView", player.Dump("FrameScene/Root"));
			player.Wait(30);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		// At home, a new player or one logging in again, with the info window closed.
		protected void AtHome(bool register = true)
		{
			if (register)
			{
				Register();
			}
			Login();
			CloseInfo();
		}

		// The footer's Extra menu, then a row of it (1 is Option).
		protected void Extra(int row, string scene)
		{
			player.Send("SceneManager", "extraListener");
			Assert.True(player.Until("ExtraScene"));
			player.Wait(30);
			player.Send("ExtraScene/provider/Item" + row, "click");
			Assert.True(player.Until(scene));
		}

		// Everything in the mail received, from home.
		protected void ReceivePresents()
		{
			player.Send("HomeScene", "OnMail");
			Assert.True(player.Until("MailScene"));
			player.Wait(30);
			player.Send("MailScene", "ReceiveAll");
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		// A tap on a list row.
		protected void TapRow(string path)
		{
			player.Send(path, "click");
		}

		// On the deck screen, two rows of the batting order swapped, back to the deck.
		protected void SwapBatters(int first, int second)
		{
			player.Send("UnitDeckScene", "OnChangeSort");
			Assert.True(player.Until("UnitDeckSortScene"));
			foreach (int row in new[] { first, second })
			{
				TapRow("FrameScene/UnitDeckSortScene/provider/Item" + row);
				player.Wait(15);
			}
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("UnitDeckScene"));
		}

		// The server down, the tap that opens the scene: its request fails with the error window.
		protected void OpenWithServerDown(string target, string method, string scene)
		{
			server.Stop();
			player.Send(target, method);
			Assert.True(player.Until(scene));
			player.Wait(10);
			Assert.Contains("title_label \"エラー\"", player.Dump("FrameScene/Root"));
		}

		// From home to the stages of the first area; returns the areas shown.
		protected string ToStages()
		{
			player.Send("HomeScene", "OnTounament");
			Assert.True(player.Until("QuestScene"));
			player.Send("QuestScene", "OnNormal");
			Assert.True(player.Until("QuestAreaScene"));
			string areas = player.Dump("QuestAreaScene");
			TapRow("FrameScene/QuestAreaScene/provider/Item0");
			Assert.True(player.Until("QuestStageScene"));
			return areas;
		}

		// From home to the deck confirmation of the first stage with the given helper row.
		protected void ToConfirm(int helper)
		{
			ToStages();
			TapRow("FrameScene/QuestStageScene/provider/Item0");
			Assert.True(player.Until("QuestAssistScene"));
			TapRow("FrameScene/QuestAssistScene/provider/Item" + helper);
			Assert.True(player.Until("QuestConfirmScene"));
		}

		// Taps the screen (messages, results) until the scene comes.
		protected void TapUntil(string scene)
		{
			for (int i = 0; i < 300 && Player.CurrentScene() != scene; i++)
			{
				player.Wait(30);
				player.Tap();
			}
			Assert.True(player.Until(scene, 1));
		}

		// The tournament started, its games skipped and tapped through to the drop slot.
		protected void PlayToBus()
		{
			player.Send("QuestConfirmScene", "OnExecute");
			Assert.True(player.Until("GameScene"));
			player.Send("GameSubScene", "OnSkip");
			TapUntil("QuestBusScene");
		}

		// The first stage played with a friend's help, through its results back to the quests.
		protected void WinFirstStage()
		{
			ToConfirm(0);
			PlayToBus();
			player.Wait(600);
			player.Send("QuestBusScene", "OnNext");
			Assert.True(player.Until("QuestResultScene"));
			player.Send("QuestResultScene", "OnNext");
			player.Send("QuestResultScene", "OnNext");
		}

		// Runs the steps with the game's log captured (the mail composer, web views and links log
		// their addresses there); returns the log.
		protected static string Logged(Action steps)
		{
			TextWriter error = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				steps();
			}
			finally
			{
				Console.SetError(error);
			}
			return log.ToString();
		}

		public void Dispose()
		{
			server.Stop();
			File.Delete(prefs);
		}
	}
}
