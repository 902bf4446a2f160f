/*
 * Draws units from the gacha screens with friend points, premium currency and a ticket, then logs
 * in again to check the balances the server keeps. HomeWith funds the player through an operator
 * present. Pull starts a draw's animation, and Reveal closes any unit pages until the scene the
 * draw started from returns. Each draw in the tests runs as a tap, a window choice, Pull and then
 * Reveal. The last test turns on the tabbed layout through a server master flag and later opens it
 * with the server down.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GachaTests : GameTest
	{
		// At home, with the operator's presents (Config item types: 11 friend points, 12 premium) received in the mail.
		private void HomeWith(int itemType, int count)
		{
			Register();
			// The present is sent after registration and collected after the next login, so the
			// balance includes it from the start of the test.
			server.SendPresent("test", itemType, "000000", count);
			Login();
			CloseInfo();
			ReceivePresents();
		}

		// The pull that starts the draw animation.
		private void Pull()
		{
			Assert.True(player.Until("GachaMotionScene"));
			player.Wait(30);
			// The pull is a drag by (0, -100) followed by releasing the press.
			player.Send("PullObject", "OnDrag", "0,-100");
			player.Send("PullObject", "OnPress", "false");
		}

		// The reveal: each new unit's detail page is closed with the header's back button until the
		// scene drawn from is back.
		private void Reveal(string back)
		{
			// Each round waits up to 300 for the scene to return. Up to 15 rounds let that many
			// unit pages be closed before the final assertion decides.
			for (int i = 0; i < 15 && !player.Until(back, 300); i++)
			{
				if (GameObject.Find("UnitDetailScene") != null)
				{
					player.Send("SceneManager", "backScene");
				}
			}
			Assert.True(player.Until(back));
			player.Wait(30);
		}

		[Fact]
		public void FriendPointsDrawTenThenOne()
		{
			// As the totals below show, each draw costs 200: 4000 points pay for the 20 draws the
			// label shows, ten draws leave 2000 and a label of 10, and one more leaves 1800.
			HomeWith(11, 3000);
			int bag = DataManager.Instance.unit_bag.Count;
			player.Send("SceneManager", "gachaListener");
			Assert.True(player.Until("GachaScene"));
			player.Wait(30);
			Assert.Contains("Label \"20\"", player.Dump("GachaScene"));
			player.Send("GachaScene", "OnFree");
			Assert.Contains("所持フレンドポイント: 4000", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			// A second tap while the draw runs is ignored.
			player.Send("GachaScene", "OnFree");
			// The bag check after login counts 11 units, so this second request must add none.
			player.Send("SGWindow", "OnOk");
			Pull();
			player.Wait(200);
			// Unit9 is the tenth of the ten units drawn.
			Assert.Contains("Unit9", player.Dump("GachaMotionScene"));
			Reveal("GachaScene");
			Assert.Contains("Label \"10\"", player.Dump("GachaScene"));

			player.Send("GachaScene", "OnFree");
			// NG on the window chooses the single draw.
			player.Send("SGWindow", "OnNg");
			Pull();
			Reveal("GachaScene");

			Login();
			// The ten and the single draw add 11 units and leave 1800 points.
			Assert.Equal(bag + 11, DataManager.Instance.unit_bag.Count);
			Assert.Equal(1800, (int)DataManager.Instance.currency["friendpoint"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void PremiumDrawsTenThenOneThenTooLittle()
		{
			HomeWith(12, 500);
			player.Send("SceneManager", "gachaListener");
			Assert.True(player.Until("GachaScene"));
			player.Wait(30);
			player.Send("GachaScene", "OnPremium");
			Assert.True(player.Until("GachaPremiumScene"));
			player.Wait(30);
			Assert.Contains("森 晴斗", player.Dump("GachaPremiumScene"));
			player.Send("GachaPremiumScene", "OnBtn10");
			// The 500 premium from the present, on top of the starting 150, give the 650 shown.
			Assert.Contains("所持プレミアム: 650", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			Pull();
			player.Wait(200);
			Assert.Contains("Unit9", player.Dump("GachaMotionScene"));
			Reveal("GachaScene");

			player.Send("GachaScene", "OnPremium");
			Assert.True(player.Until("GachaPremiumScene"));
			player.Wait(30);
			player.Send("GachaPremiumScene", "OnBtn");
			player.Send("SGWindow", "OnOk");
			Pull();
			Reveal("GachaScene");
			// The ten and the single draw spend 550 together, which leaves 100, too little for
			// ten.
			Assert.Contains("Premium \"100\"", player.Dump("FrameScene/Premium"));

			// Too little premium for ten: the window offers the shop.
			player.Send("GachaScene", "OnPremium");
			Assert.True(player.Until("GachaPremiumScene"));
			player.Wait(30);
			player.Send("GachaPremiumScene", "OnBtn10");
			Assert.Contains("プレミアムが足りません", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			// OK on the shortage window leads to the shop.
			Assert.True(player.Until("ShopScene"));

			Login();
			Assert.Equal(100, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TooFewFriendPointsGiveTheNotReadyWindow()
		{
			// Without a present, the player has only the starting points.
			Home();
			CloseInfo();
			player.Send("SceneManager", "gachaListener");
			Assert.True(player.Until("GachaScene"));
			player.Wait(30);
			// A unit not seen before opens its detail page.
			player.Send("GachaScene", "OnFree");
			player.Send("SGWindow", "OnNg");
			Pull();
			Assert.True(player.Until("UnitDetailScene"));
			Reveal("GachaScene");
			// Four more single draws follow. With the first one, that makes five draws at 200
			// each, which empty the points and match the 0 in the window.
			for (int i = 0; i < 4; i++)
			{
				player.Send("GachaScene", "OnFree");
				player.Send("SGWindow", "OnNg");
				Pull();
				Reveal("GachaScene");
			}
			player.Send("GachaScene", "OnFree");
			string window = player.Dump("FrameScene/Root/sgwindow");
			Assert.Contains("所持フレンドポイント: 0", window);
			Assert.Contains("フレンドポイントが足りません", window);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			// OK closes the shortage window without leaving the gacha scene.
			Assert.Equal("GachaScene", Example.Player.CurrentScene());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TabbedListsDrawWithFriendPointsTicketAndPremium()
		{
			Register();
			// Turns on the tabbed gacha layout before the login that loads it.
			server.SetMaster("is_gacha2", true);
			Login();
			CloseInfo();
			player.Send("SceneManager", "gachaListener");
			Assert.True(player.Until("Gacha2Scene"));
			player.Wait(30);
			string lists = player.Dump("Gacha2Scene");
			Assert.Contains("label \"50\"", lists);
			Assert.Contains("label \"200\"", lists);

			// Friend points: ten is too many, one is drawn, and the draw goes back to the list's page.
			player.Send("FrameScene/Gacha2Scene/providers2/Item0", "click");
			Assert.True(player.Until("GachaConfirmScene"));
			player.Wait(30);
			Assert.Contains("title \"フレンドガチャ\"", player.Dump("FrameScene/title"));
			player.Send("GachaConfirmScene", "OnBtn10");
			Assert.Contains("フレンドポイントが足りません", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			player.Send("GachaConfirmScene", "OnBtn");
			player.Send("SGWindow", "OnOk");
			Pull();
			// After a draw, that list's confirm page returns, still titled for friend points.
			Reveal("GachaConfirmScene");
			Assert.Contains("title \"フレンドガチャ\"", player.Dump("FrameScene/title"));

			// The ticket: one draw for the one ticket held.
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("Gacha2Scene"));
			player.Wait(30);
			player.Send("FrameScene/Gacha2Scene/providers1/Item0", "click");
			Assert.True(player.Until("GachaConfirmScene"));
			player.Wait(30);
			player.Send("GachaConfirmScene", "OnBtn");
			Assert.Contains("所持枚数: 1", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			Pull();
			Reveal("GachaConfirmScene");
			player.Send("GachaConfirmScene", "OnBtn");
			// The one ticket has been spent, so a second draw is refused.
			Assert.Contains("チケットが足りません", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);

			// Premium: too little for ten offers the shop; one is drawn.
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("Gacha2Scene"));
			player.Wait(30);
			player.Send("FrameScene/Gacha2Scene/providers0/Item0", "click");
			Assert.True(player.Until("GachaConfirmScene"));
			player.Wait(30);
			player.Send("GachaConfirmScene", "OnBtn");
			player.Send("SGWindow", "OnOk");
			Pull();
			Reveal("GachaConfirmScene");
			player.Send("GachaConfirmScene", "OnBtn10");
			Assert.Contains("プレミアムが足りません", player.Dump("FrameScene/Root/sgwindow"));
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("ShopScene"));

			Login();
			// One 200-point draw from 1000 leaves 800 friend points, one premium draw leaves 50,
			// and the ticket count is 0.
			Assert.Equal(800, (int)DataManager.Instance.currency["friendpoint"]);
			Assert.Equal(50, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(0, (int)((System.Collections.IDictionary)DataManager.Instance.item_ticket["000001"])["cnt"]);

			// The lists cannot load: after the error the second tab still shows its list.
			CloseInfo();
			OpenWithServerDown("SceneManager", "gachaListener", "Gacha2Scene");
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			// The tabs' ids, 1 to 3, as the scene's prefab sets them.
			SGTabs tabs = Example.Player.Find("FrameScene/Gacha2Scene/tabs").GetComponent<SGTabs>();
			for (int i = 0; i < 3; i++)
			{
				tabs.list[i].id = i + 1;
			}
			// Clicking the second tab hides the first tab's list and shows the second's.
			player.Send("FrameScene/Gacha2Scene/tabs/list1", "OnClick");
			Assert.False(Example.Player.Find("FrameScene/Gacha2Scene/providers0").activeSelf);
			Assert.True(Example.Player.Find("FrameScene/Gacha2Scene/providers1").activeSelf);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
