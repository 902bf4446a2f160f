using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DeckTests : GameTest
	{
		const string Deck = "FrameScene/UnitDeckScene/deck_component/sv/";
		const string Position = "FrameScene/UnitDeckPositionScene/";

		// A tap on a unit tile or list row, then the frames its cool-down takes.
		void Tap(string path)
		{
			player.Send(path, "click");
			player.Wait(15);
		}

		// A tap on the row of the list at path that shows the unit with this bag id.
		void TapUnit(string list, int bagId)
		{
			TileListItem item = Example.Player.Find(list).GetComponentsInChildren<TileListItem>(true)
				.First(i => i.transform.parent.name == list.Split('/').Last() && i.data != null && (int)i.data.data["id"] == bagId);
			Tap(list + "/" + item.name);
		}

		// From home to the unit menu, then one of its rows.
		void UnitMenu(int row, string scene)
		{
			player.Wait(30);
			player.Send("SceneManager", "unitListener");
			Assert.True(player.Until("UnitScene"));
			Tap("FrameScene/UnitScene/provider/Item" + row);
			Assert.True(player.Until(scene));
		}

		void OpenDeck()
		{
			player.Wait(30);
			player.Send("HomeScene", "OnDeck");
			Assert.True(player.Until("UnitDeckScene"));
		}

		// The deck member on tile n is replaced by the unit with this bag id.
		void ChangeMember(int deck, int n, int bagId)
		{
			Tap(Deck + "Deck" + deck + "/Tile" + n);
			Assert.True(player.Until("UnitDeckChangeScene"));
			TapUnit("FrameScene/UnitDeckChangeScene/TileScrollView", bagId);
			Assert.True(player.Until("UnitDeckScene"));
		}

		[Fact]
		public void DeckEditIsPostedOnceOnLeavingAndShownAtTheNextLogin()
		{
			Home();
			// The first friend-point draw of the first player gives a second outfielder (中島, bag 12).
			player.Wait(30);
			player.Send("SceneManager", "gachaListener");
			Assert.True(player.Until("GachaScene"));
			player.Send("GachaScene", "OnFree");
			player.Wait(10);
			player.Send("SGWindow", "OnNg");
			Assert.True(player.Until("GachaMotionScene"));
			Login();
			OpenDeck();
			string log = Logged(() => {
				player.Send("SGPagingView", "Next");
				Assert.Contains("deck_label \"デッキ2\"", player.Dump("UnitDeckScene"));
				ChangeMember(1, 7, 11);
				ChangeMember(1, 8, 12);
				player.Send("UnitDeckScene", "OnChangePosition");
				Assert.True(player.Until("UnitDeckPositionScene"));
				Tap(Position + "LF/TileItemRenderer");
				Tap(Position + "CF/TileItemRenderer");
				string swapped = player.Dump(Position + "Bg");
				Assert.Contains("BeforeLabel \"左翼手 : 中島\"", swapped);
				Assert.Contains("AfterLabel \"左翼手 : 中島\"", swapped);
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitDeckScene"));
				// The 1st and 3rd batters swap.
				SwapBatters(0, 2);
				// A long tap on the first baseman, who becomes captain.
				player.Send(Deck + "Deck1/Tile3", "OnPress", "True");
				Assert.True(player.Until("UnitDetailScene"));
				player.Send("_captain", "OnClick");
				player.Send("UnitDetailScene", "OnBack");
				Assert.True(player.Until("UnitDeckScene"));
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitScene"));
			});
			Assert.Single(Regex.Matches(log, "##### .*/unit_deck/execute/"));
			Assert.Contains("form param = a=2\n", log);
			Assert.Contains("form param = deck2=1_1_1_9:2_2_2_6:3_3_3_1:4_4_4_2:5_5_5_4:6_6_6_8:7_11_8_5:8_12_7_3:9_9_9_7\n", log);
			Assert.Contains("form param = c2=3\n", log);
			Assert.DoesNotContain("form param = deck1=", log);

			// The next login opens deck 2, the active one, with the new members.
			Login();
			OpenDeck();
			string deck = player.Dump(Deck + "Deck1");
			Assert.Contains("P7 \"中\n堅\n手\"", deck);
			Assert.Contains("P8 \"左\n翼\n手\"", deck);
			player.Send("UnitDeckScene", "OnChangeSort");
			Assert.True(player.Until("UnitDeckSortScene"));
			string order = player.Dump("UnitDeckSortScene");
			Assert.Equal(2, Regex.Matches(order, "Label \"中島\"").Count);
			Assert.DoesNotContain("村上", order);

			// The catcher puts on the bat, which brings new data for every deck, then becomes captain.
			player.Send("SceneManager", "backScene");
			Assert.True(player.Until("UnitDeckScene"));
			log = Logged(() => {
				player.Send(Deck + "Deck1/Tile2", "OnPress", "True");
				Assert.True(player.Until("UnitDetailScene"));
				player.Send("FrameScene/UnitDetailScene/btn_change", "OnClick");
				player.Wait(30);
				player.Send("FrameScene/UnitDetailScene/equip/provider/Item0", "click");
				player.Wait(30);
				player.Send("_captain", "OnClick");
				player.Send("UnitDetailScene", "OnBack");
				Assert.True(player.Until("UnitDeckScene"));
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitScene"));
			});
			Assert.Contains("form param = c2=2\n", log);

			// A post that fails keeps the change for the next leave, which posts it again.
			Tap("FrameScene/UnitScene/provider/Item0");
			Assert.True(player.Until("UnitDeckScene"));
			log = Logged(() => {
				SwapBatters(0, 1);
				server.Stop();
				player.Send("SceneManager", "backScene");
				player.Wait(30);
				player.Send("SGWindow", "OnOk");
				player.Wait(30);
				player.Send("SceneManager", "backScene");
				player.Wait(30);
				Assert.Contains("title_label \"エラー\"", player.Dump("FrameScene/Root"));
			});
			Assert.Equal(2, Regex.Matches(log, "##### .*/unit_deck/execute/").Count);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void PositionSwapTakesOnlyFittingUnitsAndNoChangePostsNothing()
		{
			Home();
			OpenDeck();
			string log = Logged(() => {
				player.Send("UnitDeckScene", "OnChangePosition");
				Assert.True(player.Until("UnitDeckPositionScene"));
				// The catcher cannot pitch: the tap on C does nothing.
				Tap(Position + "P/TileItemRenderer");
				Tap(Position + "C/TileItemRenderer");
				string bg = player.Dump(Position + "Bg");
				Assert.Contains("BeforeLabel \"投手 : 本田\"", bg);
				Assert.DoesNotContain("AfterLabel", bg);
				// The same member tapped again cancels.
				Tap(Position + "P/TileItemRenderer");
				Assert.Contains("BeforeLabel \"入れ替える選手を選んでください\"", player.Dump(Position + "Bg"));
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitDeckScene"));
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitScene"));
				// A deck bought since then is not a change either.
				player.Send("SceneManager", "changeScene", "ShopUnitDeckLimitScene");
				Assert.True(player.Until("ShopUnitDeckLimitScene"));
				player.Wait(10);
				player.Send("SGWindow", "OnOk");
				player.Wait(30);
				player.Send("SGWindow", "OnOk");
				Assert.True(player.Until("UnitScene"));
				Tap("FrameScene/UnitScene/provider/Item0");
				Assert.True(player.Until("UnitDeckScene"));
				player.Send("SceneManager", "backScene");
				Assert.True(player.Until("UnitScene"));
			});
			Assert.Contains("shop_deck_limit/execute", log);
			Assert.DoesNotContain("unit_deck/execute", log);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheLeagueDeckIsLockedWhileNoEditDeckRuns()
		{
			// Entered in the league with deck 1; then the server's no-edit period runs from an hour ago for a week.
			Home();
			player.Wait(300);
			player.Send("HomeScene", "OnLeague");
			Assert.True(player.Until("LeagueScene"));
			player.Wait(30);
			player.Send("LeagueEntrySubScene", "OnEntry");
			player.Wait(10);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			player.Send("SGWindow", "OnOk");
			player.Wait(60);
			Assert.True(player.Until("LeagueScene"));
			var period = new Dictionary<string, object> { { "start", -3600 }, { "end", 604800 }, { "comment", "" }, { "end2", "" } };
			server.SetMaster("league_schedule", new Dictionary<string, object> {
				{ "NOTICE", new List<object>() }, { "NO_EDIT_DECK", new List<object> { period } } });
			Login();
			OpenDeck();
			Assert.Contains("Ng", player.Dump(Deck + "Deck0"));
			// A tap on a member, a long tap, the position and the order buttons: the scene stays.
			Tap(Deck + "Deck0/Tile1");
			player.Send(Deck + "Deck0/Tile3", "OnPress", "True");
			player.Send("UnitDeckScene", "OnChangePosition");
			player.Send("UnitDeckScene", "OnChangeSort");
			player.Wait(30);
			Assert.Equal("UnitDeckScene", Example.Player.CurrentScene());
			// Deck 2 is not the league deck: it can be edited.
			player.Send("SGPagingView", "Next");
			Assert.DoesNotContain("Ng", player.Dump(Deck + "Deck1"));
			player.Send("UnitDeckScene", "OnChangePosition");
			Assert.True(player.Until("UnitDeckPositionScene"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void AlbumShowsEveryUnitAndTheNeverOwnedAsSilhouettes()
		{
			Home();
			UnitMenu(7, "UnitAlbumScene");
			player.Wait(10);
			ThumbItem[] items = Example.Player.Find("FrameScene/UnitAlbumScene/provider").GetComponentsInChildren<ThumbItem>(true);
			Assert.Equal(18, items.Length);
			// The eleven units of the start are owned and in colour (silhouette true); the other seven are black.
			Assert.Equal(7, items.Count(i => !i.silhouette));
			Assert.True(items.Single(i => (string)i.data.data["master_id"] == "000012").silhouette);
			Assert.False(items.Single(i => (string)i.data.data["master_id"] == "000013").silhouette);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TrainingRaisesTheBaseUnitAndUsesUpTheMaterials()
		{
			Home();
			UnitMenu(1, "UnitCompositeScene");
			const string list = "FrameScene/UnitCompositeScene/provider";
			TapUnit(list, 1);
			TapUnit(list, 10);
			TapUnit(list, 11);
			// 300 exp from 藤原 and 450 from 中島 (the same type as 本田) take 本田 from level 1 to 4.
			Assert.Contains("Result \"2\n750\nLv:1 → Lv:4\"", player.Dump("UnitCompositeScene"));
			player.Send("FrameScene/UnitCompositeScene/SubmitBtn", "OnClick");
			player.Wait(20);
			player.Send("SGWindow", "OnOk");
			Assert.True(player.Until("UnitDetailScene"));
			string detail = player.Dump("UnitDetailScene");
			Assert.Contains("Name \"本田 剛\"", detail);
			Assert.Contains("Level \"4 / 40\"", detail);
			player.Send("UnitDetailScene", "OnBack");
			Assert.True(player.Until("UnitCompositeScene"));
			player.Wait(10);
			Assert.Equal(9, Example.Player.Find(list).GetComponentsInChildren<TileListItem>(true).Length);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		// The footer's quest button leads to the full-bag screen, whose button then opens the scene.
		void LimitOver(string button, string scene)
		{
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("UnitLimitOverScene"));
			Assert.Contains("title \"限界突破\"", player.Dump("FrameScene/title"));
			player.Send("UnitLimitOverScene", button);
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		[Fact]
		public void AFullBagOffersTheBagShopTrainingSellingAndEquipment()
		{
			// Twenty more units, 31 for 30 places.
			Register();
			server.SendPresent("test", 1, "000009", 20);
			Login();
			player.Wait(300);
			player.Send("SGWindow", "OnOk");
			ReceivePresents();

			LimitOver("OnBtn2", "UnitCompositeScene");
			LimitOver("OnBtn3", "UnitSellScene");
			Assert.Contains("Result \"0\n31/30\n0\"", player.Dump("FrameScene/UnitSellScene/Result"));
			// Five more places bought: the quests open.
			LimitOver("OnBtn1", "ShopUnitBagLimitScene");
			Assert.Contains("所持枠 30 → 35", player.Dump("SGWindow"));
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
			Assert.Contains("Premium \"140\"", player.Dump("FrameScene"));
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("QuestScene"));

			// Fifty more equipment items, 51 for 50 places: the equipment bag.
			player.Send("SceneManager", "firstListener");
			Assert.True(player.Until("HomeScene"));
			server.SendPresent("test", 4, "110011", 50);
			ReceivePresents();
			LimitOver("OnEquip", "ItemEquipScene");
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
