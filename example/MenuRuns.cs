// The menu jobs of the main scene, each driven from its start by the screens' buttons (pointer clicks, presses), printing what the
// screens show and the saved values: equip, enhance, gacha, purchase, ranking, review, present, ads, popups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LansaNo.Ad;
using LansaNo.App;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Core.UI;
using static MainScene;

public static class MenuRuns
{
	static MenuHandles M => Menus;
	static GameController Game => GameController.Instance;
	static SaveManager.GameData Save => SaveManager.Instance.Game;
	static bool _WaitTap;

	//============================================================
	// Helpers (the tests use them too)
	//============================================================

	/// <summary>A clean save, the main scene and its first frames (PlayCount 1: the first-play tutorial is a scene of its own).</summary>
	public static Handles Begin()
	{
		var h = Fresh();
		Game.StreamEvent.Where(e => e == GameEvent.WaitTap).Subscribe(_ => _WaitTap = true);
		Host.Frames(2);
		return h;
	}

	/// <summary>A click, then the frames of the screens' 0.3 s animation (UIBase takes no button while a screen moves).</summary>
	public static void Tap(Component c, float sec = 0.5f)
	{
		Click(c);
		Host.Seconds(sec);
	}

	/// <summary>A footer menu button (UIManager.ShowFromInspector).</summary>
	public static void Open(string screen) => Tap(Btn(M.Footer.transform, "Menu" + screen));

	/// <summary>Pointer down, held sec, pointer up: a tap, or a long press.</summary>
	public static void Press(Component c, float sec)
	{
		var e = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(c.gameObject, e, ExecuteEvents.pointerDownHandler);
		Host.Seconds(sec);
		ExecuteEvents.Execute(c.gameObject, e, ExecuteEvents.pointerUpHandler);
		Host.Frame();
	}

	/// <summary>Weapons of a saved game (number, Lv), applied as on load.</summary>
	public static void Own(params (int No, ulong Lv)[] weapons)
	{
		foreach (var w in weapons) Save.WeaponList.Add(new SaveManager.WeaponData { No = w.No, Lv = w.Lv });
		Game.ApplyWeaponList();
	}

	/// <summary>A short play to the Result screen: WaitTap, the start tap and a tap on the player, the score of the shot enemies, the player hit, the GameOver tally.</summary>
	public static bool PlayToResult(Handles h, int score)
	{
		if (!Until(() => _WaitTap, 20f)) return false;
		_WaitTap = false;
		Click(h.StartButton);
		Host.Frame();
		StageRun.Grab(h);
		Mouse(h.Player.transform.position, false);
		Host.Seconds(1f);
		Game.AddScore(score);
		Game.SendEvent(GameEvent.Death);
		if (!Until(() => h.GameOver.IsShow && h.GameOverDecide.interactable, 10f)) return false;
		Say("GameOver: " + Texts(h.GameOver));
		Tap(h.GameOverDecide);
		return h.Result.IsShow;
	}

	public static Button Cell(int no) => M.Equipment.gameObject.FindObject("Content").GetComponentsInChildren<Button>()
		.First(b => b.gameObject.FindEx("TextName").GetText().text.Replace("\n", " ") == WeaponManager.GetWeaponData(no, 1).Weapon.WeaponName);

	static void Say(string s) => Console.WriteLine($"[{Time.time:0.00}s] {s}");
	static string Weapons() => string.Join(", ", Save.WeaponList.Select(w => $"{w.No} Lv{w.Lv}"));
	static string Header() => $"header \"{M.Header.FindObject("TextName").GetText().text}\" shown {M.Header.GetComponent<LansaNo.App.View.Header>().IsShow}";
	static string Slots() => string.Join(" | ", M.Slots.Select(s => Texts(s) + $" cost alpha {s.gameObject.FindEx("TextCost").GetText().color.a:0.00}"));
	static string List() => string.Join(" | ", M.Equipment.gameObject.FindObject("Content").GetComponentsInChildren<WeaponSelectItem>().Select(Texts));

	//============================================================
	// Runs
	//============================================================

