using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AccountTests : GameTest
	{
		[Fact]
		public void RegisterPlaysThePrologueAndTheFirstDownload()
		{
			Register();
			Assert.Contains("Label \"地区大会\"", player.Dump("QuestAreaScene"));
			Assert.True(PlayerPrefs.HasKey("owner_id"));
			Assert.True(PlayerPrefs.HasKey("password"));
			Assert.False(PlayerPrefs.HasKey("form_key"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void LoginShowsThePlayerAtHome()
		{
			Register();
			// The first download saved every bundle at the server's version: none is fetched again.
			Assert.Contains("download count = 0", Logged(Login));
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3000\"", header);
			Assert.Contains("Premium \"100\"", header);
			// The asset host down at the next start: the deck's images fail and home still opens.
			server.BundlesDown = true;
			Login();
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
