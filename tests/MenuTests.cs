/*
 * Drives the menu screens of the example MainScene by tapping buttons; each test boots with a
 * fresh temporary save folder and then checks save data, coin totals, screen text or log output.
 * Begin, Open, Tap, Btn, Cell, Own and Press come in through the static usings of MenuRuns and
 * MainScene, and Server stores ranking rows as NCMB objects before a game over posts the player's
 * score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LansaNo.App;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Core.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static MenuRuns;
using static MainScene;

namespace Tests
{
	/// メニュー画面の仕事 (example の MainScene で、ボタンを押して)
	public class MenuTests
	{
		static MenuHandles M => Menus;
		static GameController Game => GameController.Instance;
		static SaveManager.GameData Save => SaveManager.Instance.Game;
		static ulong Lv(int no) => SaveManager.Instance.GetWeaponData(no).Lv;
		static string Text(Component c, string name) => c.gameObject.FindObject(name).GetComponent<Text>().text;

		/// 新しいセーブでメインシーンを起動 (Host.Reset, MainScene.Build)
		static Handles Boot()
		{
			// A new GUID-named folder under the temp path is set as SaveDir before Begin, so each
			// boot gets its own save location.
			SaveDir = Path.Combine(Path.GetTempPath(), "lansano-tests", Guid.NewGuid().ToString("N"));
			return Begin();
		}

		static void Server(params int[] scores)
		{
			foreach (var s in scores)
			{
				var o = new NCMB.NCMBObject("Ranking");
				o["Score"] = s;
				// UserId is made from the score, so the scores passed to Server need to differ to
				// give separate users.
				o["UserId"] = "user" + s;
				o["Invalid"] = false;
				o.SaveAsync(null);
			}
		}

		[Fact]
		public void EquipPutsTheTappedWeaponInTheSelectedSlotAndSavesIt()
		{
			Boot();
			Own((99, 1), (104, 1));
			Open("Enhancement");
			Tap(Btn(M.Enhancement, "ButtonEquip"));
			Tap(Btn(M.Equipment, "Slot1"));
			Tap(Cell(104));
			Tap(Btn(M.WeaponDetails, "ButtonEquipment"));
			Tap(Btn(M.Equipment, "ButtonClose"));
			Tap(Btn(M.Enhancement, "ButtonClose"));
			// Slot1 takes weapon 104 while the first slot keeps 98; the save is checked only after
			// both screens have closed.
			Assert.Equal(new[] { 98, 104 }, Save.EquipWeaponNo);
		}

		[Fact]
		public void EqualAtkKeepTheirOrderInTheAtkSortAndStrongest()
		{
			Boot();
			Own((99, 1), (100, 1), (103, 1));
			Open("Enhancement");
			Tap(Btn(M.Enhancement, "ButtonStrongest"));
			Tap(Btn(M.Enhancement, "ButtonEquip"));
			Tap(Btn(M.Equipment, "SortAtk"));
			var cells = M.Equipment.gameObject.FindObject("Content").GetComponentsInChildren<Button>().ToList();
			// Where attack values tie, the sort is expected to keep their earlier order, giving
			// cells 100, 103, 99, 98, and Strongest equips the first three of them.
			Assert.Equal(new[] { 100, 103, 99, 98 }.Select(Cell), cells);
			Tap(Btn(M.Equipment, "ButtonClose"));
			Tap(Btn(M.Enhancement, "ButtonClose"));
			Assert.Equal(new[] { 100, 103, 99 }, Save.EquipWeaponNo);
		}

		[Fact]
		public void EnhanceTapBuysOneLvForNextCostOrNothingWithTooFewCoinsAndBothAreSaved()
		{
			Boot();
			Game.TotalCoin = 30;
			Open("Enhancement");
			// With 30 coins one short press buys a level of weapon 98 for 20, leaving 10; the
			// second press finds 10 too few, so the level stays 2 and the cost text is dimmed to
			// alpha 0.25.
			Press(M.Slots[0], 0.1f);
			Assert.Equal(2ul, Lv(98));
			Assert.True(Game.TotalCoin == 30 - 20);
			Press(M.Slots[0], 0.1f);
			Assert.Equal(2ul, Lv(98));
			Assert.True(Game.TotalCoin == 10);
			Assert.Equal(0.25f, M.Slots[0].transform.Find("TextCost").GetComponent<Text>().color.a);
			Tap(Btn(M.Enhancement, "ButtonClose"));
			// Host.Reset followed by Build starts the scene over; the checks after it expect the
			// spent coins and the new level to come back from the save.
			Host.Reset();
			Build();
			Assert.True(Game.TotalCoin == 10);
			Assert.Equal(2ul, Lv(98));
		}

		[Fact]
		public void GachaFirstPullIsFreeAndGives100ThenADuplicateRefundsCostTimesSaleRate()
		{
			Boot();
			Open("Gacha");
			// The first pull is expected to succeed with no coins and to give weapon 100 at level
			// 1.
			Assert.True(Pull());
			Assert.Equal(1ul, Lv(100));
			Assert.True(Game.TotalCoin == 0);
			Tap(Btn(M.WeaponDetails, "ButtonClose"));
			// Owning every other valid weapon makes the next pull a duplicate: of 1000 coins the
			// pull takes 500, and closing the details refunds 500 times SaleRate, truncated to
			// int.
			Own(WeaponManager.GetValidWeaponData().Where(w => w.No != 98 && w.No != 100).Select(w => (w.No, 1ul)).ToArray());
			Game.TotalCoin = 1000;
			Assert.True(Pull());
			Assert.True(Game.TotalCoin == 500);
			Tap(Btn(M.WeaponDetails, "ButtonClose"));
			Assert.True(Game.TotalCoin == (int)(500 + 500 * M.DataGacha.SaleRate));
			Assert.Equal(2, Save.GachaCount);
		}

		[Fact]
		public void UnpaidPurchaseFailsAndACompletedOneGrantsTickets()
		{
			Boot();
			Open("Purchase");
			Tap(Btn(M.Purchase, "PurchaseItem0"));
			// Without a completed purchase the popup shows the failure text with {code} set to 0
			// and grants no tickets; setting IAPButton.TestCompletePurchase makes the next tap add
			// the first item's Num tickets.
			Assert.Equal(TextData.Get("Text_Purchase_Popup_Failed").Replace("{code}", "0"), Text(M.CommonPopup, "Text"));
			Assert.Equal(0, Save.GachaTicket);
			Tap(Btn(M.CommonPopup, "ButtonClose"));
			IAPButton.TestCompletePurchase = true;
			Tap(Btn(M.Purchase, "PurchaseItem0"));
			Assert.Equal(M.DataGacha.PurchaseList[0].Num, Save.GachaTicket);
		}

		[Fact]
		public void RankingPostsOnGameOverThenListsByScoreWithOwnRank()
		{
			Boot();
			Server(300, 9000, 50);
			Game.AddScore(1000);
			Game.SendStatus(GameStatus.GameOver);
			// 1000 ranks behind 9000, so the own-rank text is the unit text with {n} set to 2, and
			// the list shows all four scores from high to low, each formatted through FromRank and
			// ToUnit(true).
			Host.Seconds(0.5f);
			var unit = TextData.Get("Text_Ranking_Unit");
			Assert.Equal(unit.Replace("{n}", "2"), Text(M.Ranking, "TextMyRank"));
			Open("Ranking");
			var rows = M.Ranking.gameObject.FindObject("Content").transform;
			Assert.Equal(new[] { 9000, 1000, 300, 50 }.Select(s => CustomInteger.FromRank(s).ToUnit(true)),
				Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).Find("TextScore").GetComponent<Text>().text));
		}

		[Fact]
		public void ReviewOnItsPlayCountShowsTheReviewPageOnce()
		{
			Boot();
			// A play count of 4 with a game over is expected to lead to the review request;
			// running the result-end sequence twice then checks that showReviewPage is logged once
			// and that IsReview is stored.
			Save.PlayCount = 4;
			Game.SendStatus(GameStatus.GameOver);
			Host.Frames(2);
			var log = new StringWriter();
			var console = Console.Out;
			// Console output is restored in finally, so a failing tap cannot leave later tests
			// writing into this StringWriter.
			Console.SetOut(log);
			try
			{
				for (int i = 0; i < 2; i++)
				{
					UIManager.Instance.SendEvent(UIEvent.ResultEventEnd);
					Host.Seconds(0.5f);
					Tap(Btn(M.CommonPopup, "ButtonDecide"));
					Host.Seconds(0.5f);
					Tap(Btn(M.CommonPopup, "ButtonDecide"));
				}
			}
			finally { Console.SetOut(console); }
			Assert.Single(log.ToString().Split('\n'), l => l.Contains("showReviewPage"));
			Assert.True(SaveManager.Instance.Config.IsReview);
		}

		[Fact]
		public void PresentAddsCoinsTimesRatioMinusOne()
		{
			var h = Boot();
			// Setting the saved interval one below the configured PresentInterval is expected to
			// put the present on this result.
			Save.PresentInterval = h.Game.PresentInterval - 1;
			Game.AddScore(1000);
			Game.SendStatus(GameStatus.GameOver);
			UIManager.Instance.SendEvent(UIEvent.Result);
			Tap(Btn(M.Present, "ButtonPresent"));
			Tap(Btn(M.CommonPopup, "ButtonDecide"));
			// Score 1000 turns into coins at ScoreToCoinRate, and the present adds that amount
			// times (PresentCoinRatio - 1) on top, so a ratio of 2 doubles it; Save.Coin must
			// match the new total.
			var coin = new CustomInteger(1000) * h.Game.ScoreToCoinRate;
			Assert.True(Game.TotalCoin == coin + coin * (h.Game.PresentCoinRatio - 1f));
			Assert.True(Save.Coin == Game.TotalCoin);
		}

		[Fact]
		public void InterstitialOnTheNthResultOnly()
		{
			var h = Boot();
			var shown = new List<int>();
			var result = 0;
			Action closed = () => shown.Add(result);
			IronSourceEvents.onInterstitialAdClosedEvent += closed;
			try
			{
				// With N = AdInterstitialInterval, each of 2N results waits 1.2 seconds and a
				// closed ad records the current result number, so only N and 2N should appear.
				for (result = 1; result <= 2 * h.System.AdInterstitialInterval; result++)
				{
					UIManager.Instance.SendEvent(UIEvent.Result);
					Host.Seconds(1.2f);
				}
			}
			finally { IronSourceEvents.onInterstitialAdClosedEvent -= closed; }
			Assert.Equal(new[] { h.System.AdInterstitialInterval, 2 * h.System.AdInterstitialInterval }, shown);
		}

		[Fact]
		public void DecideRunsDecideThenCloseAndHeaderPopRestoresTheTitle()
		{
			Boot();
			var log = new List<string>();
			UIManager.Instance.Show("CommonPopup", new PopupParam { ArgmentObject = new CommonPopup.PopupParam { Type = CommonPopup.PopupType.Double, Text = "?" } })
				.SetDecide(() => log.Add("decide")).SetCancel(() => log.Add("cancel")).SetClose(() => log.Add("close"));
			Host.Seconds(0.5f);
			Tap(Btn(M.CommonPopup, "ButtonDecide"));
			// On a Double popup Decide runs the decide callback and then the close callback, and
			// not cancel.
			Assert.Equal(new[] { "decide", "close" }, log);
			Open("Enhancement");
			Tap(Btn(M.Enhancement, "ButtonEquip"));
			// Opening Equipment sets the header title to its own text, and closing it is expected
			// to bring back Enhancement's title Text_Equip.
			Assert.Equal(TextData.Get("Text_Equipment"), Text(M.Header.transform, "TextName"));
			Tap(Btn(M.Equipment, "ButtonClose"));
			Assert.Equal(TextData.Get("Text_Equip"), Text(M.Header.transform, "TextName"));
		}
	}
}