	/// <summary>equip: Enhancement → Equipment, sorted by Get/Atk/Rarity; slot 2 tapped, a weapon tapped, WeaponDetails → Equip; saved on close.</summary>
	public static void Equip()
	{
		Begin();
		Own((99, 5), (101, 3), (100, 2), (104, 1));
		Say($"owned {Weapons()}; equipped {string.Join(",", Save.EquipWeaponNo)}");
		Open("Enhancement");
		Tap(Btn(M.Enhancement, "ButtonEquip"));
		Step($"Equipment, {Header()}", M.Equipment.IsShow);
		foreach (var sort in new[] { "SortGet", "SortAtk", "SortRarity" })
		{
			Tap(Btn(M.Equipment, sort));
			Say($"{sort}: {List()}");
		}
		Tap(Btn(M.Equipment, "Slot1"));
		Say("slot 2 tapped (the cells play IsEmphasis); the Reflect Laser tapped");
		Tap(Cell(104));
		Step("WeaponDetails: " + Texts(M.WeaponDetails), M.WeaponDetails.IsShow);
		Tap(Btn(M.WeaponDetails, "ButtonEquipment"));
		Say("equip slots: " + string.Join(" | ", Enumerable.Range(0, 3).Select(i => Texts(Btn(M.Equipment, "Slot" + i)))));
		Tap(Btn(M.Equipment, "ButtonClose"));
		Say($"Equipment closed; saved EquipWeaponNo {string.Join(",", Save.EquipWeaponNo)}");
		Tap(Btn(M.Enhancement, "ButtonClose"));
		Say($"Enhancement closed (SaveWeaponData): saved EquipWeaponNo {string.Join(",", Save.EquipWeaponNo)}; {Header()}");
	}

	/// <summary>enhance: a tap (+1 Lv for NextCost), Strongest, a long press in steps priced by GetCostSum until the coins run short, max level by video.</summary>
	public static void Enhance()
	{
		Begin();
		Own((99, 500), (101, 3), (104, 1));
		Game.TotalCoin = 1000;
		Say($"weapons {Weapons()}; coins set to 1000");
		Open("Enhancement");
		Say("slots: " + Slots());
		Press(M.Slots[0], 0.1f);
		Say($"tap on slot 1: {Texts(M.Slots[0])}; coins {Game.TotalCoin}");
		Tap(Btn(M.Enhancement, "ButtonStrongest"));
		Say("Strongest: " + Slots());
		Game.TotalCoin = 100000000;
		Say("coins set to 100000000; a long press on slot 1 for 5 s (after 1 s of repeats, steps of Lv/100 priced by GetCostSum):");
		using (Game.StreamEquip.Where(e => e.Slot == 0).Subscribe(e => Say($"   Lv {e.WeaponParameter.Lv}, coins {Game.TotalCoin}")))
			Press(M.Slots[0], 5f);
		Say("slot 1 now: " + Slots().Split(" | ")[0]);
		var lv = Save.WeaponList.First(w => w.No == 99).Lv;
		Press(M.Slots[0], 0.1f);
		Say($"too few coins: a tap buys nothing (Lv {lv} → {Save.WeaponList.First(w => w.No == 99).Lv}, coins {Game.TotalCoin})");
		Tap(Btn(M.Enhancement, "ButtonEquip"));
		Tap(Cell(104));
		Say("WeaponDetails: " + Texts(M.WeaponDetails));
		Tap(Btn(M.WeaponDetails, "ButtonEnhancement"));
		Say("CommonPopup: " + Texts(M.CommonPopup));
		Tap(Btn(M.CommonPopup, "ButtonDecide"));
		Say($"after the rewarded video: {Weapons()}; WeaponDetails {Texts(M.WeaponDetails)}");
		Tap(Btn(M.WeaponDetails, "ButtonClose"));
		Tap(Btn(M.Equipment, "ButtonClose"));
		Tap(Btn(M.Enhancement, "ButtonClose"));
		Say($"closed: saved weapons {Weapons()}, equipped {string.Join(",", Save.EquipWeaponNo)}; coins {Game.TotalCoin}");
	}

