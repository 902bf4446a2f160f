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
			Home();
			string header = player.Dump("FrameScene");
			Assert.Contains("Coin \"3000\"", header);
			Assert.Contains("Premium \"100\"", header);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
