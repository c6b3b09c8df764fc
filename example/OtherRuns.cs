// The runs on single objects: `touch` (each touch component fed scripted mouse or touches), `notify` (LocalNotificationController on
// pause and resume), `share` (the example's share screen on ShareBase), `helpers` (the screen and text helpers and the debug menu).
using System;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LansaNo.App;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Develop;
using LansaNo.Touch;
using LansaNo.Utility;
using static MainScene;

/// <summary>The host's share screen: tweets a message with the screenshot made into the share card, then saves the card to the photos.</summary>
public class ShareScreen : ShareBase
{
	/// <summary>
	/// Completed is raised once each time the whole Share chain reaches its last callback. ShareRun
	/// waits for it to pass 0.
	/// </summary>
	public int Completed;

	protected override void Start()
	{
		// The base Start runs first, then the folder part of _SharePath is created. For
		// ".../images/share.png" that folder is ".../images", where ShareRun later finds the card.
		base.Start();
		Directory.CreateDirectory(Path.GetDirectoryName(_SharePath));
	}

	/// <summary>
	/// Each step starts only from the previous step's callback: screenshot, then card, then tweet
	/// with the image, then save to photos, then the count. If any step never calls back, Completed
	/// stays 0.
	/// </summary>
	public void Share(string msg) =>
		CreateScreenShot(shot => CreateShareImage(shot, () => Twitter(msg, true, () => SavePicture(() => Completed++))));
}

public static class OtherRuns
{