	/// <summary>gacha: the free first pull (weapon 100), pulls paid by coins (new or refunded), one by ticket, the goods list.</summary>
	public static void Gacha()
	{
		Begin();
		var d = M.DataGacha;
		Open("Gacha");
		Say($"Gacha: cost = (GachaCount-1)^{d.CostN}*{d.CostA}+{d.CostC}, SaleRate {d.SaleRate}; {Texts(M.Gacha)}; {Header()}");
		Pulled();
		Game.TotalCoin = 3000;
		Say("coins set to 3000");
		for (int i = 0; i < 3; i++) Pulled();
		UIManager.Instance.AddGachaTicket(1);
		Say("one gacha ticket added (as a bought one)");
		Pulled();
		Tap(Btn(M.Gacha, "ButtonGoodsList"));
		Say("MessagePopup: " + Texts(M.MessagePopup));
		Tap(Btn(M.MessagePopup, "ButtonClose"));
		Tap(Btn(M.Gacha, "ButtonClose"));
		Say($"saved: GachaCount {Save.GachaCount}, weapons {Weapons()}, coins {Save.Coin}, tickets {Save.GachaTicket}");
	}

	/// <summary>The gacha button, its animation, the result's WeaponDetails shown.</summary>
	public static bool Pull()
	{
		Click(Btn(M.Gacha, "ButtonGacha"));
		var shown = Until(() => M.WeaponDetails.IsShow, 5f);
		Host.Seconds(0.5f);
		return shown;
	}

	static void Pulled()
	{
		var coins = Game.TotalCoin;
		var tickets = Save.GachaTicket;
		Step($"pull {Save.GachaCount + 1}", Pull());
		Say("   WeaponDetails: " + Texts(M.WeaponDetails));
		Tap(Btn(M.WeaponDetails, "ButtonClose"));
		Say($"   closed: coins {coins} → {Game.TotalCoin}, tickets {tickets} → {Save.GachaTicket}; saved GachaCount {Save.GachaCount}, weapons {Weapons()}; next cost {M.Gacha.gameObject.FindObject("TextCost").GetText().text}");
	}

	/// <summary>purchase: the shop on the billing stand-in; the store answers unpaid: the failure popup, nothing granted.</summary>
	public static void Purchase()
	{
		Begin();
		Open("Purchase");
		Step("Purchase: " + Texts(M.Purchase), M.Purchase.IsShow);
		Tap(Btn(M.Purchase, "ButtonIntroduction"));
		Say("MessagePopup: " + Texts(M.MessagePopup));
		Tap(Btn(M.MessagePopup, "ButtonClose"));
		for (int i = 0; i < 2; i++)
		{
			Tap(Btn(M.Purchase, "PurchaseItem" + i));
			Say($"PurchaseItem{i} ({M.DataGacha.PurchaseList[i].Type}): CommonPopup {Texts(M.CommonPopup)}; tickets {Save.GachaTicket}, weapons {Weapons()}");
			Tap(Btn(M.CommonPopup, "ButtonClose"));
		}
		Tap(Btn(M.Purchase, "ButtonClose"));
	}

	/// <summary>ranking: the IP answer from a local file, the score posted on GameOver, the own rank, the top list; no answer hides the ID.</summary>
	public static void Ranking()
	{
		Directory.CreateDirectory(SaveDir);
		File.WriteAllText(IpAnswer, "{\"status\":\"success\",\"countryCode\":\"TW\"}");
		var h = Begin();
		var id = M.Ranking.gameObject.FindObject("TextMyID");
		Say($"IP answer {LansaNo.Utility.Utility.IpApiUrl}: {File.ReadAllText(IpAnswer)} → TextMyID shown {id.activeSelf} \"{id.GetText().text}\"");
		foreach (var (user, score) in new[] { ("player-a", 12000), ("player-b", 800), ("player-c", 5400), ("player-d", 30000), ("player-e", 2500) })
		{
			var o = new NCMB.NCMBObject("Ranking");
			o["Score"] = score;
			o["UserId"] = user;
			o["Invalid"] = false;
			o["PlayCount"] = 1;
			o.SaveAsync(null);
		}
		Say("five other players on the server: 30000, 12000, 5400, 2500, 800");
		Step("a play scoring 6000, GameOver, Result", PlayToResult(h, 6000));
		Say($"posted; own rank {M.Ranking.gameObject.FindObject("TextMyRank").GetText().text}");
		Open("Ranking");
		Say($"Ranking: {Header()}; my score {M.Ranking.gameObject.FindObject("TextMyScore").GetText().text}, saved Rank {Save.Rank}");
		var rows = M.Ranking.gameObject.FindObject("Content").transform;
		for (int i = 0; i < rows.childCount; i++) Say("   " + Texts(rows.GetChild(i)));
		Tap(Btn(M.Ranking, "ButtonClose"));
		File.Delete(IpAnswer);
		Begin();
		Say($"no IP answer (file absent): TextMyID shown {M.Ranking.gameObject.FindObject("TextMyID").activeSelf}");
	}

