using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void BootShowsTheStartScreen()
		{
			Start();
			Assert.True(player.Until("StartScene"));
			Assert.Contains("Version \"VER 2.0.4\"", player.Dump("StartScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
