// The additive `Tutorial` scene, built in code as Unity's scene loader would: TutorialManager with its black cover, circle and box masks
// (TutorialRaycaster forwarding taps to the button pointed at), effects and text canvas. Eventer loads it on a first play (PlayCount 0).
// `tutorial` plays a first play: the opening cut-scene (ScenarioEvent, loaded by Eventer for a new save's EventNo 1), then all of
// TutorialManager's steps with scripted taps on the masks.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LansaNo.App;
using LansaNo.App.Tutorial;
using LansaNo.App.View;
using LansaNo.Core;
using static MainScene;

public static class TutorialScene
{
	/// <summary>The main scene's objects the tutorial points at, by the tags it finds them with (set when the Tutorial scene loads).</summary>
	static readonly (string Tag, Func<GameObject> Find)[] Targets =
	{
		("Tutorial/Hud/WeaponGauge", () => UnityEngine.Object.FindObjectOfType<WeaponButton>().gameObject),
		("Tutorial/Result/Custom", () => Menus.Footer.FindEx("MenuEnhancement")),
		("Tutorial/Result/Gacha", () => Menus.Footer.FindEx("MenuGacha")),
		("Tutorial/Enhancement/Enhancement", () => Menus.Slots[0].gameObject),
		("Tutorial/Enhancement/Back", () => Menus.Enhancement.gameObject.FindObject("ButtonClose")),
		("Tutorial/Enhancement/Equipment", () => Menus.Enhancement.gameObject.FindObject("ButtonEquip")),
		("Tutorial/Gacha/Gacha", () => Menus.Gacha.gameObject.FindObject("ButtonGacha")),
		("Tutorial/Gacha/Back", () => Menus.Gacha.gameObject.FindObject("ButtonClose")),
		("Tutorial/WeaponDetail/Back", () => Menus.WeaponDetails.gameObject.FindObject("ButtonClose")),
		("Tutorial/WeaponDetail/Equipment", () => Menus.WeaponDetails.gameObject.FindObject("ButtonEquipment")),
		("Tutorial/Equipment/Slot2", () => Menus.Equipment.gameObject.FindObject("Slot1")),
		("Tutorial/Equipment/WeaponList", () => Menus.Equipment.gameObject.FindObject("Content")),
		("Tutorial/Equipment/Back", () => Menus.Equipment.gameObject.FindObject("ButtonClose")),
	};

	/// <summary>Registers the scene's builder with the engine stand-in (after Host.Reset, before the main scene's first frame),
	/// and the cut-scene's, which a first play opens with.</summary>
	public static void Register()
	{
		Host.RegisterScene("Tutorial", BuildScene);
		StoryScene.Register();
	}

