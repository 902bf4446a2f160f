using System;
using System.IO;
using Example;
using UnityEngine;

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

		public void Dispose()
		{
			server.Stop();
			File.Delete(prefs);
		}
	}
}