	/// <summary>review: PlayCount reaches a ReviewPlayCount on GameOver; after the result the CommonPopup chain; yes → Plugins.ShowReviewPage.</summary>
	public static void Review()
	{
		var h = Begin();
		Save.PlayCount = 4;
		Say($"ReviewPlayCount [{string.Join(",", h.System.ReviewPlayCount)}], PlayCount 4, IsReview {SaveManager.Instance.Config.IsReview}");
		Step("a play, GameOver (PlayCount 5), Result", PlayToResult(h, 1000));
		Step("ResultEventEnd, the review popup", Until(() => M.CommonPopup.IsShow, 10f));
		Host.Seconds(0.5f);
		Say("CommonPopup: " + Texts(M.CommonPopup));
		Tap(Btn(M.CommonPopup, "ButtonDecide"));
		Until(() => M.CommonPopup.IsShow, 2f);
		Host.Seconds(0.5f);
		Say("CommonPopup: " + Texts(M.CommonPopup));
		Tap(Btn(M.CommonPopup, "ButtonDecide"));
		Say($"saved IsReview {SaveManager.Instance.Config.IsReview}");
	}

	/// <summary>present: on the Result after PresentInterval results the present button; decide → rewarded video → CalcPresent.</summary>
	public static void Present()
	{
		var h = Begin();
		Save.PresentInterval = 2;
		Step("a play scoring 5000, GameOver, Result", PlayToResult(h, 5000));
		Host.Seconds(1.5f);
		var present = Btn(M.Present, "ButtonPresent");
		Say($"PresentInterval {Save.PresentInterval} (every {h.Game.PresentInterval}) IsPresent {Game.IsPresent}; button {Texts(present)} alpha {present.GetComponent<CanvasGroup>().alpha} interactable {present.interactable}; coins {Game.TotalCoin}");
		Tap(present);
		Say("CommonPopup: " + Texts(M.CommonPopup));
		Tap(Btn(M.CommonPopup, "ButtonDecide"));
		Host.Seconds(2.5f);
		Say($"after the video: coins {Game.TotalCoin} (saved {Save.Coin}), PresentInterval {Save.PresentInterval}; Result {Texts(h.Result)}");
	}

	/// <summary>ads: the layout on a tall screen, banner/rectangle by status and screens, the interstitial every N results, PopupAd.</summary>
	public static void Ads()
	{
		var (w, ht) = (Screen.width, Screen.height);
		(Screen.width, Screen.height) = (1125, 2436);
		var h = Begin();
		var shown = 0;
		Action closed = () => shown++;
		IronSourceEvents.onInterstitialAdClosedEvent += closed;
		Say($"screen 1125x2436: CanvasScaler.matchWidthOrHeight {h.CanvasUI.GetComponent<CanvasScaler>().matchWidthOrHeight}, CanvasAspectSetter left {h.CanvasUI.GetComponent<LansaNo.App.View.CanvasAspectSetter>() != null}, footer y {((RectTransform)M.Footer.transform).anchoredPosition.y}");
		Say($"AdRectangle shown {AdRectangle.IsShow}");
		for (int i = 1; i <= h.System.AdInterstitialInterval; i++)
		{
			Step($"result {i}", PlayToResult(h, 100));
			Host.Seconds(1.5f);
			Say($"InterstitialCount {Save.Ad.InterstitialCount}, interstitials shown {shown}, AdRectangle shown {AdRectangle.IsShow}");
			if (i == 1)
			{
				Open("Enhancement");
				Say($"Enhancement open: AdRectangle shown {AdRectangle.IsShow}");
				Tap(Btn(M.Enhancement, "ButtonClose"));
				Say($"closed: AdRectangle shown {AdRectangle.IsShow}");
			}
			Tap(h.ResultDecide);
			Say($"retry: AdRectangle shown {AdRectangle.IsShow}");
		}
		Open("PopupAd");
		var bg = M.PopupAd.gameObject.FindObject("Bg");
		Say($"PopupAd open: Bg {bg.activeSelf}");
		Host.Seconds(h.System.AdPopupDelay);
		Say($"after AdPopupDelay {h.System.AdPopupDelay} s: Bg {bg.activeSelf}, AdRectangle shown {AdRectangle.IsShow}");
		Tap(Btn(M.PopupAd, "ButtonClose"));
		Say($"PopupAd closed: AdRectangle shown {AdRectangle.IsShow}");
		AdInterstitialUnityAds.Show();
		IronSourceEvents.onInterstitialAdClosedEvent -= closed;
		(Screen.width, Screen.height) = (w, ht);
	}

