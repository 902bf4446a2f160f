/*
 * Drives the running game through its equipment screens by sending messages to scene objects and
 * checking text dumps of them. Small helpers open the unit menu, pick a unit by name, read the
 * equipment picker's item names and press the upgrade button, and each test chains them starting
 * from home. Most tests then go home and reopen a screen to check that the change outlasted the
 * scene that made it. Every test ends by requiring that the engine logged no exceptions.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EquipTests : GameTest
	{
		/// <summary>
		/// The first tile of the equipment list; the tests rely on the starting bat sitting there.
		/// </summary>
		const string Item = "FrameScene/ItemEquipScene/provider/Item0";

		// The footer's unit button, then a row of the unit menu.
		void Menu(string row, string scene)
		{
			// The unit menu is reached through the scene manager's listener, so each call starts
			// from the footer whatever scene is open; the waits give each scene time to fill its
			// list before a row is clicked.
			player.Send("SceneManager", "unitListener");
			Assert.True(player.Until("UnitScene"));
			player.Wait(30);
			player.Send("FrameScene/UnitScene/provider/" + row, "click");
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		// The starting unit 小林 陸 (right fielder, no equipment) or another in the unit list, then its detail.
		void UnitDetail(string name = "小林 陸")
		{
			Menu("Item5", "UnitListScene");
			// Only active tiles are searched. Every tile whose data name matches is clicked, and a
			// name that is not found clicks nothing, so the later dumps fail.
			foreach (TileListItem item in Player.Find("FrameScene/UnitListScene/provider").GetComponentsInChildren<TileListItem>(false))
			{
				if (item.data != null && item.data.data != null && item.data.data["name"].ToString() == name)
				{
					player.Send("FrameScene/UnitListScene/provider/" + item.name, "click");
				}
			}
			player.Wait(60);
		}

		// The names of the items that the unit's equipment picker lists.
		static string Offered()
		{
			List<string> names = new List<string>();
			foreach (ItemEquipListItem item in Player.Find("FrameScene/UnitDetailScene/equip/provider").GetComponentsInChildren<ItemEquipListItem>(false))
			{
				if (item.data != null)
				{
					// Names come from each item's master data and are joined in the picker's child
					// order, for example "A,B"; an empty picker gives an empty string.
					names.Add(item.data.master["name"].ToString());
				}
			}
			return string.Join(",", names);
		}

		// A tap on the equipment window's upgrade button, then the upgrade's animations.
		void TapUpgrade()
		{
			// The send below needs the button's path, so the window's path is rebuilt by walking
			// its parents up to the root. The long wait lets the upgrade animations finish before
			// the window is dumped.
			Transform t = Player.Find("SGWindow").transform;
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
			{
				path = p.name + "/" + path;
			}
			player.Send(path + "/BtnOk", "OnClick");
			player.Wait(200);
		}

		[Fact]
		public void UpgradingSpendsCoinsAndRaisesTheLevel()
		{
			AtHome();
			Menu("Item3", "ItemEquipScene");
			player.Send(Item, "click");
			player.Wait(10);
			Assert.Contains("Name \"木製バット\"", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			string window = player.Dump("SGWindow");
			// Upgrading from the base level costs 100 coins and moves the two bonuses from +5.0%
			// and +3.0% to +6.1% and +3.7%.
			Assert.Contains("price_label \"100コイン\"", window);
			Assert.Contains("before_label \"+5.0%\n+3.0%\n\"", window);
			Assert.Contains("after_label \"+6.1%\n+3.7%\n\"", window);

			TapUpgrade();
			window = player.Dump("SGWindow");
			Assert.Contains("Name \"木製バット+1\"", window);
			// The 100-coin price comes off the starting balance, leaving 2900 in both the window
			// and the header.
			Assert.Contains("coin_label \"2900コイン\"", window);
			Assert.Contains("Coin \"2900\"", player.Dump("FrameScene"));

			AtHome(false);
			Menu("Item3", "ItemEquipScene");
			// Reopening the list after going home shows that the level was kept as "+1".
			Assert.Contains("Level \"+1\"", player.Dump(Item));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void SellingPaysCoinsAndEmptiesTheBag()
		{
			AtHome();
			Menu("Item3", "ItemEquipScene");
			// The sort button's label changes to type order before the sale is set up.
			player.Send("FrameScene/ItemEquipScene/provider/sortbutton", "Tap");
			Assert.Contains("Label \"タイプ順\"", player.Dump("FrameScene/ItemEquipScene/provider/sortbutton"));

			player.Send(Item, "click");
			player.Wait(10);
			// After the window's NG choice, a second tap puts the item into the sell content,
			// which then reads one item, 1 of 50 and 100 coins.
			player.Send("SGWindow", "OnNg");
			player.Wait(10);
			player.Send(Item, "click");
			player.Wait(10);
			Assert.Contains("Result \"1\n1/50\n100\"", player.Dump("FrameScene/ItemEquipScene/provider/sellcontent"));
			player.Send("FrameScene/ItemEquipScene/provider/sellcontent", "OnExecute");
			player.Wait(10);
			Assert.Contains("選択した装備を売却しますか?", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(60);
			Assert.Contains("Result \"0\n0/50\n0\"", player.Dump("FrameScene/ItemEquipScene/provider/sellcontent"));
			// The 100-coin sale lands on the same starting balance and gives 3100, and the emptied
			// sell content reads all zeros.
			Assert.Contains("Coin \"3100\"", player.Dump("FrameScene"));

			AtHome(false);
			Menu("Item3", "ItemEquipScene");
			Assert.DoesNotContain("Item0", player.Dump("ItemEquipScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheUnitsEquipmentPanelPutsOnUpgradesAndTakesOff()
		{
			AtHome();
			UnitDetail();
			Assert.Contains("none_label \"未設定\"", player.Dump("UnitDetailScene"));
			player.Send("FrameScene/UnitDetailScene/btn_change", "OnClick");
			player.Wait(30);
			player.Send("FrameScene/UnitDetailScene/equip/provider/Item0", "click");
			player.Wait(30);
			Assert.Contains("Name \"木製バット\"", player.Dump("FrameScene/UnitDetailScene/detail"));
			// With the bat on, Meet reads 37, and taking the bat off drops it to 35, so the bat
			// adds 2 here.
			Assert.Contains("Value \"37\"", player.Dump("FrameScene/UnitDetailScene/parameter/Meet"));
			Assert.Contains("Value \"30\"", player.Dump("FrameScene/UnitDetailScene/parameter/Power"));

			player.Send("FrameScene/UnitDetailScene/btn_intensify", "OnClick");
			player.Wait(30);
			TapUpgrade();
			// NG closes the upgrade window so the detail underneath can be dumped.
			player.Send("SGWindow", "OnNg");
			player.Wait(10);
			Assert.Contains("Name \"木製バット+1\"", player.Dump("FrameScene/UnitDetailScene/detail"));
			// One upgrade raises Power from 30 to 31.
			Assert.Contains("Value \"31\"", player.Dump("FrameScene/UnitDetailScene/parameter/Power"));

			AtHome(false);
			UnitDetail();
			Assert.Contains("Name \"木製バット+1\"", player.Dump("FrameScene/UnitDetailScene/detail"));
			// After the detail is reopened, Meet is read from the scroll view's parameter panel
			// instead.
			Assert.Contains("Value \"37\"", player.Dump("FrameScene/UnitDetailScene/Sv/Main/UnitParameter/Meet"));
			player.Send("FrameScene/UnitDetailScene/btn_remove", "OnClick");
			player.Wait(30);
			Assert.Contains("none_label \"未設定\"", player.Dump("UnitDetailScene"));
			Assert.Contains("Value \"35\"", player.Dump("FrameScene/UnitDetailScene/parameter/Meet"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Level10CannotBeUpgraded()
		{
			AtHome();
			Menu("Item3", "ItemEquipScene");
			player.Send(Item, "click");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			player.Wait(10);
			// Level 10 shows "+9".
			for (int i = 0; i < 30 && !player.Dump("SGWindow").Contains("Name \"木製バット+9\""); i++)
			{
				// There are up to 30 taps. The loop stops as soon as the window names the +9 bat,
				// and a bat that never reaches +9 fails the assertion below.
				TapUpgrade();
			}
			string window = player.Dump("SGWindow");
			Assert.Contains("Name \"木製バット+9\"", window);
			Assert.Contains("alert \"これ以上強化できません。\"", window);

			// The upgrade button no longer answers: nothing is posted, no coin is spent.
			string coin = player.Dump("FrameScene/Coin");
			TapUpgrade();
			window = player.Dump("SGWindow");
			Assert.Contains("Name \"木製バット+9\"", window);
			// The button's dump line ends right after its name, and that is what this assertion
			// matches.
			Assert.Contains("  BtnOk\n", window);
			Assert.Equal(coin, player.Dump("FrameScene/Coin"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnItemForAnotherPositionIsNotOffered()
		{
			// The operator's present of a pitcher's rosin (エースのロジン), received in the mail.
			Register();
			// The present is sent after registration and before the login that receives it.
			server.SendPresent("test", 4, "210011", 1);
			AtHome(false);
			ReceivePresents();

			// The right fielder's picker offers the bat but not the rosin.
			UnitDetail();
			player.Send("FrameScene/UnitDetailScene/btn_change", "OnClick");
			player.Wait(30);
			Assert.Equal("木製バット", Offered());

			// Back closes the picker, then the detail; the pitcher's picker offers both.
			player.Send("UnitDetailScene", "OnBack");
			player.Send("UnitDetailScene", "OnBack");
			player.Wait(30);
			UnitDetail("本田 剛");
			player.Send("FrameScene/UnitDetailScene/btn_change", "OnClick");
			player.Wait(30);
			// The names follow the picker's order, with the bat before the rosin.
			Assert.Equal("木製バット,エースのロジン", Offered());
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