	/// <summary>
	/// P prints x and y with two decimals and drops z; for example, (2, 1, 0) becomes "(2.00,
	/// 1.00)".
	/// </summary>
	static string P(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";

	/// <summary>A camera (orthographic, size 5) with an EventSystem, and one object of T with a 1×1 box collider at pos; one frame run.</summary>
	public static T ObjectScene<T>(Vector3 pos) where T : Component
	{
		// `c` is assigned inside the builder given to Host.Load and returned after one frame has
		// run.
		T c = null;
		Host.Load(() =>
		{
			CameraNode();
			Node("EventSystem").AddComponent<EventSystem>();
			var go = Art(Node(typeof(T).Name));
			go.transform.position = pos;
			// The collider is added before T, so it already exists when T starts.
			go.AddComponent<BoxCollider2D>();
			c = go.AddComponent<T>();
		});
		Host.Frame();
		return c;
	}

	/// <summary>Mouse pressed at from (screen pixels), moved to `to` over the frames, released there.</summary>
	public static void Stroke(Vector3 from, Vector3 to, int frames)
	{
		// The mouse is held at `from`, then moved in `frames` equal steps of i/frames. The last
		// step lands exactly on `to` before the release there. For example, Stroke(a, b, 5) visits
		// 20%, 40% and so on up to 100%, using seven frames in all.
		Host.SetMouse(from, true);
		Host.Frame();
		for (int i = 1; i <= frames; i++)
		{
			Host.SetMouse(from + (to - from) * ((float)i / frames), true);
			Host.Frame();
		}
		Host.SetMouse(to, false);
		Host.Frame();
	}

	/// <summary>Two clicks at a screen position, the second pressed sec after the first.</summary>
	public static void Clicks(Vector3 at, float sec)
	{
		Stroke(at, at, 1);
		// The first stroke spends two frames after its press, and those are subtracted so the
		// second press comes about `sec` after the first.
		Host.Seconds(sec - 2 * Host.FrameDelta);
		Stroke(at, at, 1);
		// The half second afterwards lets the detector's window end before the next step starts.
		Host.Seconds(0.5f);
	}

	/// <summary>One touch (the first finger) for the next frame.</summary>
	static void Finger(Vector3 world, TouchPhase phase)
	{
		// This gives one touch, at the screen point of a world position, for exactly one frame.
		Host.SetTouches(new Touch { position = ToScreen(world), phase = phase });
		Host.Frame();
	}

	public static void TouchRun()
	{
		// Each section starts with Host.Reset and its own ObjectScene, so one component's
		// subscriptions and state never reach the next.
		Host.Reset();
		Step("Drag2D on a sprite at (0, 0): pressed on it, dragged to (2, 1) in 5 frames");
		var drag = ObjectScene<Drag2D>(Vector3.zero);
		drag.OnDragStart().Subscribe(p => Console.WriteLine($"   drag start {P(p)}"));
		drag.OnDrag().Subscribe(p => Console.WriteLine($"   drag {P(p)}"));
		drag.OnDragEnd().Subscribe(p => Console.WriteLine($"   drag end {P(p)}"));
		Stroke(ToScreen(Vector3.zero), ToScreen(new Vector3(2f, 1f, 0f)), 5);
		Step("pressed beside it (3, 3): nothing");
		// (3, 3) lies outside the 1×1 box centred on (0, 0), which spans -0.5 to 0.5 on each axis.
		Stroke(ToScreen(new Vector3(3f, 3f, 0f)), ToScreen(new Vector3(4f, 3f, 0f)), 3);

		Host.Reset();
		Step("Drag2DNoCollider: a finger down at (-1, -1), moved to (1, 0), up");
		// The object sits at (0, 4), away from the finger's path from (-1, -1) to (1, 0), yet the
		// step expects drag events.
		var free = ObjectScene<Drag2DNoCollider>(new Vector3(0f, 4f, 0f));
		free.OnDragStart().Subscribe(p => Console.WriteLine($"   drag start {P(p)}"));
		free.OnDrag().Subscribe(p => Console.WriteLine($"   drag {P(p)}"));
		free.OnDragEnd().Subscribe(p => Console.WriteLine($"   drag end {P(p)}"));
		Finger(new Vector3(-1f, -1f, 0f), TouchPhase.Began);
		Finger(new Vector3(0f, -0.5f, 0f), TouchPhase.Moved);
		Finger(new Vector3(1f, 0f, 0f), TouchPhase.Moved);
		Finger(new Vector3(1f, 0f, 0f), TouchPhase.Ended);

		Host.Reset();
		var dc = ObjectScene<DoubleClick>(Vector3.zero);
		dc.OnDoubleClickDown().Subscribe(p => Console.WriteLine($"[{Time.time:0.00}s]    double click down {P(p)}"));
		dc.OnDoubleClickUp().Subscribe(p => Console.WriteLine($"[{Time.time:0.00}s]    double click up {P(p)}"));
		Host.Seconds(0.5f);
		Step("DoubleClick: two clicks 0.1 s apart (limit 0.3 s)");
		Clicks(new Vector3(300f, 400f, 0f), 0.1f);
		Step("two clicks 0.5 s apart: nothing");
		Clicks(new Vector3(300f, 400f, 0f), 0.5f);

		Host.Reset();
		var dt = ObjectScene<DoubleTouch2D>(new Vector3(1f, 1f, 0f));
		dt.OnDoubleTouchDown().Subscribe(p => Console.WriteLine($"[{Time.time:0.00}s]    double touch down {P(p)}"));
		dt.OnDoubleTouchUp().Subscribe(p => Console.WriteLine($"[{Time.time:0.00}s]    double touch up {P(p)}"));
		Host.Seconds(0.5f);
		Step("DoubleTouch2D on a sprite at (1, 1): two taps on it 0.1 s apart");
		// (1.2, 1.1) falls inside the box around (1, 1), which spans 0.5 to 1.5 on each axis,
		// while (-2, -2) falls outside it.
		Clicks(ToScreen(new Vector3(1.2f, 1.1f, 0f)), 0.1f);
		Step("two taps beside it: nothing");
		Clicks(ToScreen(new Vector3(-2f, -2f, 0f)), 0.1f);

		Host.Reset();
		var swipe = ObjectScene<Swipe>(Vector3.zero);
		swipe.OnSwipeUp().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    SwipeUp"));
		swipe.OnSwipeDown().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    SwipeDown"));
		swipe.OnSwipeLeft().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    SwipeLeft"));
		swipe.OnSwipeRight().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    SwipeRight"));
		// The swipes all start at screen point (540, 960). Their labels pair 12 frames with 0.2 s
		// and 90 frames with 1.5 s.
		var c = new Vector3(540f, 960f, 0f);
		foreach (var (what, to, frames) in new[] {
			("up 150 px in 0.2 s", c + new Vector3(0f, 150f, 0f), 12), ("up 150 px in 1.5 s: nothing", c + new Vector3(0f, 150f, 0f), 90),
			("up 60 px in 0.2 s: nothing", c + new Vector3(0f, 60f, 0f), 12), ("down 300 px", c - new Vector3(0f, 300f, 0f), 12),
			("left 200 px", c - new Vector3(200f, 0f, 0f), 12), ("right 200 px", c + new Vector3(200f, 0f, 0f), 12) })
		{
			Step("Swipe " + what);
			Stroke(c, to, frames);
			// The pause keeps one swipe's release apart from the next swipe's press.
			Host.Seconds(0.2f);
		}

		Host.Reset();
		var touch = ObjectScene<Touch2D>(Vector3.zero);
		touch.OnTouchDown().Subscribe(p => Console.WriteLine($"   touch down {P(p)}"));
		touch.OnTouchUp().Subscribe(p => Console.WriteLine($"   touch up {P(p)}"));
		Step("Touch2D on a sprite at (0, 0): pressed at (0.3, 0.2), released there");
		Stroke(ToScreen(new Vector3(0.3f, 0.2f, 0f)), ToScreen(new Vector3(0.3f, 0.2f, 0f)), 3);
		Step("pressed on it, released beside it: no touch up");
		// The press is on the box, but the release at (2, 2) is outside it.
		Stroke(ToScreen(new Vector3(0.3f, 0.2f, 0f)), ToScreen(new Vector3(2f, 2f, 0f)), 3);

		Host.Reset();
		var lp = ObjectScene<ObservableLongPointerInterval>(Vector3.zero);
		lp.OnObservableTap().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    tap"));
		lp.OnObservableShort().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    short"));
		lp.OnObservableLong().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    long"));
		lp.OnObservablePointerUp().Subscribe(_ => Console.WriteLine($"[{Time.time:0.00}s]    pointer up"));
		// One PointerEventData is reused for both down/up pairs.
		var data = new PointerEventData(EventSystem.current);
		Step("ObservableLongPointerInterval: pointer down, up 0.2 s later");
		ExecuteEvents.Execute(lp.gameObject, data, ExecuteEvents.pointerDownHandler);
		Host.Seconds(0.2f);
		ExecuteEvents.Execute(lp.gameObject, data, ExecuteEvents.pointerUpHandler);
		Step("pointer down held 2 s (first after 1 s, then every 0.3 s), up");
		ExecuteEvents.Execute(lp.gameObject, data, ExecuteEvents.pointerDownHandler);
		Host.Seconds(2f);
		ExecuteEvents.Execute(lp.gameObject, data, ExecuteEvents.pointerUpHandler);
	}

	/// <summary>A scene with LocalNotificationController (message id Text_Notification), started.</summary>
	public static LocalNotificationController Notifier()
	{
		LocalNotificationController lnc = null;
		// _MessageId is set inside the builder, before the component's first frame.
		Host.Load(() => Set(lnc = Node("LocalNotificationController").AddComponent<LocalNotificationController>(), "_MessageId", "Text_Notification"));
		Host.Frame();
		return lnc;
	}

	public static void NotifyRun()
	{
		Host.Reset();
		Step("start: the pending notification is cancelled");
		var lnc = Notifier();
		foreach (var lang in new[] { SystemLanguage.Japanese, SystemLanguage.English })
		{
			AppLanguage.Language = lang;
			Step($"app paused ({lang}): a notification for tomorrow with the TextData message");
			// OnApplicationPause is called directly, with true and then false, once per language.
			lnc.OnApplicationPause(true);
			Step("app resumed: cancelled");
			lnc.OnApplicationPause(false);
		}
		// The language is restored so later runs do not inherit English.
		AppLanguage.Language = Application.systemLanguage;
	}

	/// <summary>A scene with the share screen (its share-card renderer prefab: a camera and an item image), started.</summary>
	public static ShareScreen Sharer()
	{
		// The data path is set before the load, so ShareScreen's folder and files land under
		// SaveDir, which ShareRun reads back through Application.persistentDataPath.
		Host.PersistentDataPath = SaveDir;
		ShareScreen share = null;
		Host.Load(() =>
		{
			var render = Node("CanvasShareRender");
			Node("Camera", render).AddComponent<Camera>();
			Ui<Image>("Item", render);
			share = Node("ShareScreen").AddComponent<ShareScreen>();
			// The render node is turned into a prefab and handed to the share screen as its card
			// renderer.
			Set(share, "_PrefabCanvasShareRender", Host.Prefab(render));
		});
		Host.Frame();
		return share;
	}

	public static void ShareRun()
	{
		Host.Reset();
		var share = Sharer();
		Step("share: screenshot, share card, tweet with the image, save to the photos");
		share.Share("Score 12345! #LansaNo");
		// The wait gives up after 2 s; the line below prints whatever count was reached.
		Until(() => share.Completed > 0, 2f);
		var dir = Application.persistentDataPath;
		// FileInfo.Length throws FileNotFoundException if either image was not written.
		Step($"completion callback {share.Completed}; images/share.png {new FileInfo(Path.Combine(dir, "images/share.png")).Length} bytes (512×512 RGBA), save.png {new FileInfo(Path.Combine(dir, "save.png")).Length} bytes");
	}

	public static void HelpersRun()
	{
		Host.Reset();
		Step("Resolution");
		Host.Load(() => Node("Resolution").AddComponent<LansaNo.Utility.Resolution>());
		Console.WriteLine($"   default {LansaNo.Utility.Resolution.DefaultWidth}×{LansaNo.Utility.Resolution.DefaultHeight}, vSyncCount {QualitySettings.vSyncCount}, targetFrameRate {Application.targetFrameRate}");

		Host.Reset();
		Step("Splash: kept across the scene change to Title, then faded out and gone");
		Image splash = null;
		// Each registered builder runs when its scene is loaded. After two frames of Splash, Title
		// is loaded, and four samples 0.2 s apart show the logo's alpha and whether Splash still
		// exists.
		Host.RegisterScene("Splash", () =>
		{
			var go = Node("Splash");
			Set(go.AddComponent<Splash>(), "_Splash", (splash = Ui<Image>("Logo", go)).transform);
		});
		Host.RegisterScene("Title", () => Node("Title"));
		SceneManager.LoadScene("Splash");
		Host.Frames(2);
		SceneManager.LoadScene("Title");
		for (int i = 0; i < 4; i++)
		{
			Host.Frame();
			Console.WriteLine($"   scene {SceneManager.GetActiveScene().name}, splash alpha {splash.color.a:0.00}, alive {UnityEngine.Object.FindObjectOfType<Splash>() != null}");
			Host.Seconds(0.2f);
		}

		Host.Reset();
		// The height is raised to 2340 only for this section and set back to 1920 below.
		UnityEngine.Screen.height = 2340;
		Step("SafeAreaSetter(Ex) on a tall screen 1080×2340");
		RectTransform header = null, footer = null, scroll = null, close = null;
		Host.Load(() =>
		{
			var canvas = Ui<Canvas>("Canvas", null).gameObject;
			header = Ui<RectTransform>("Header", canvas);
			header.anchoredPosition = new Vector2(0f, 800f);
			header.gameObject.AddComponent<SafeAreaSetter>();
			footer = Ui<RectTransform>("Footer", canvas);
			footer.anchoredPosition = new Vector2(0f, -800f);
			footer.gameObject.AddComponent<SafeAreaSetter>();
			scroll = Ui<RectTransform>("Scroll", canvas);
			scroll.sizeDelta = new Vector2(1080f, 1400f);
			// Only the scroll's setter has _IsScaling turned on, so its height and y are printed
			// beside the plain header and footer moves.
			Set(scroll.gameObject.AddComponent<SafeAreaSetter>(), "_IsScaling", true);
			var screen = Ui<RectTransform>("Screen", canvas);
			close = ButtonNode("ButtonClose", screen.gameObject).GetComponent<RectTransform>();
			close.anchoredPosition = new Vector2(400f, 850f);
			screen.gameObject.AddComponent<SafeAreaSetterEx>();
		});
		Host.Frame();
		Console.WriteLine($"   header y 800 → {header.anchoredPosition.y}, footer y -800 → {footer.anchoredPosition.y}, scroll height 1400 → {scroll.sizeDelta.y} y → {scroll.anchoredPosition.y}, ButtonClose y 850 → {close.anchoredPosition.y}; setters left {UnityEngine.Object.FindObjectOfType<SafeAreaSetter>() != null}");
		UnityEngine.Screen.height = 1920;

		Host.Reset();
		Step("TextAdjuster (limit 300 px), InnerAdjuster (radius 0.5 from (10, -9)), ScrollUV (speed 0.5, 0.25)");
		Text text = null;
		GameObject inner = null;
		// The material is made outside the scene builder, so its offset can still be read after
		// the frames run.
		Material mat = new Material();
		Host.Load(() =>
		{
			CameraNode();
			text = Ui<Text>("Text", Ui<Canvas>("Canvas", null).gameObject);
			text.text = "SCORE";
			text.fontSize = 60;
			var adjuster = text.gameObject.AddComponent<TextAdjuster>();
			Set(adjuster, "_IsLimitWidth", true);
			// The width limit is 300 px. The text is later lengthened to "SCORE 1234567890" to
			// show the size and width after the change.
			Set(adjuster, "_LimitWidth", 300f);
			inner = Node("Inner");
			inner.transform.position = new Vector3(10f, -9f, 0f);
			inner.AddComponent<CircleCollider2D>().radius = 0.5f;
			inner.AddComponent<InnerAdjuster>();
			var quad = Node("Background");
			quad.AddComponent<MeshRenderer>().material = mat;
			Set(quad.AddComponent<ScrollUV>(), "_Speed", new Vector2(0.5f, 0.25f));
		});
		Host.Frames(2);
		Console.WriteLine($"   \"{text.text}\" size {text.fontSize} width {((RectTransform)text.transform).sizeDelta.x}; inner at {P(inner.transform.position)}");
		text.text = "SCORE 1234567890";
		Host.Seconds(1f);
		Console.WriteLine($"   \"{text.text}\" size {text.fontSize} width {((RectTransform)text.transform).sizeDelta.x}; uv offset {P(mat.GetTextureOffset("_MainTex"))}");

		Step("Timer: Timer.Set(1.5 s) on a new object, Timer.Set(go, 0.5 s) on the text's");
		// `set` holds the start time, so each timer prints how long after this line it fired.
		var set = Time.time;
		Timer.Set(1.5f, () => Console.WriteLine($"   timer fired after {Time.time - set:0.00} s"));
		Timer.Set(text.gameObject, 0.5f, () => Console.WriteLine($"   timer on {text.name} fired after {Time.time - set:0.00} s"));
		Host.Seconds(2f);
		Console.WriteLine($"   timers left {UnityEngine.Object.FindObjectOfType<Timer>() != null}, text object kept {text != null}");

		Step("EventSystemController");
		// This EventSystem is created directly in the current scene, after Host.Load, so the
		// controller's switches act on it.
		var es = new GameObject("EventSystem").AddComponent<EventSystem>();
		EventSystemController.IsEnable = false;
		Console.WriteLine($"   IsEnable false → enabled {es.enabled}");
		EventSystemController.IsEnable = true;
		EventSystemController.SetDragThreshold(30);
		Console.WriteLine($"   IsEnable true → enabled {es.enabled}; SetDragThreshold(30) → {es.pixelDragThreshold}");
		// With no argument, SetDragThreshold uses its default, which the next line prints.
		EventSystemController.SetDragThreshold();
		Console.WriteLine($"   SetDragThreshold() → {es.pixelDragThreshold}");

		foreach (var lang in new[] { SystemLanguage.Japanese, SystemLanguage.English })
		{
			Host.Reset();
			AppLanguage.Language = lang;
			Step($"TextSetter, TextLineSpacingSetter (ja 1.2, en 0.9), FontSetter in {lang}");
			// TextScene rebuilds its texts after each Reset, so each language starts from fresh
			// components.
			Console.WriteLine("   " + string.Join(", ", TextScene().Select(t => $"{t.name} \"{t.text}\" font {t.font?.name} spacing {t.lineSpacing}")));
		}
		AppLanguage.Language = Application.systemLanguage;

		Host.Reset();
		Step("IdentificationManager on the main scene's GameController: the ids it hands out, reset at Init");
		var h = Build();
		// PlayCount and EventNo are set before the two frames, so the scene starts with these
		// values.
		SaveManager.Instance.Game.PlayCount = 1;
		SaveManager.Instance.Game.ScenarioFlag.EventNo = 0;
		Host.Frames(2);
		var game = GameController.Instance;
		Console.WriteLine($"   ids {game.Id}, {game.Id}, {game.Id}");
		// The Init status is sent so the next id can be compared with the three before it.
		game.SendStatus(GameStatus.Init);
		Console.WriteLine($"   after Init: {game.Id}");

		Host.Reset();
		Step("DevelopSystem: destroys itself in Awake; its settings still answer");
		DevelopSystem dev = null;
		Host.Load(() =>
		{
			dev = Node("DevelopSystem").AddComponent<DevelopSystem>();
			Set(dev, "_UI", Node("UI", dev.gameObject));
			Set(dev, "_TextFps", Ui<Text>("TextFps", dev.gameObject));
		});
		Host.Frame();
		Console.WriteLine($"   in the scene {Singleton<DevelopSystem>.Instance != null}; Fps on {dev.IsOn(DevelopSystem.ContentId.Fps)}, Coin_x10 on {dev.IsOn(DevelopSystem.ContentId.Coin_x10)}");
		// The using block ends the subscription right after this one SetValue, so only that change
		// is printed. The value is set back to 0 below.
		using (dev.GetEventChangeValue(DevelopSystem.ContentId.StageChange).Subscribe(v => Console.WriteLine($"   StageChange changed to {v}")))
			dev.SetValue(DevelopSystem.ContentId.StageChange, 3, true);
		Console.WriteLine($"   StageChange value {dev.GetValue(DevelopSystem.ContentId.StageChange)}");
		dev.SetValue(DevelopSystem.ContentId.StageChange, 0);
	}

	/// <summary>A scene of texts with TextSetter (an id, and the common "Score"), TextLineSpacingSetter and FontSetter, with a FontAsset; started.</summary>
	public static Text[] TextScene()
	{
		Text[] texts = null;
		Host.Load(() =>
		{
			// One FontAsset with the font "AppFont" serves the FontSetter on TextBody.
			Set(Node("FontAsset").AddComponent<FontAsset>(), "_Font", new Font { name = "AppFont" });
			var canvas = Ui<Canvas>("Canvas", null).gameObject;
			var tap = Ui<Text>("TextTapToStart", canvas);
			Set(tap.gameObject.AddComponent<TextSetter>(), "_VariableName", "Text_TapToStart");
			var score = Ui<Text>("TextScore", canvas);
			Set(score.gameObject.AddComponent<TextSetter>(), "_CommonText", 1);
			var body = Ui<Text>("TextBody", canvas);
			var spacing = body.gameObject.AddComponent<TextLineSpacingSetter>();
			Set(spacing, "_ja", 1.2f);
			Set(spacing, "_en", 0.9f);
			body.gameObject.AddComponent<FontSetter>();
			// The order tap, score, body is the order HelpersRun prints for each language.
			texts = new[] { tap, score, body };
		});
		Host.Frame();
		return texts;
	}
}
