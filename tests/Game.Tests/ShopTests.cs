/*
 * Drives the shop's pages through the player shared from GameTest. Each test gets home, opens the
 * shop with Shop, taps a menu row with Row, reads the open dialog through Window and answers it
 * with Ok. The tests check the dumps of scenes and header labels, then log in again and read
 * DataManager, so each purchase, heal, expansion, exchange or trade is confirmed by the server as
 * well as on screen. Every test ends by requiring Engine.ExceptionCount to be zero.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopTests : GameTest
	{
		/// <summary>
		/// Sends OnShop to the home scene, so it only works from home; the 30-frame wait gives the
		/// shop time to settle before any row is tapped.
		/// </summary>
		private void Shop()
		{
			player.Send("HomeScene", "OnShop");
			Assert.True(player.Until("ShopScene"));
			player.Wait(30);
		}

		// A tap on a row of the shop menu (0 payment, 1 exchange, 2 heal, 3 bag, 4 deck, 5 coin, 6 event).
		private void Row(int index, string scene)
		{
			// The provider's children are named Item plus the row index, so the index picks the
			// menu entry; Until fails the test if the expected scene never arrives.
			player.Send("FrameScene/ShopScene/provider/Item" + index, "click");
			Assert.True(player.Until(scene));
			player.Wait(30);
		}

		/// <summary>
		/// Modal windows show under FrameScene/Root in these tests, so this dump holds the text of
		/// whichever dialog is open.
		/// </summary>
		private string Window()
		{
			return player.Dump("FrameScene/Root");
		}

		private void Ok()
		{
			// Confirms the open window, then waits 30 frames so the next window or scene is up
			// before the next dump.
			player.Send("SGWindow", "OnOk");
			player.Wait(30);
		}

		/// <summary>
		/// Looks the object up by path and reads the enabled flag of its SGTapObject, which tells
		/// whether the button currently takes taps.
		/// </summary>
		private static bool Enabled(string path)
		{
			return Example.Player.Find(path).GetComponent<SGTapObject>().enabled;
		}

		[Fact]
		public void PremiumPurchaseIsUnpaidUnlessTheTestSwitchIsSet()
		{
			AtHome();
			Shop();
			Assert.Contains("label \"ショップへようこそ\"", player.Dump("ShopScene"));
			// Row 0 opens the payment page, which first asks for the birth year and month.
			Row(0, "ShopPaymentScene");

			// The birth year and month: four digits and a real month.
			string form = "FrameScene/ShopPaymentScene/Window/";
			// A three-digit year keeps the button off; then 2015 with month 13 fails on the month,
			// and only 2015 with month 5 turns it on.
			player.Input(form + "Year", "199");
			player.Input(form + "Month", "5");
			// TrimEnd drops the trailing slash so the window itself receives Change, which makes
			// the form check the fields typed so far.
			player.Send(form.TrimEnd('/'), "Change");
			Assert.False(Enabled(form + "Btn"));
			player.Input(form + "Year", "2015");
			player.Input(form + "Month", "13");
			player.Send(form.TrimEnd('/'), "Change");
			Assert.False(Enabled(form + "Btn"));
			player.Input(form + "Month", "5");
			player.Send(form.TrimEnd('/'), "Change");
			Assert.True(Enabled(form + "Btn"));
			player.Send(form.TrimEnd('/'), "Submit");
			player.Wait(60);
			string list = player.Dump("ShopPaymentScene");
			Assert.Contains("Label \"プレミアム 1000個\"", list);
			Assert.Contains("SubLabel \"¥1800\"", list);

			// The store answers unpaid: the error window, nothing credited, and OK does not loop.
			player.Send("FrameScene/ShopPaymentScene/provider/Item1800", "click");
			player.Wait(10);
			// The store's unpaid answer shows the failure window in place of a credit.
			Assert.Contains("購入に失敗しました。", Window());
			Ok();
			player.Wait(60);
			// Once OK is pressed and 60 frames pass, no sgwindow child may remain, so the failure
			// window did not open again.
			Assert.DoesNotContain("sgwindow\n    ", Window());
			// Premium is still 100, the starting amount, so the unpaid try credited nothing.
			Assert.Contains("Premium \"100\"", player.Dump("FrameScene/Premium"));

			// Made to succeed by the test: credited once, the success window, then the list again.
			GoogleIAB.succeedNextPurchaseForTest = true;
			// With the switch set, the same 1800 row now credits 1000: the header goes from 100 to
			// 1100 while the success window is still open.
			player.Send("FrameScene/ShopPaymentScene/provider/Item1800", "click");
			player.Wait(10);
			Assert.Contains("購入が完了しました。", Window());
			Assert.Contains("Premium \"1100\"", player.Dump("FrameScene/Premium"));
			Ok();
			player.Wait(60);
			Assert.Contains("Label \"プレミアム 1000個\"", player.Dump("ShopPaymentScene"));

			// A fresh login reloads from the server: 1100 premium and 1800 spent this month, the
			// price of the one paid purchase only.
			Login();
			Assert.Equal(1100, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(1800, DataManager.Instance.payment_monthly);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void HealRefillsStrengthUnlessFull()
		{
			AtHome();
			Shop();
			Row(2, "ShopHealScene");
			// With strength full, the heal row shows a notice instead of an offer, and its OK
			// leads back to the shop.
			Assert.Contains("スタミナはすでに満タンです。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));

			// Strength spent on a quest (its games given up at the next start), then refilled.
			player.Send("SceneManager", "questListener");
			Assert.True(player.Until("QuestScene"));
			player.Wait(30);
			player.Send("QuestScene", "OnNormal");
			Assert.True(player.Until("QuestAreaScene"));
			player.Wait(30);
			player.Send("FrameScene/QuestAreaScene/provider/Item0", "click");
			Assert.True(player.Until("QuestStageScene"));
			player.Wait(30);
			// Item0 is the first stage; with the first helper and OnExecute the quest starts and
			// spends strength.
			player.Send("FrameScene/QuestStageScene/provider/Item0", "click");
			Assert.True(player.Until("QuestAssistScene"));
			player.Wait(30);
			player.Send("FrameScene/QuestAssistScene/provider/Item0", "click");
			Assert.True(player.Until("QuestConfirmScene"));
			player.Wait(30);
			player.Send("QuestConfirmScene", "OnExecute");
			// Restarting right after the start leaves the quest in progress, so the start screen
			// offers to resume it.
			Start();
			Assert.True(player.Until("StartScene"));
			player.Wait(200);
			player.Send("StartScene", "startListener");
			player.Wait(300);
			Assert.Contains("途中のクエストがあります。", Window());
			// OnNg picks destroy, and home then shows strength below 20/20 because the spent
			// strength is not returned.
			player.Send("SGWindow", "OnNg");
			Assert.True(player.Until("HomeScene"));
			player.Wait(60);
			Assert.DoesNotContain("Strength \"20/20\"", player.Dump("FrameScene/Strength"));

			Shop();
			Row(2, "ShopHealScene");
			// The heal now offers a full refill for premium; after OK strength is 20/20 and
			// premium 100 minus 10 is 90.
			Assert.Contains("プレミアムを使ってスタミナを全回復しますか?", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));
			Assert.Contains("Strength \"20/20\"", player.Dump("FrameScene/Strength"));
			Assert.Contains("Premium \"90\"", player.Dump("FrameScene/Premium"));

			Login();
			Assert.Equal(90, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BagAndDecksExpandUpToTheirMaximum()
		{
			Register();
			// The maximum is set after Register and before Login, so the client loads 35 as the
			// bag's highest limit.
			server.SetMaster("unit_bag_limit_max", 35);
			Login();
			CloseInfo();
			Shop();
			Row(3, "ShopUnitBagLimitScene");
			// One expansion raises the limit from 30 straight to 35, the maximum, so the second
			// try gets the refusal.
			Assert.Contains("所持枠 30 → 35", Window());
			Ok();
			Assert.Contains("ユニット所持枠を拡張しました。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));
			player.Wait(30);
			Row(3, "ShopUnitBagLimitScene");
			Assert.Contains("これ以上拡張できません。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));
			player.Wait(30);

			// The loop runs for 3 and 4, so two expansions take the decks from 3 to 5 and the
			// third try is refused.
			for (int decks = 3; decks < 5; decks++)
			{
				Row(4, "ShopUnitDeckLimitScene");
				Assert.Contains("デッキ数 " + decks + " → " + (decks + 1), Window());
				Ok();
				Assert.Contains("デッキ数を拡張しました。", Window());
				Ok();
				Assert.True(player.Until("ShopScene"));
				player.Wait(30);
			}
			Row(4, "ShopUnitDeckLimitScene");
			Assert.Contains("これ以上拡張できません。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));
			// The three expansions, one bag and two deck, together took premium from 100 to 70.
			Assert.Contains("Premium \"70\"", player.Dump("FrameScene/Premium"));

			Login();
			Assert.Equal(35, DataManager.Instance.unit_bag_limit);
			Assert.Equal(5, DataManager.Instance.unit_deck_limit);
			// The deck list's count matching the limit shows each expansion also added a deck.
			Assert.Equal(5, DataManager.Instance.unit_deck.Count);
			Assert.Equal(70, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ExchangeSpendsPremiumUntilItRunsShort()
		{
			AtHome();
			Shop();
			Row(1, "ShopExchangeScene");
			Assert.Contains("sub \"30プレミアム\"", player.Dump("ShopExchangeScene"));
			// The loop runs for 100, 70 and 40: three exchanges of 30 leave 10, where premium > 10
			// stops it.
			for (int premium = 100; premium > 10; premium -= 30)
			{
				player.Send("FrameScene/ShopExchangeScene/provider/Item2", "click");
				Assert.Contains("金のメダルと交換しますか?\n所持プレミアム " + premium + " → " + (premium - 30), Window());
				Ok();
				Assert.Contains("購入が完了しました。", Window());
				Ok();
			}
			// Item1 then takes the last 10 with its confirm and result OKs, leaving the header at
			// 0.
			player.Send("FrameScene/ShopExchangeScene/provider/Item1", "click");
			Ok();
			Ok();
			Assert.Contains("Premium \"0\"", player.Dump("FrameScene/Premium"));

			// Too little premium: the exchange's window and the shop pages' window both lead to the shop.
			player.Send("FrameScene/ShopExchangeScene/provider/Item2", "click");
			Assert.Contains("所持プレミアムが不足しています。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));
			player.Wait(30);
			// The heal row, like the exchange, shows the shortage window at zero premium and
			// returns to the shop.
			Row(2, "ShopHealScene");
			Assert.Contains("所持プレミアムが不足しています。", Window());
			Ok();
			Assert.True(player.Until("ShopScene"));

			Login();
			Assert.Equal(0, (int)DataManager.Instance.currency["premium"]);
			Assert.Equal(2000, (int)DataManager.Instance.currency["friendpoint"]);
			// item_evolve maps item ids to dictionaries whose cnt field is the count held.
			Assert.Equal(4, (int)((IDictionary)DataManager.Instance.item_evolve["id003101"])["cnt"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void CoinShopBuysUntilCoinsRunShortThenRefreshes()
		{
			AtHome();
			Shop();
			Row(5, "ShopCoinScene");
			int coin = 3000;
			bool shortOfCoins = false;
			// Matches the first row still in stock: group 1 is its Item number, group 2 its price
			// in coins, group 3 a stock count starting with a non-zero digit, so rows with 0 left
			// never match.
			Regex row = new Regex("Item(\\d+)\n +title \"[^\"]*\"\n +sub \"(\\d+)コイン\"\n +rest \"残り([1-9]\\d*)個\"");
			// At most 12 taps; the loop stops as soon as a row costs more than the coins the test
			// counts.
			for (int n = 0; n < 12 && !shortOfCoins; n++)
			{
				Match m = row.Match(player.Dump("ShopCoinScene"));
				Assert.True(m.Success);
				int price = int.Parse(m.Groups[2].Value);
				player.Send("FrameScene/ShopCoinScene/provider/Item" + m.Groups[1].Value, "click");
				string window = Window();
				// The confirmation shows coins before and after even when short, so this runs
				// before the branch; 3000 and a price of 500 would read 3000 → 2500.
				Assert.Contains("所持コイン " + coin + " → " + (coin - price), window);
				// The shortage is decided by the test's own count, so the client must show its
				// shortage message exactly when the price exceeds that count.
				shortOfCoins = price > coin;
				if (shortOfCoins)
				{
					Assert.Contains("所持コインが不足しています。", window);
					Ok();
				}
				else
				{
					Ok();
					Assert.Contains("購入が完了しました。", Window());
					Ok();
					coin -= price;
				}
			}
			Assert.True(shortOfCoins);
			Assert.Contains("Coin \"" + coin + "\"", player.Dump("FrameScene/Coin"));

			// A new lineup for premium, every row in stock again.
			player.Send("ShopCoinScene", "OnRefresh");
			Assert.Contains("5プレミアムでラインナップを更新しますか？", Window());
			Ok();
			// After the refresh all four rows match the regex, so every row is in stock again, and
			// premium drops by 5 from 100 to 95.
			Assert.Equal(4, row.Matches(player.Dump("ShopCoinScene")).Count);
			Assert.Contains("Premium \"95\"", player.Dump("FrameScene/Premium"));

			Login();
			Assert.Equal(coin, (int)DataManager.Instance.currency["coin"]);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void EventTicketsTradeForAUnitWhileEnoughAreHeld()
		{
			Register();
			// The present is sent before AtHome(false), so it waits in the mail at login;
			// ReceivePresents takes its six event tickets.
			server.SendPresent("test", 3, "000013", 6);
			AtHome(false);
			ReceivePresents();
			// The first event tickets held: the header shows the premium received with them.
			Assert.Contains("Premium \"150\"", player.Dump("FrameScene"));
			// The bag size is kept before the trade so the final check proves exactly one unit was
			// added.
			int bag = DataManager.Instance.unit_bag.Count;
			player.Send("SceneManager", "shopListener");
			Assert.True(player.Until("ShopScene"));
			player.Wait(30);
			Assert.Contains("Label \"イベント交換所\"", player.Dump("ShopScene"));
			Row(6, "ShopEventScene");

			player.Send("FrameScene/ShopEventScene/provider/Item0", "click");
			string window = Window();
			Assert.Contains("Name \"森 晴斗\"", window);
			Assert.Contains("BtnOkLabel \"交換する\"", window);
			// The first OK confirms the trade and the second closes the result window.
			Ok();
			Ok();
			player.Wait(30);

			// One ticket left, five needed.
			player.Send("FrameScene/ShopEventScene/provider/Item0", "click");
			Assert.Contains("交換に必要なアイテムが足りません。", Window());
			Ok();

			Login();
			// Six tickets less the five one trade needs leave one, so the second trade is refused
			// and the count stays 1.
			Assert.Equal(1, (int)((IDictionary)DataManager.Instance.item_event["id000013"])["cnt"]);
			Assert.Equal(bag + 1, DataManager.Instance.unit_bag.Count);
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
