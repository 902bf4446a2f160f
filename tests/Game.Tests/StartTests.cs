using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void BootShowsTheStartScreenWhereBackStaysAndStartFadesInThePrologue()
		{
			Start();
			Assert.True(player.Until("StartScene"));
			Assert.Contains("Version \"VER 2.0.4\"", player.Dump("StartScene"));
			Assert.Equal(0, Engine.ExceptionCount);

			// Back on the first screen, with nothing to go back to, stays there.
			player.Send("SceneManager", "backScene");
			player.Wait(60);
			Assert.Equal("StartScene", Example.Player.CurrentScene());

			// Start tapped: the prologue fades in over several frames, not at once.
			player.Wait(200);
			player.Send("StartScene", "startListener");
			int fading = 0;
			for (int i = 0; i < 600 && Example.Player.CurrentScene() != "PrologueMovieScene"; i++)
			{
				PrologueMovieScene prologue = (PrologueMovieScene)UnityEngine.Object.FindObjectOfType(typeof(PrologueMovieScene));
				if (prologue != null && prologue.GetComponent<UIPanel>().alpha > 0 && prologue.GetComponent<UIPanel>().alpha < 1)
				{
					fading++;
				}
				player.Wait(1);
			}
			Assert.True(player.Until("PrologueMovieScene", 1));
			Assert.True(fading > 5, "frames fading: " + fading);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