	static void BuildScene()
	{
		foreach (var t in Targets) t.Find().tag = t.Tag;

		var tm = Node("TutorialManager").AddComponent<TutorialManager>();
		Set(tm, "_DataGame", Data<DataGame>());
		Set(tm, "_Black", Off(Art(Node("Black"))));
		Set(tm, "_CircleMask", Mask("CircleMask", go => go.AddComponent<SphereCollider>()));
		Set(tm, "_BoxMask", Mask("BoxMask", go => go.AddComponent<BoxCollider>()));
		Set(tm, "_BoxView", Off(Node("BoxView")));
		var canvas = Ui<CanvasGroup>("CanvasText", null).gameObject;
		Ui<Text>("Text", canvas).gameObject.AddComponent<TypefaceAnimator>();
		Set(tm, "_Canvas", Off(canvas));
		Set(tm, "_BtnEffect", Off(Art(Node("BtnEffect"))));
		var effect2 = Node("BtnEffect2");
		Art(Node("Sprite", effect2));
		Set(tm, "_BtnEffect2", Off(effect2));
		Set(tm, "_SpriteEffect", Enumerable.Range(0, 6).Select(i => new Sprite { name = "TutorialEffect" + i }).ToArray());
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>A mask: a sprite mask over the button, a 3D collider the taps hit, and the TutorialRaycaster passing them on.</summary>
	static GameObject Mask(string name, Action<GameObject> collider)
	{
		var go = Node(name);
		go.AddComponent<SpriteMask>();
		collider(go);
		go.AddComponent<TutorialRaycaster>();
		return Off(go);
	}

	//============================================================
	// The `tutorial` run
	//============================================================

	static bool _Print;

	static bool Step(string what, bool done)
	{
		if (_Print) MainScene.Step(what, done);
		return done;
	}

	/// <summary>Waits until the tutorial frames the object tagged so (or a child of it), then taps its mask through TutorialRaycaster.</summary>
	public static bool Tap(string tag, float sec = 20f)
	{
		var mask = Framing(tag, sec);
		if (mask == null) return false;
		var d = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(mask, d, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(mask, d, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(mask, d, ExecuteEvents.pointerClickHandler);
		Host.Frame();
		return true;
	}

	/// <summary>Holds the mask framing the tagged object down until done (a long press), then lets go.</summary>
	public static bool Hold(string tag, Func<bool> done, float sec = 20f)
	{
		var mask = Framing(tag, sec);
		if (mask == null) return false;
		var d = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(mask, d, ExecuteEvents.pointerDownHandler);
		var ok = Until(done, sec);
		ExecuteEvents.Execute(mask, d, ExecuteEvents.pointerUpHandler);
		Host.Frame();
		return ok;
	}

	static GameObject Framing(string tag, float sec)
	{
		TutorialRaycaster mask = null;
		bool Is(Transform t) => t != null && t.gameObject.CompareTag(tag);
		var ok = Until(() => (mask = UnityEngine.Object.FindObjectOfType<TutorialRaycaster>()) != null
			&& mask.TargetButton != null && (Is(mask.TargetButton.transform) || Is(mask.TargetButton.transform.parent)), sec);
		return Step($"the tutorial frames {tag} ({(ok ? mask.TargetButton.name : "-")}) with its {(ok ? mask.name : "mask")}: tap", ok) ? mask.gameObject : null;
	}

	/// <summary>One play from WaitTap until the Result screen: tap, fight (special attack when the gauge is full), fly into the enemies.</summary>
	static bool PlayToResult(Handles h, StageRun.Watch w, bool special)
	{
		if (!Step("WaitTap", Until(() => w.Saw(GameEvent.WaitTap), 15f))) return false;
		Click(h.StartButton);
		StageRun.Grab(h);
		Step("tap: Play", w.Status == GameStatus.Play);
		if (special)
		{
			var full = Until(() => Time.timeScale == 0f, 90f, () => StageRun.Aim(h));
			Step($"the weapon gauge is full (CountDown \"{GameObject.FindWithTag("CountDown").GetText().text}\"): the game stops, timeScale {Time.timeScale}", full);
			Tap("Tutorial/Hud/WeaponGauge");
			Step($"special attack, timeScale {Time.timeScale}", w.Saw(GameEvent.SpecialAttack));
			Until(() => w.Saw(GameEvent.SpecialAttackFinished), 10f, () => StageRun.Aim(h));
		}
		var over = Step("player flown into the enemies until hit: GameOver", Until(() => w.Status == GameStatus.GameOver, 90f, () => StageRun.Charge(h)));
		Mouse(h.Player.transform.position, false);
		Until(() => h.GameOverDecide.interactable, 10f);
		Click(h.GameOverDecide);
		return over && Step("Result", Until(() => h.Result.IsShow, 5f));
	}

	/// <summary>A first play through the tutorial's steps; true when it reached TutorialFinished.</summary>
	public static bool Play(Handles h, StageRun.Watch w, bool print)
	{
		_Print = print;
		var save = SaveManager.Instance;
		var weapon = save.Game.WeaponList.First(x => x.No == save.Game.EquipWeaponNo[0]);
		Host.Frames(2);
		if (!Step($"Eventer loaded the Tutorial scene (PlayCount {save.Game.PlayCount}); IsIgnoreSave {save.IsIgnoreSave}", UnityEngine.Object.FindObjectOfType<TutorialManager>() != null))
			return false;
		if (!Step("the opening cut-scene Eventer loaded, tapped through: ScenarioFinished", StoryScene.TapThrough(() => w.Saw(GameEvent.ScenarioFinished), 90f)))
			return false;
		Mouse(Vector3.zero, false);

		if (!PlayToResult(h, w, false)) return false;
		Step($"tutorial coin bonus {h.Game.TutorialCoin}: coins of the play {w.Coin}, total {GameController.Instance.TotalCoin}", true);
		Tap("Tutorial/Result/Custom");
		Hold("Tutorial/Enhancement/Enhancement", () => weapon.Lv >= 10);
		Step($"weapon {weapon.No} at Lv {weapon.Lv}, total coin {GameController.Instance.TotalCoin}", weapon.Lv >= 10);
		Tap("Tutorial/Enhancement/Back");
		w.Events.Clear();
		Tap("Tutorial/Result/Retry");

		if (!PlayToResult(h, w, true)) return false;
		Tap("Tutorial/Result/Gacha");
		Tap("Tutorial/Gacha/Gacha");
		Step($"gacha: weapons {string.Join(", ", save.Game.WeaponList.Select(x => x.No))}", Until(() => Menus.WeaponDetails.IsShow, 5f));
		Tap("Tutorial/WeaponDetail/Back");
		Tap("Tutorial/Gacha/Back");
		Tap("Tutorial/Result/Custom");
		Tap("Tutorial/Enhancement/Equipment");
		Tap("Tutorial/Equipment/Slot2");
		Tap("Tutorial/Equipment/WeaponList");
		Tap("Tutorial/WeaponDetail/Equipment");
		Tap("Tutorial/Equipment/Back");
		Tap("Tutorial/Enhancement/Back");
		w.Events.Clear();
		Tap("Tutorial/Result/Retry");

		if (!PlayToResult(h, w, false)) return false;
		var over = Until(() => !save.IsIgnoreSave, 5f);
		Step($"tutorial over: IsTutorial {TutorialManager.IsTutorial}, IsIgnoreSave {save.IsIgnoreSave}, saved", over);
		Click(h.ResultDecide);
		return Step("Retry: TutorialFinished", Until(() => w.Saw(GameEvent.TutorialFinished), 10f));
	}

	public static void Run()
	{
		Host.Reset();
		StageRun.ClearSave();
		TutorialManager.IsTutorial = false;
		Register();
		var h = Build();
		var w = new StageRun.Watch(true);
		if (!Play(h, w, true)) return;
		Host.Frames(2);
		var save = SaveManager.Instance.Game;
		Step($"Tutorial scene unloaded: {UnityEngine.Object.FindObjectOfType<TutorialManager>() == null}; saved: PlayCount {save.PlayCount}, coin {save.Coin}, "
			+ $"weapons {string.Join(", ", save.WeaponList.Select(x => $"{x.No} Lv {x.Lv}"))}, equipped {string.Join(", ", save.EquipWeaponNo)}", true);
	}
}