	/// <summary>popups: UIManager.Show with callbacks, CommonPopup single/double, MessagePopup, PopupBg, the header stack, Custom with its preview, Balloon.</summary>
	public static void Popups()
	{
		Begin();
		var log = new List<string>();
		PopupParam Show(string name, object arg) => UIManager.Instance.Show(name, new PopupParam { ArgmentObject = arg })
			.SetDecide(() => log.Add("decide")).SetCancel(() => log.Add("cancel")).SetClose(() => log.Add("close"));
		foreach (var (type, button) in new[] { (CommonPopup.PopupType.Single, "ButtonClose"), (CommonPopup.PopupType.Double, "ButtonDecide"), (CommonPopup.PopupType.Double, "ButtonCancel") })
		{
			log.Clear();
			Show("CommonPopup", new CommonPopup.PopupParam { Type = type, TextId = "Text_Review1" });
			Host.Seconds(0.5f);
			var bg = M.PopupBg.transform;
			Say($"CommonPopup {type}: {Texts(M.CommonPopup)}, buttons {string.Join(",", M.CommonPopup.GetComponentsInChildren<Button>().Select(b => b.name))}; PopupBg shown {bg.Find("Root").gameObject.activeSelf} at {bg.GetSiblingIndex()} under CommonPopup at {M.CommonPopup.transform.GetSiblingIndex()}");
			Tap(Btn(M.CommonPopup, button));
			Say($"{button}: callbacks {string.Join(" → ", log)}; PopupBg shown {bg.Find("Root").gameObject.activeSelf}");
		}
		Show("MessagePopup", new MessagePopup.PopupParam { Title = "Title", Comment = "line 1\nline 2\nline 3" });
		Host.Seconds(0.5f);
		Say($"MessagePopup: {Texts(M.MessagePopup)}, comment height {((RectTransform)M.MessagePopup.gameObject.FindObject("TextComment").transform).sizeDelta.y}");
		Tap(Btn(M.MessagePopup, "ButtonClose"));
		Open("Enhancement");
		Say("Enhancement: " + Header());
		Tap(Btn(M.Enhancement, "ButtonEquip"));
		Say("Equipment: " + Header());
		Tap(Btn(M.Equipment, "ButtonClose"));
		Say("Equipment closed: " + Header());
		var balloon = M.Slots[0].transform.Find("Balloon").GetComponent<CanvasGroup>();
		for (int i = 0; i < 5; i++) Press(M.Slots[0], 0.05f);
		Host.Seconds(0.4f);
		Say($"5 short taps on slot 1 (no coins): Balloon alpha {balloon.alpha:0.00}");
		Host.Seconds(3f);
		Say($"3 s later: Balloon alpha {balloon.alpha:0.00}");
		Tap(Btn(M.Enhancement, "ButtonClose"));
		Say("Enhancement closed: " + Header());
		Open("Custom");
		Say($"Custom: {Header()}; Preview children active {M.Preview.transform.GetChild(0).gameObject.activeSelf}, weapons {string.Join(",", M.Preview.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Weapon9") || t.name.StartsWith("Weapon1")).Select(t => t.name))}");
		Tap(Btn(M.Custom, "ButtonClose"));
		Say($"Custom closed: {Header()}; Preview children active {M.Preview.transform.GetChild(0).gameObject.activeSelf}");
	}
}
