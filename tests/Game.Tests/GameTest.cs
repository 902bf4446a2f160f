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

		public void Dispose()
		{
			server.Stop();
			File.Delete(prefs);
		}
	}
}
