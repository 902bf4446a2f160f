/*
 * Tests the account takeover between two devices. On the first, a new name and a password produce
 * a code that is shown and mailed; on the second, whose saved-data file does not exist, the code
 * and password restore the account with that name, after which the first device's saved owner no
 * longer reaches home. Two more tests check the refusals for a password of the wrong length and
 * for empty or wrong code entries.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TransferTests : GameTest
	{
		// Home once its login stamp and notice have shown and been closed, then Extra and Option.
		void ToOption()
		{
			AtHome();
			Extra(1, "OptionScene");
		}

		[Fact]
		public void ACodeTakesTheAccountOverToAnEmptyDevice()
		{
			ToOption();
			player.Send("OptionScene", "OnNameChange");
			Assert.True(player.Until("UserChangeNameScene"));
			player.Input("UserChangeNameScene/Bg/Input", "たろう");
			player.Send("UserChangeNameScene", "OnBtn");
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("OptionScene"));

			player.Send("OptionScene", "OnTakeover");
			Assert.True(player.Until("TransferCreateScene"));
			player.Input("TransferCreateScene/Bg/Input", "pass1234");
			player.Send("TransferCreateScene", "OnSubmit");
			Assert.True(player.Until("TransferCompleteScene"));
			// The complete scene shows the code and the password on separate lines; the regex
			// captures the word characters before the password line as the code.
			Match shown = Regex.Match(player.Dump("TransferCompleteScene"), "Value \"(\\w+)\npass1234\n\"");
			Assert.True(shown.Success);
			string code = shown.Groups[1].Value;
			// Logged returns what the OnNext call writes, which must hold a mailto link carrying
			// the code in its escaped form.
			string mail = Logged(() => player.Send("TransferCompleteScene", "OnNext"));
			Assert.Contains("OpenURL mailto:?subject=", mail);
			Assert.Contains(Uri.EscapeDataString(code), mail);
			Assert.Equal(0, Engine.ExceptionCount);

			// The second device: no saved data at all.
			string other = Path.GetTempFileName();
			// GetTempFileName creates the file, so it is deleted at once to leave the second
			// device with no data; finally deletes it again after the test.
			File.Delete(other);
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", other);
			try
			{
				Start();
				Assert.True(player.Until("StartScene"));
				player.Wait(200);
				player.Send("StartScene", "Transfer");
				Assert.True(player.Until("TransferRemakeScene"));
				player.Input("TransferRemakeScene/Bg/Code", code);
				player.Input("TransferRemakeScene/Bg/Password", "pass1234");
				player.Send("TransferRemakeScene", "Submit");
				player.Wait(10);
				Assert.Contains("データの引き継ぎが完了しました。", player.Dump("FrameScene/Root"));
				player.Send("SGWindow", "OnOk");
				Assert.True(player.Until("StartScene"));
				player.Wait(200);
				player.Send("StartScene", "startListener");
				Assert.True(player.Until("HomeScene"));
				Assert.Contains("Nickname \"たろう\"", player.Dump("FrameScene"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
			finally
			{
				File.Delete(other);
			}

			// The first device's saved owner no longer logs in.
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
			TapStart();
			// Home not reached within 600 frames means the old owner id saved in prefs is refused
			// after the takeover.
			Assert.False(player.Until("HomeScene", 600));
		}

		[Fact]
		public void APasswordOutside4To12CharactersIsRefused()
		{
			ToOption();
			player.Send("OptionScene", "OnTakeover");
			Assert.True(player.Until("TransferCreateScene"));
			// Empty, 3 and 13 characters all lie outside 4 to 12; each must show the length
			// message and leave the create scene open.
			foreach (string password in new[] { "", "abc", "abcdefghijklm" })
			{
				player.Input("TransferCreateScene/Bg/Input", password);
				player.Send("TransferCreateScene", "OnSubmit");
				player.Wait(10);
				Assert.Contains("body_label \"4文字以上12以下で入力してください。\"", player.Dump("FrameScene/Root"));
				player.Send("SGWindow", "OnOk");
				player.Wait(10);
				Assert.Equal("TransferCreateScene", Example.Player.CurrentScene());
			}
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnEmptyOrWrongCodeOrPasswordIsRefused()
		{
			Start();
			Assert.True(player.Until("StartScene"));
			player.Wait(200);
			player.Send("StartScene", "Transfer");
			Assert.True(player.Until("TransferRemakeScene"));
			// Each entry is a code and a password; any empty field expects the missing-input
			// message, the full but unknown pair the wrong-code message.
			foreach (string[] entry in new[] { new[] { "", "pass1234" }, new[] { "ABCDEF1234", "" }, new[] { "ABCDEF1234", "pass1234" } })
			{
				player.Input("TransferRemakeScene/Bg/Code", entry[0]);
				player.Input("TransferRemakeScene/Bg/Password", entry[1]);
				player.Send("TransferRemakeScene", "Submit");
				player.Wait(10);
				Assert.Contains(entry[0] == "" || entry[1] == "" ? "body_label \"入力されていない項目があります。\"" : "body_label \"引き継ぎコードまたはパスワードが違います\"",
					player.Dump("FrameScene/Root"));
				player.Send("SGWindow", "OnOk");
				player.Wait(10);
				Assert.Equal("TransferRemakeScene", Example.Player.CurrentScene());
			}
			// No owner_id is saved, so a refused takeover leaves no account on the device.
			Assert.False(PlayerPrefs.HasKey("owner_id"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
