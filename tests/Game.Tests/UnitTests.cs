/*
 * Covers the unit menus. Menu opens a row of the unit scene from the footer, Tile finds the path
 * of a unit's tile by its name in a scene's list, and Tap clicks that tile and waits. Tests lock a
 * unit and check it after a new login, sell and evolve units, fill a support slot, unlock the
 * skill row by a win, and check which picks the sell list refuses, reading result labels and tile
 * dumps.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UnitTests : GameTest
	{
		// The footer's unit button, then a row of the unit menu.
		void Menu(string row, string scene)
		{
			player.Send("SceneManager", "unitListener");
			Assert.True(player.Until("UnitScene"));
			player.Wait(30);
			// Rows are named Item plus an index; here Item2 leads to evolving, Item3 to skills,
			// Item4 to evolve items, Item5 to the list and Item6 to selling.
			player.Send("FrameScene/UnitScene/provider/" + row, "click");
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		// The tile of the unit with that name in the scene's list.
		static string Tile(string scene, string name)
		{
			// Only active tiles are searched, tiles without data are skipped, and the name is read
			// from the unit's data dictionary.
			foreach (TileListItem item in Player.Find("FrameScene/" + scene + "/provider").GetComponentsInChildren<TileListItem>(false))
			{
				if (item.data != null && item.data.data != null && item.data.data["name"].ToString() == name)
				{
					return "FrameScene/" + scene + "/provider/" + item.name;
				}
			}
			// Returns null when no tile carries that name, which the selling test uses to prove
			// the sold unit left the list.
			return null;
		}

		/// <summary>
		/// Ten frames suit a pick; taps that open a unit's detail pass 60.
		/// </summary>
		void Tap(string scene, string name, int frames = 10)
		{
			player.Send(Tile(scene, name), "click");
			player.Wait(frames);
		}

		void Lock(string name)
		{
			Menu("Item5", "UnitListScene");
			Tap("UnitListScene", name, 60);
			// The lock is toggled on the detail, then back returns to the list, and the wait lets
			// it settle before any dump.
			player.Send("FrameScene/UnitDetailScene/Lock", "OnClick");
			player.Send("UnitDetailScene", "OnBack");
			player.Wait(60);
		}

		[Fact]
		public void TheLockIsKeptOnTheNextLogin()
		{
			AtHome();
			Lock("藤原 蓮");
			// A locked tile's dump has a Lock child line; the unit left alone has none.
			Assert.Contains("  Lock\n", player.Dump(Tile("UnitListScene", "藤原 蓮")));
			Assert.DoesNotContain("  Lock\n", player.Dump(Tile("UnitListScene", "中島 悠真")));

			// AtHome(false) logs in again, so the lock shown next must have been kept by the
			// server.
			AtHome(false);
			Menu("Item5", "UnitListScene");
			Assert.Contains("  Lock\n", player.Dump(Tile("UnitListScene", "藤原 蓮")));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void SellingPaysTheCoinsShownAndEmptiesTheBagSlot()
		{
			AtHome();
			Menu("Item6", "UnitSellScene");
			// The result lines are the count picked, the bag in use over its limit and the coins
			// to gain: nothing picked, 11 of 30.
			Assert.Contains("Result \"0\n11/30\n0\"", player.Dump("FrameScene/UnitSellScene/Result"));
			// Submit stays off with nothing picked.
			player.Send("FrameScene/UnitSellScene/SubmitBtn", "OnClick");
			player.Wait(30);
			// Dump with no path covers everything, so no sell confirmation opened anywhere.
			Assert.DoesNotContain("売却確認", player.Dump());

			Tap("UnitSellScene", "中島 悠真");
			// One pick: count 1 and a sale value of 300.
			Assert.Contains("Result \"1\n11/30\n300\"", player.Dump("FrameScene/UnitSellScene/Result"));
			player.Send("FrameScene/UnitSellScene/SubmitBtn", "OnClick");
			player.Wait(30);
			Assert.Contains("売却確認", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(60);

			Assert.True(player.Until("UnitSellScene"));
			player.Wait(30);
			Assert.Contains("Result \"0\n10/30\n0\"", player.Dump("FrameScene/UnitSellScene/Result"));
			Assert.Null(Tile("UnitSellScene", "中島 悠真"));
			// The bag drops to 10/30 and the coins go from 3000 to 3300, the value shown before
			// the sale.
			Assert.Contains("Coin \"3300\"", player.Dump("FrameScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ALockedUnitCannotBePickedToSell()
		{
			AtHome();
			Lock("藤原 蓮");
			Menu("Item6", "UnitSellScene");
			Tap("UnitSellScene", "藤原 蓮");
			// A tap on the locked unit leaves the count at 0, so submit again opens no
			// confirmation.
			Assert.Contains("Result \"0\n11/30\n0\"", player.Dump("FrameScene/UnitSellScene/Result"));
			player.Send("FrameScene/UnitSellScene/SubmitBtn", "OnClick");
			player.Wait(30);
			Assert.DoesNotContain("売却確認", player.Dump());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void EvolvingSpendsTheItemAndCoinsAndShowsTheNewUnit()
		{
			AtHome();
			Menu("Item2", "UnitEvolveScene");
			// A unit with no evolution is greyed and takes no tap.
			Tap("UnitEvolveScene", "小林 陸", 30);
			// The greyed unit's tap leaves the evolve scene open.
			Assert.Equal("UnitEvolveScene", Player.CurrentScene());
			// A deck member is marked in use once, also after a long tap has shown its detail and back.
			string member = Tile("UnitEvolveScene", "長谷川 俊");
			// Pressed, then released 25 frames later, the tile takes a long press that opens the
			// unit's detail.
			player.Send(member, "OnPress", "True");
			player.Wait(25);
			player.Send(member, "OnPress", "False");
			player.Wait(60);
			player.Send("UnitDetailScene", "OnBack");
			player.Wait(60);
			string tile = player.Dump(member);
			// Exactly one in-use label: returning from the detail must not add a second.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(tile, "UseLabel \"編成中\""));

			Tap("UnitEvolveScene", "村上 大地");
			Assert.True(player.Until("UnitEvolveConfirmScene"));
			player.Wait(30);
			string page = player.Dump("UnitEvolveConfirmScene");
			Assert.Contains("Name \"村上 大地【覚醒】\"", page);
			Assert.Contains("Price \"500コイン\"", page);
			Assert.Contains("Items \"銀のメダル x1\n\"", page);
			player.Send("FrameScene/UnitEvolveConfirmScene/ScrollView/Content", "OnSubmit");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("UnitEvolveMotionScene"));
			player.Wait(300);
			// The tap that the scene arms once the stars have played.
			player.Send("UnitEvolveMotionScene", "_OnComp");
			Assert.True(player.Until("UnitDetailScene"));
			player.Wait(30);
			Assert.Contains("Title \"村上 大地【覚醒】\"", player.Dump("UnitDetailScene"));
			// The evolution cost 500 coins: 3000 down to 2500.
			Assert.Contains("Coin \"2500\"", player.Dump("FrameScene"));
			// The detail is the scene itself here, not attached: its support slot still opens the materials.
			player.Send("FrameScene/UnitDetailScene/Sv/Support/Support1/TileItemRenderer", "click");
			Assert.True(player.Until("UnitSkillMaterialScene"));

			Menu("Item4", "UnitItemEvolveScene");
			string items = player.Dump("UnitItemEvolveScene");
			// The one silver medal it used leaves x0 beside that item.
			Assert.Contains("Label \"x0\"\n      Name \"銀のメダル\"", items);
			Assert.Contains("Label \"x1\"\n      Name \"銅のメダル\"", items);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ASupportSkillFillsTheUnitsSlot()
		{
			AtHome();
			Menu("Item5", "UnitListScene");
			Tap("UnitListScene", "本田 剛", 60);
			// A dash marks the empty support slot.
			Assert.Contains("Label \"-\"", player.Dump("FrameScene/UnitDetailScene/Sv/Support/Support1"));
			player.Send("FrameScene/UnitDetailScene/Sv/Support/Support1/TileItemRenderer", "click");
			Assert.True(player.Until("UnitSkillMaterialScene"));
			player.Wait(30);

			Tap("UnitSkillMaterialScene", "中島 悠真");
			// One slot: a second pick is not taken.
			Tap("UnitSkillMaterialScene", "藤原 蓮");
			string panel = player.Dump("FrameScene/UnitSkillMaterialScene/Panel");
			Assert.Contains("Label \"広角打法  LV:1\"", panel);
			Assert.DoesNotContain("奪三振", panel);
			player.Send("FrameScene/UnitSkillMaterialScene/SubmitBtn", "OnClick");
			player.Wait(60);

			Menu("Item5", "UnitListScene");
			Tap("UnitListScene", "本田 剛", 60);
			// After submit, the slot shows that skill with its level and description.
			Assert.Contains("Label \"広角打法Lv:1\n打球が広く飛ぶ\"", player.Dump("FrameScene/UnitDetailScene/Sv/Support/Support1"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheSkillRowOpensOnceTheFirstStageIsWon()
		{
			Home();
			player.Send("SceneManager", "unitListener");
			Assert.True(player.Until("UnitScene"));
			player.Wait(30);
			// Before the first stage is won the skill row is not listed.
			Assert.DoesNotContain("スキル強化", player.Dump("UnitScene"));
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene"));

			// The first stage's win clears mission 000001, which unlocks the row.
			WinFirstStage();
			Assert.True(player.Until("QuestScene"));
			player.Send("SceneManager", "unitListener");
			Assert.True(player.Until("UnitScene"));
			player.Wait(30);
			Assert.Contains("Label \"スキル強化\"", player.Dump("FrameScene/UnitScene/provider/Item3"));
			player.Send("FrameScene/UnitScene/provider/Item3", "click");
			Assert.True(player.Until("UnitSkillScene"));
			player.Wait(30);
			Tap("UnitSkillScene", "本田 剛", 30);
			// The tapped unit first raises a window; its OK leads to the materials.
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("UnitSkillMaterialScene"));
			player.Wait(30);
			string panel = player.Dump("FrameScene/UnitSkillMaterialScene/Panel");
			Assert.Contains("Skill \"剛速球\"", panel);
			// The unit's own skill shows, and its first support slot is still unset.
			Assert.Contains("Skill1\n    Label \"未設定\"", panel);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AnEleventhPickToSellIsIgnored()
		{
			// Ten more right fielders, the operator's present received in the mail.
			Register();
			// The present adds ten units, so the bag holds 21 at login.
			server.SendPresent("test", 1, "000009", 10);
			AtHome(false);
			ReceivePresents();

			// Every tile tapped in turn: the nine deck members take no pick, the twelve others are picked
			// up to ten.
			Menu("Item6", "UnitSellScene");
			// Each tile with data is tapped in turn, whether or not it can be picked.
			foreach (TileListItem item in Player.Find("FrameScene/UnitSellScene/provider").GetComponentsInChildren<TileListItem>(false))
			{
				if (item.data != null)
				{
					player.Send("FrameScene/UnitSellScene/provider/" + item.name, "click");
					player.Wait(10);
				}
			}
			// Ten picks at most out of the twelve that can be sold; the bag reads 21 of 30, the
			// eleven units at the start plus ten.
			Assert.Contains("Result \"10\n21/30\n", player.Dump("FrameScene/UnitSellScene/Result"));
			// The tenth pick's tile shows 10; the two later tiles show no number because those
			// picks were ignored.
			Assert.Contains("Number\n    Label \"10\"", player.Dump("FrameScene/UnitSellScene/provider/Item18"));
			Assert.DoesNotContain("Number", player.Dump("FrameScene/UnitSellScene/provider/Item19"));
			Assert.DoesNotContain("Number", player.Dump("FrameScene/UnitSellScene/provider/Item20"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
