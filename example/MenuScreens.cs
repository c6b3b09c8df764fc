// The menu screens of the main scene as the game lays them out under CanvasUI: each screen an object named after its class with its
// "Root" and the buttons and texts it finds by name, the weapon cell and ranking row prefabs, the footer menu, the weapon preview,
// the review, and the ad objects. Blank placeholder art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using LansaNo.Ad;
using LansaNo.App;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Touch;
using RankingView = LansaNo.App.View.Ranking;

public static partial class MainScene
{
	/// <summary>The menu screens the runs and tests reach into.</summary>
	public sealed class MenuHandles
	{
		public GameObject Footer, Header, PopupBg, Preview;
		public CommonPopup CommonPopup;
		public MessagePopup MessagePopup;
		public WeaponDetails WeaponDetails;
		public Equipment Equipment;
		public Enhancement Enhancement;
		public EquipmentSlot[] Slots;
		public Gacha Gacha;
		public Purchase Purchase;
		public RankingView Ranking;
		public Custom Custom;
		public PopupAd PopupAd;
		public Present Present;
		public DataGacha DataGacha;
	}

	public static MenuHandles Menus;

	/// <summary>Answer file of the IP-lookup address (Utility.IpApiUrl points here: absent = no answer).</summary>
	public static string IpAnswer => Path.Combine(SaveDir, "ip-api.json");

	/// <summary>The button named so under c.</summary>
	public static Button Btn(Component c, string name) => c.gameObject.FindObject(name).GetComponent<Button>();

