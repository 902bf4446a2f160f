using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Two players on the same server: the first on the test's own PlayerPrefs file, the second on another.
	public class FriendTests : GameTest, IDisposable
	{
		readonly string second = Path.GetTempFileName();

		public FriendTests()
		{
			File.Delete(second);
		}

		// The device whose game starts next: the first player's or the second's.
		void On(string prefsFile)
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		}

		void Friends()
		{
			player.Send("SceneManager", "friendListener");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
		}

		// A row of the friend menu: 0 search, 1 list, 2 battle, 3 requests to me, 4 my requests.
		void Menu(int row, string scene)
		{
			player.Send("FriendScene/provider/Item" + row, "click");
			Assert.True(player.Until(scene));
			player.Wait(60);
		}

		// The own id as the search page shows it, digits only.
		string MyId()
		{
			Menu(0, "FriendSearchScene");
			string shown = Regex.Match(player.Dump("FriendSearchScene/ID"), "Value \"([0-9 ]+)\"").Groups[1].Value;
			return shown.Replace(" ", string.Empty);
		}

		// A row of a list tapped and its window and question confirmed: the list is then empty, and
		// its no-list window goes back to the friend menu.
		void ConfirmTwice(string row, string question, string noList)
		{
			player.Send(row, "click");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			Assert.Contains(question, player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains(noList, player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
		}

		// Option's invite page: the inviter's id typed and submitted.
		void EnterInvite(string id)
		{
			Extra(1, "OptionScene");
			player.Send("OptionScene", "OnInvite");
			Assert.True(player.Until("InviteReceiveScene"));
			player.Input("InviteReceiveScene/Content/Input", id);
			player.Send("InviteReceiveScene", "OnSubmit");
			player.Wait(10);
		}

		// OK on the window shown, then on the confirmation after it.
		void OkTwice()
		{
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		[Fact]
		public void ARequestSentByIdIsAcceptedByTheOtherPlayer()
		{
			Home();
			CloseInfo();
			Friends();
			string first = MyId();
			player.Send("FriendSearchScene", "CopyUID");
			Assert.Contains("コピー完了", player.Dump("SGWindow"));

			On(second);
			Home();
			CloseInfo();
			Friends();
			Menu(0, "FriendSearchScene");
			player.Send("FriendSearchScene", "OnSearch");
			Assert.True(player.Until("FriendSearchIdScene"));
			player.Input("FriendSearchIdScene/Container/Input", "123456789");
			player.Send("FriendSearchIdScene", "OnSubmit");
			player.Wait(10);
			Assert.Contains("ユーザーが見つかりません", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Input("FriendSearchIdScene/Container/Input", first);
			player.Send("FriendSearchIdScene", "OnSubmit");
			Assert.True(player.Until("FriendSearchIdResultScene"));
			player.Wait(30);
			Assert.Contains("Name \"ルーキー\"", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			Assert.Contains("このユーザーにフレンド申請しますか?", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			Assert.Contains("フレンド申請を送りました。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
			Assert.Contains("Label \"1\"", player.Dump("FriendScene/provider/Item4"));

			// The first player accepts the second and denies the computer player, who asks to be confirmed again.
			On(prefs);
			Login();
			CloseInfo();
			Friends();
			Menu(3, "FriendFromListScene");
			string from = player.Dump("FriendFromListScene/provider");
			Assert.Contains("Label \"野球ハナコ\"", from);
			Assert.Contains("Item1", from);
			Assert.Contains("Label \"ルーキー\"", from);
			player.Send("FriendFromListScene/provider/Item1", "click");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			Assert.Contains("フレンド申請を承認しますか?", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.DoesNotContain("ルーキー", player.Dump("FriendFromListScene/provider"));
			player.Send("FriendFromListScene/provider/Item0", "click");
			player.Wait(10);
			player.Send("SGWindow", "OnNg");
			player.Wait(10);
			Assert.Contains("フレンド申請を拒否しますか?", player.Dump("SGWindow"));
			Assert.Contains("Label \"野球ハナコ\"", player.Dump("FriendFromListScene/provider"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("承認待ち一覧はありません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
			Menu(1, "FriendListScene");
			Assert.Contains("Label \"ルーキー\"", player.Dump("FriendListScene/provider"));

			// The second player now has the first as a friend, and no request pending.
			On(second);
			Login();
			CloseInfo();
			Friends();
			Menu(1, "FriendListScene");
			string list = player.Dump("FriendListScene/provider");
			Assert.Contains("Label \"監督タロウ\"", list);
			Assert.Contains("Label \"ルーキー\"", list);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ARecommendedRequestIsCancelledAndAFriendRemoved()
		{
			Register();
			On(second);
			Home();
			CloseInfo();
			Friends();
			Menu(0, "FriendSearchScene");
			player.Send("FriendSearchScene", "OnRecommend");
			Assert.True(player.Until("FriendSearchRecommendScene"));
			player.Wait(60);
			string recommended = player.Dump("FriendSearchRecommendScene/provider");
			Assert.Contains("Label \"エース次郎\"", recommended);
			Assert.Contains("Label \"ルーキー\"", recommended);
			player.Send("FriendSearchRecommendScene/provider/Item2", "click");
			player.Wait(10);
			OkTwice();
			player.Wait(30);
			Assert.DoesNotContain("ルーキー", player.Dump("FriendSearchRecommendScene/provider"));

			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("FriendSearchScene"));
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("FriendScene"));
			player.Wait(60);
			Menu(4, "FriendApplyListScene");
			Assert.Contains("Label \"ルーキー\"", player.Dump("FriendApplyListScene/provider"));
			ConfirmTwice("FriendApplyListScene/provider/Item0", "フレンド申請を取り消しますか?", "申請中一覧はありません。");

			Menu(1, "FriendListScene");
			Assert.Contains("Label \"監督タロウ\"", player.Dump("FriendListScene/provider"));
			ConfirmTwice("FriendListScene/provider/Item0", "このフレンドを削除しますか?", "フレンド一覧はありません。");

			// Without friends there is no one to battle either.
			Menu(2, "BattleFriendScene");
			Assert.Contains("フレンド対戦はありません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("FriendScene"));

			// The first player sees no request from the second.
			On(prefs);
			Login();
			CloseInfo();
			Friends();
			Menu(3, "FriendFromListScene");
			Assert.DoesNotContain("ルーキー", player.Dump("FriendFromListScene/provider"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnInviterIdIsEnteredOnce()
		{
			Home();
			CloseInfo();
			Friends();
			string first = MyId();

			On(second);
			Home();
			CloseInfo();
			Assert.Contains("Label \"2\"", player.Dump("HomeScene/mail_btn"));
			EnterInvite(first);
			Assert.Contains("招待コードを受け付けました。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("HomeScene"));
			player.Wait(30);
			Assert.Contains("Label \"3\"", player.Dump("HomeScene/mail_btn"));

			// A second code is refused, and the game stays on the input.
			EnterInvite(first);
			Assert.Contains("招待IDは入力済みです", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			Assert.Equal("InviteReceiveScene", Example.Player.CurrentScene());

			// The inviter got a present too.
			On(prefs);
			Login();
			CloseInfo();
			Assert.Contains("Label \"3\"", player.Dump("HomeScene/mail_btn"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void NoRequestSentGivesTheNoListWindowAndGoesBack()
		{
			Home();
			CloseInfo();
			Friends();
			Menu(4, "FriendApplyListScene");
			Assert.Contains("申請中一覧はありません。", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("FriendScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		void IDisposable.Dispose()
		{
			File.Delete(second);
			Dispose();
		}
	}
}