	/// <summary>The shown texts under c (active and enabled): "name text, ...".</summary>
	public static string Texts(Component c) =>
		string.Join(", ", c.GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => $"{t.name} \"{t.text.Replace("\n", " / ")}\""));

	/// <summary>
	/// Each screen is made by UIScreen&lt;T&gt; under the canvas, which hands back its "Root"
	/// through `root`; the nodes after it are created under that root by name and tied to the
	/// screen's private fields with Set. Each string given to Set names a field of that class, such
	/// as "_BtnGacha". The order matters only where one part refers to another. Preview's _View
	/// takes the Gacha, Custom and Enhancement objects, so it is wired after all three exist.
	/// </summary>
	static partial void AddMenus(Handles h)
	{
		var m = Menus = new MenuHandles { DataGacha = Data<DataGacha>() };
		var canvas = h.CanvasUI;
		// The IP lookup address becomes the file URI of IpAnswer. The Ranking run writes an answer
		// there before Begin and deletes it to show the no-answer case.
		LansaNo.Utility.Utility.IpApiUrl = new Uri(IpAnswer).AbsoluteUri;
		// WeaponSelectItem reads the shell's number from its prefab name ("Shell" + number)
		foreach (ShellType t in Enum.GetValues(typeof(ShellType))) h.Prefabs["Shell" + t].name = "Shell" + (int)t;
		// The Ads run later checks whether this CanvasAspectSetter is still on the canvas after a
		// tall screen.
		canvas.AddComponent<CanvasAspectSetter>();
		m.Header = canvas.FindEx("Header");
		m.PopupBg = canvas.FindEx("PopupBg");
		m.Present = canvas.GetComponentInChildren<Present>();
		// The header's GachaTicket child gets a Text named "Text" and a GachaTicket component on
		// that text.
		TextNode("Text", m.Header.FindObject("GachaTicket")).gameObject.AddComponent<GachaTicket>();

		m.Custom = UIScreen<Custom>(canvas, out var root);
		ButtonNode("ButtonClose", root);

		m.Enhancement = UIScreen<Enhancement>(canvas, out root);
		ButtonNode("ButtonClose", root);
		// The Strongest button is both a named child, tapped by the runs through Btn, and the
		// screen's _BtnStrongest field.
		Set(m.Enhancement, "_BtnStrongest", ButtonNode("ButtonStrongest", root));
		Set(m.Enhancement, "_IconSp", Ui<Image>("IconSp", root).gameObject.AddComponent<IconSp>());
		// There are three slots, EquipmentSlot0 to EquipmentSlot2, and their array index equals
		// the "_Slot" each is given. The runs press Slots[0] as "slot 1".
		m.Slots = Enumerable.Range(0, 3).Select(i => Slot(root, i)).ToArray();
		// This listener only calls ShowFromInspector at click time, so Equipment can be built
		// below it.
		ButtonNode("ButtonEquip", root).onClick.AddListener(() => UIManager.Instance.ShowFromInspector("Equipment"));

		m.Equipment = UIScreen<Equipment>(canvas, out root);
		ButtonNode("ButtonClose", root);
		// Content is a GridLayoutGroup under "Scroll" with 300×300 cells. MenuRuns.Cell finds its
		// weapon buttons through the name "Content".
		var content = Ui<GridLayoutGroup>("Content", Ui<RectTransform>("Scroll", root).gameObject);
		content.cellSize = new Vector2(300f, 300f);
		Set(m.Equipment, "_Content", content.transform);
		// The list prefab is a Cell with no parent and slot -1, so it stops before the slot-only
		// fields. Prefab turns it into the template that Equipment is given as _PrefabScrollItem.
		Set(m.Equipment, "_PrefabScrollItem", Prefab(Cell<WeaponSelectItem>("WeaponSelectItem", null, -1).gameObject));
		// The three equip cells are named "Slot0" to "Slot2", so the run's tap on "Slot1" is the
		// second slot. They are cast to WeaponSelectItem to fill a base-typed array.
		Set(m.Equipment, "_Slots", Enumerable.Range(0, 3).Select(i => (WeaponSelectItem)Cell<WeaponSelectItemEquip>("Slot" + i, root, i)).ToArray());
		// Each button is named "Sort" plus the enum name; for example, SortType.Atk gives
		// "SortAtk", which the Equip run taps. _SortType gets the enum as an int.
		foreach (var type in new[] { SortType.Get, SortType.Atk, SortType.Rarity })
		{
			var b = ButtonNode("Sort" + type, root);
			var sort = b.gameObject.AddComponent<SortButton>();
			// Each sort button gets two placeholder background sprites, SortBg0 and SortBg1.
			Set(sort, "_SpriteBg", Sprites("SortBg", 2));
			Set(sort, "_ImageBg", b.GetComponent<Image>());
			Set(sort, "_Text", TextNode("Text", b.gameObject));
			Set(sort, "_SortType", (int)type);
		}

		m.Gacha = UIScreen<Gacha>(canvas, out root);
		ButtonNode("ButtonClose", root);
		Set(m.Gacha, "_DataGacha", m.DataGacha);
		Set(m.Gacha, "_BtnGacha", ButtonNode("ButtonGacha", root));
		// The machine has two states: Idle at rest, switching to Play when IsPlay is set and back
		// to Idle when it is cleared.
		var anim = Ui<Animator>("Machine", root);
		anim.DefaultState = "Idle";
		anim.AddTransition("Idle", "IsPlay", "Play");
		anim.AddTransition("Play", "!IsPlay", "Idle");
		Set(m.Gacha, "_Anim", anim);
		Set(m.Gacha, "_Effect", Ui<Image>("Effect", root).gameObject);
		// Cost and Ticket each get an object (_Cost, _Ticket) and a text inside it (_TextCost,
		// _TextTicket). The Gacha run reads TextCost as the next price.
		foreach (var f in new[] { "Cost", "Ticket" })
		{
			var go = Ui<RectTransform>(f, root).gameObject;
			Set(m.Gacha, "_" + f, go);
			Set(m.Gacha, "_Text" + f, TextNode("Text" + f, go));
		}
		Set(m.Gacha, "_BtnGoodsList", ButtonNode("ButtonGoodsList", root));
		// The three particle objects start inactive.
		for (int i = 1; i <= 3; i++)
		{
			var go = Ui<Image>("EffectParticle" + i, root).gameObject;
			go.SetActive(false);
			Set(m.Gacha, "_EffectParticle" + i, go);
		}

		m.Purchase = UIScreen<Purchase>(canvas, out root);
		ButtonNode("ButtonClose", root);
		Set(m.Purchase, "_ButtonIntroduction", ButtonNode("ButtonIntroduction", root));
		Set(m.Purchase, "_ButtonNboSCTL", ButtonNode("ButtonNboSCTL", root));
		// One purchase button is made per PurchaseList entry, and _Index ties button i to entry i.
		// The product id is a fixed prefix plus the entry's Type in lower case. IAPButton and
		// PurchaseItem share the same TextAmount text.
		for (int i = 0; i < m.DataGacha.PurchaseList.Count; i++)
		{
			var go = ButtonNode("PurchaseItem" + i, root).gameObject;
			go.AddComponent<CanvasGroup>();
			var iap = go.AddComponent<IAPButton>();
			iap.productId = "com.lansano.shooter." + m.DataGacha.PurchaseList[i].Type.ToString().ToLower();
			iap.priceText = TextNode("TextAmount", go);
			var item = go.AddComponent<PurchaseItem>();
			Set(item, "_DataGacha", m.DataGacha);
			Set(item, "_Index", i);
			Set(item, "_Icon", Ui<Image>("Icon", go).gameObject);
			Set(item, "_TextAmount", iap.priceText);
		}

		m.Ranking = UIScreen<RankingView>(canvas, out root);
		ButtonNode("ButtonClose", root);
		// TextMyRank, TextMyScore and TextMyID are both named children and fields. TextMyID is
		// what the Ranking run checks for visibility.
		foreach (var f in new[] { "TextMyRank", "TextMyScore", "TextMyID" }) Set(m.Ranking, "_" + f, TextNode(f, root));
		root.FindEx("TextMyRank").GetText().color = new Color(1f, 0.8f, 0f);
		Set(m.Ranking, "_Content", Ui<VerticalLayoutGroup>("Content", root).transform);
		// The ranking row is built with no parent at 1000×120, with TextRank and TextScore, then
		// made into _PrefabItem. The run prints the texts of each child the screen adds to
		// Content.
		var row = Ui<RectTransform>("RankingItem", null);
		row.sizeDelta = new Vector2(1000f, 120f);
		TextNode("TextRank", row.gameObject);
		TextNode("TextScore", row.gameObject);
		Set(m.Ranking, "_PrefabItem", Prefab(row.gameObject));
		Set(m.Ranking, "_BtnAnim", Ui<Image>("BtnAnim", root).gameObject);

		m.WeaponDetails = UIScreen<WeaponDetails>(canvas, out root);
		ButtonNode("ButtonClose", root);
		foreach (var f in new[] { "TextName", "TextLv", "TextAtk", "TextAcquired" }) Set(m.WeaponDetails, "_" + f, TextNode(f, root));
		foreach (var f in new[] { "ImageRarity", "ImageSpecial", "ImageShellType" }) Set(m.WeaponDetails, "_" + f, Ui<Image>(f, root));
		foreach (var f in new[] { "CostBg", "ImageLv", "ImageAtk" }) Set(m.WeaponDetails, "_" + f, Ui<Image>(f, root).gameObject);
		// TextCost is created under CostBg, so when CostBg is inactive its text is hidden with it.
		Set(m.WeaponDetails, "_TextCost", TextNode("TextCost", root.FindEx("CostBg")));
		root.FindEx("TextAcquired").GetText().text = "ACQUIRED";
		Set(m.WeaponDetails, "_BtnEquipment", ButtonNode("ButtonEquipment", root));
		Set(m.WeaponDetails, "_BtnEnhancement", ButtonNode("ButtonEnhancement", root));

		m.MessagePopup = UIScreen<MessagePopup>(canvas, out root);
		Set(m.MessagePopup, "_TextTitle", TextNode("TextTitle", root));
		Set(m.MessagePopup, "_TextComment", TextNode("TextComment", root));
		ButtonNode("ButtonClose", root);

		m.CommonPopup = UIScreen<CommonPopup>(canvas, out root);
		Set(m.CommonPopup, "_Text", TextNode("Text", root));
		// All four buttons are created in this order. The Popups run lists the ones still active
		// for each PopupType, because GetComponentsInChildren skips inactive objects by default.
		Set(m.CommonPopup, "_Btn", new[] { "ButtonDecide", "ButtonCancel", "ButtonClose", "ButtonXClose" }.Select(n => ButtonNode(n, root).gameObject).ToList());

		m.PopupAd = UIScreen<PopupAd>(canvas, out root);
		ButtonNode("ButtonClose", root);
		Set(m.PopupAd, "_DataSystem", h.System);
		// Bg starts inactive. The Ads run checks whether it is active after AdPopupDelay seconds.
		var bg = Ui<Image>("Bg", root).gameObject;
		bg.SetActive(false);
		Set(m.PopupAd, "_Bg", bg);

		// フッターのメニュー: Inspector の onClick (UIManager.ShowFromInspector, 広告ポップアップは StartCoroutine("DelayPopup") も)
		m.Footer = Ui<AnchorFooter>("Footer", canvas).gameObject;
		// Each footer button is named "Menu" plus the screen name, which MenuRuns.Open clicks.
		// foreach gives each lambda its own `name`, so every button shows its own screen.
		foreach (var name in new[] { "Enhancement", "Gacha", "Purchase", "Ranking", "Custom", "PopupAd" })
			ButtonNode("Menu" + name, m.Footer).onClick.AddListener(() => UIManager.Instance.ShowFromInspector(name));
		// DelayPopup is a private instance method, looked up once here and invoked on each click
		// as a coroutine on PopupAd. If it is not found, `delay` is null and the click throws.
		var delay = typeof(PopupAd).GetMethod("DelayPopup", BindingFlags.Instance | BindingFlags.NonPublic);
		m.Footer.FindEx("MenuPopupAd").GetButton().onClick.AddListener(() => m.PopupAd.StartCoroutine((IEnumerator)delay.Invoke(m.PopupAd, null)));

		m.Preview = Node("Preview");
		Node("Weapon", m.Preview).AddComponent<LansaNo.App.Weapon>();	// its Start (StreamEquip) before Preview's, which hides it
		var preview = m.Preview.AddComponent<Preview>();
		// Preview is tied to the Gacha, Custom and Enhancement screens. The Popups run reads
		// whether Preview's first child is active when Custom opens and closes.
		Set(preview, "_View", new[] { m.Gacha.gameObject, m.Custom.gameObject, m.Enhancement.gameObject });
		Set(preview, "_CameraPreview", Node("CameraPreview").AddComponent<Camera>());
		Set(preview, "_WeaponDetails", m.WeaponDetails);

		// Review gets the system data whose ReviewPlayCount the Review run prints.
		Set(Node("Review").AddComponent<Review>(), "_DataSystem", h.System);
		// The ad objects are scene-root nodes, each holding one component.
		Node("AdBanner").AddComponent<AdBanner>();
		Node("AdRectangle").AddComponent<AdRectangle>();
		Node("AdRectanglePopup").AddComponent<AdRectanglePopup>();
		Node("AdInterstitialIronSource").AddComponent<AdInterstitialIronSource>();
		Node("AdInterstitialUnityAds").AddComponent<AdInterstitialUnityAds>();
		Node("AdVideoIronSource").AddComponent<AdVideoIronSource>();
	}

	/// <summary>
	/// This makes n placeholder sprites named by index; for example, Sprites("SlotBg", 3) gives
	/// SlotBg0, SlotBg1 and SlotBg2.
	/// </summary>
	static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();

	/// <summary>A weapon cell (list item, or an equip slot when slot ≥ 0): button, texts, rarity, orbit marks, slot header.</summary>
	static T Cell<T>(string name, GameObject parent, int slot) where T : WeaponSelectItem
	{
		var go = ButtonNode(name, parent).gameObject;
		go.AddComponent<Animator>();
		var cell = go.AddComponent<T>();
		Set(cell, "_Slot", slot);
		Set(cell, "_TextName", TextNode("TextName", go));
		Set(cell, "_TextAtk", TextNode("TextAtk", go));
		Set(cell, "_ImageRarity", Ui<Image>("ImageRarity", go));
		Set(cell, "_ImageShellType", Ui<Image>("ImageShellType", go));
		Set(cell, "_ImageOrbit", Enumerable.Range(0, 3).Select(i => Ui<Image>("ImageOrbit" + i, go)).ToArray());
		// SpriteShell is a private nested type, so its list is built by reflection as an empty
		// List<SpriteShell>.
		Set(cell, "_SpriteShell", Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(WeaponSelectItem).GetNestedType("SpriteShell", BindingFlags.NonPublic))));
		Set(cell, "_EnhancementBg", Ui<Image>("EnhancementBg", go).gameObject);
		Set(cell, "_EnhancementHeader", Ui<Image>("EnhancementHeader", go));
		Set(cell, "_EnhancementHeaderSprite", Sprites("SlotHeader", 3));
		// List items (slot -1) stop here, so they have no Unit, BgEffect or selection backgrounds.
		if (slot < 0) return cell;
		Set(cell, "_ImageBg", go.GetComponent<Image>());
		Set(cell, "_Unit", Ui<RectTransform>("Unit", go).gameObject);
		Set(cell, "_BgNonSelect", Sprites("SlotBg", 3));
		Set(cell, "_BgSelected", Sprites("SlotBgSelected", 3));
		Set(cell, "_BgEffect", Ui<Image>("BgEffect", go).gameObject);
		return cell;
	}

	/// <summary>An enhancement slot: long-pointer button, texts, rarity, effect and its balloon.</summary>
	static EquipmentSlot Slot(GameObject parent, int i)
	{
		// Ui<CanvasGroup> creates the slot node as EquipmentSlot0 to EquipmentSlot2.
		var go = Ui<CanvasGroup>("EquipmentSlot" + i, parent).gameObject;
		go.AddComponent<Image>();
		go.AddComponent<Button>();    // a button in the game's layout (the tutorial frames it by the button's image)
		// The slot takes pointer down and up through this component. MenuRuns.Press sends those
		// events directly, so holding longer turns a tap into a long press.
		go.AddComponent<ObservableLongPointerInterval>();
		var slot = go.AddComponent<EquipmentSlot>();
		Set(slot, "_Slot", i);
		foreach (var f in new[] { "TextAtk", "TextName", "TextCost", "TextLv" }) Set(slot, "_" + f, TextNode(f, go));
		Set(slot, "_ImageRarity", Ui<Image>("ImageRarity", go));
		Set(slot, "_BgEffect", Ui<Image>("BgEffect", go).gameObject);
		var balloon = Ui<CanvasGroup>("Balloon", go);
		// The balloon starts at alpha 0. The Popups run reads its alpha after taps with no coins,
		// and again three seconds later.
		balloon.alpha = 0f;
		balloon.gameObject.AddComponent<Balloon>();
		Set(slot, "_Balloon", balloon.gameObject);
		return slot;
	}
}
