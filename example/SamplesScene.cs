// The samples scene, built in code as Unity's scene loader would: SampleUI with its test buttons, the sample popups and fill screens under
// CanvasUI, the ad objects, and four sprites with the touch components (drag, swipe, double click, double touch). `samples` plays it.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LansaNo.Ad;
using LansaNo.App;
using LansaNo.App.Sample;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Touch;
using static MainScene;

/// <summary>
/// Build makes the scene and hands back the pieces Run drives. Run resets the host, builds, and
/// then walks each sample in a fixed order, printing what it reads back after each press or stroke.
/// </summary>
public static class SamplesScene
{
	/// <summary>
	/// These are the references that Build fills inside the load callback. Run uses them to press
	/// buttons and read state. Run still looks up each screen's close button by name under its
	/// Root.
	/// </summary>
	public sealed class Handles
	{
		public SampleUI UI;
		public Button Fade, Popup, Share;
		public UIBase Popup1, Popup2, PopupAd, Fill1, Fill2, Fill3;
		public Button AdBanner, AdRectangle, AdPopup, Alert, Review;
		public GameObject Drag, Swipe, DoubleClick, DoubleTouch;
	}

	public static Handles Build()
	{
		// The save path is set before Host.Load runs the builder below, where SaveManager is
		// added.
		Host.PersistentDataPath = SaveDir;
		var h = new Handles();
		// The lambda fills h. Build returns h only after Host.Load returns, so its fields are set
		// only if Load has run the builder by then.
		Host.Load(() =>
		{
			CameraNode();
			Node("EventSystem").AddComponent<EventSystem>();
			Node("SaveManager").AddComponent<SaveManager>();
			Node("FadeManager").AddComponent<FadeManager>();
			Node("UIManager").AddComponent<UIManager>();
			Node("AdBanner").AddComponent<AdBanner>();
			Node("AdRectangle").AddComponent<AdRectangle>();
			Node("AdRectanglePopup").AddComponent<AdRectanglePopup>();

			var canvas = Ui<Canvas>("CanvasUI", null).gameObject;
			canvas.tag = "CanvasUI";
			// A portrait reference resolution, 1080 wide by 1920 high.
			canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
			// PopupBg gets a Root image of black at alpha 0.5.
			Ui<Image>("Root", Ui<PopupBg>("PopupBg", canvas).gameObject).color = new Color(0f, 0f, 0f, 0.5f);

			h.UI = Node("SampleUI").AddComponent<SampleUI>();
			h.Fade = ButtonNode("ButtonFade", canvas);
			// Each test button is wired straight to a SampleUI handler. Run presses ButtonShare to
			// bring up popup 2, not a share sheet.
			h.Fade.onClick.AddListener(h.UI.OnClickTestFade);
			h.Popup = ButtonNode("ButtonPopup", canvas);
			h.Popup.onClick.AddListener(h.UI.OnClickTestPopup);
			h.Share = ButtonNode("ButtonShare", canvas);
			h.Share.onClick.AddListener(h.UI.OnClickTestShare);

			h.Popup1 = Popup<SamplePopup1>(canvas, "ButtonClose");
			// Popup 1 is given the SampleUI object. Its TextScore, added next under Root, is what
			// Run reads after two seconds open.
			Set(h.Popup1, "_SampleUI", h.UI.gameObject);
			Ui<Text>("TextScore", Root(h.Popup1));
			h.Popup2 = Popup<SamplePopup2>(canvas, "ButtonDecide", "ButtonCancel", "ButtonClose");
			h.PopupAd = Popup<SamplePopupAd>(canvas, "ButtonClose");
			h.Fill1 = Popup<SampleFill1>(canvas, "ButtonClose");
			// Each assignment inside the call does three things: it creates the button under
			// Fill1's Root, keeps it in the handles, and passes it on for the named field.
			Set(h.Fill1, "_BtnAdBanner", h.AdBanner = ButtonNode("ButtonAdBanner", Root(h.Fill1)));
			Set(h.Fill1, "_BtnAdRectangle", h.AdRectangle = ButtonNode("ButtonAdRectangle", Root(h.Fill1)));
			Set(h.Fill1, "_BtnAdPopup", h.AdPopup = ButtonNode("ButtonAdPopup", Root(h.Fill1)));
			h.Fill2 = Popup<SampleFill2>(canvas, "ButtonAlert", "ButtonReview", "ButtonClose");
			Ui<Text>("TextDpi", Root(h.Fill2));
			Ui<Text>("TextScreen", Root(h.Fill2));
			// Popup already made these two buttons under Fill2's Root. They are looked up again by
			// name only to keep them as handles.
			h.Alert = Root(h.Fill2).FindEx("ButtonAlert").GetButton();
			h.Review = Root(h.Fill2).FindEx("ButtonReview").GetButton();
			h.Fill3 = Popup<SampleFill3>(canvas, "ButtonClose");

			// The four sprites sit at (-2,2), (2,0), (-2,-2) and (2,-3). Any two are at least 3
			// units apart, so their colliders never overlap and a stroke hits one sprite only.
			h.Drag = Touchable("SampleDrag", new Vector3(-2f, 2f, 0f));
			h.Drag.AddComponent<Touch2D>();
			h.Drag.AddComponent<Drag2D>();
			h.Drag.AddComponent<SampleDrag>();
			h.Swipe = Touchable("SampleSwipe", new Vector3(2f, 0f, 0f));
			h.Swipe.AddComponent<Swipe>();
			h.Swipe.AddComponent<SampleSwipe>();
			h.DoubleClick = Touchable("SampleDoubleClick", new Vector3(-2f, -2f, 0f));
			h.DoubleClick.AddComponent<DoubleClick>();
			h.DoubleClick.AddComponent<SampleDoubleClick>();
			h.DoubleTouch = Touchable("SampleDoubleTouch", new Vector3(2f, -3f, 0f));
			h.DoubleTouch.AddComponent<DoubleTouch2D>();
			h.DoubleTouch.AddComponent<SampleDoubleTouch>();
		});
		return h;
	}

	/// <summary>A UIBase screen with its Root and the named buttons under the Root.</summary>
	static UIBase Popup<T>(GameObject canvas, params string[] buttons) where T : UIBase
	{
		// UIScreen hands back the screen and its Root. Each named button is created under that
		// Root, and Run later finds it there with FindEx by the same name.
		var screen = UIScreen<T>(canvas, out var root);
		foreach (var b in buttons) ButtonNode(b, root);
		return screen;
	}

	/// <summary>
	/// Transform.Find returns null when no child is named Root, so this throws instead of returning
	/// null.
	/// </summary>
	public static GameObject Root(Component screen) => screen.transform.Find("Root").gameObject;

	/// <summary>A sprite with a box collider of 1 unit, so the 2D touch components can hit it.</summary>
	static GameObject Touchable(string name, Vector3 pos)
	{
		var go = Art(Node(name));
		go.transform.position = pos;
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	/// <summary>
	/// This reads a private instance field by reflection. A misspelt name gives a null FieldInfo
	/// and a NullReferenceException.
	/// </summary>
	static object Get(object obj, string field) =>
		obj.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);


	/// <summary>Clicks a button, then lets the frames of its throttle pass.</summary>
	public static void Press(Button button)
	{
		Click(button);
		// The 0.2 seconds after each click let the press settle before the next step.
		Host.Seconds(0.2f);
	}

	/// <summary>A mouse press at a world position, moved to another over the given frames, then released.</summary>
	public static void Stroke(Vector3 from, Vector3 to, int frames) => OtherRuns.Stroke(ToScreen(from), ToScreen(to), frames);

	public static void Run()
	{
		// The reset comes before Build, so the scene is built on a fresh host.
		Host.Reset();
		var h = Build();
		Step("SampleUI: _Update once (SetNothing), DelayAction after 1 s, the score ticker every second");
		// 1.5 seconds covers the 1 second DelayAction and at least one tick of the score ticker.
		Host.Seconds(1.5f);

		Step("popup 1 (the ticker's score while open)");
		Press(h.Popup);
		// The popup stays open for two seconds so the ticker advances the score that is printed
		// next.
		Host.Seconds(2f);
		Console.WriteLine($"   SamplePopup1 TextScore {Root(h.Popup1).FindEx("TextScore").GetText().text}");
		Press(Root(h.Popup1).FindEx("ButtonClose").GetButton());
		Host.Seconds(0.5f);
		Step("popup 2, decide");
		Press(h.Share);
		Host.Seconds(0.5f);
		Press(Root(h.Popup2).FindEx("ButtonDecide").GetButton());
		Host.Seconds(0.5f);
		Step("popup 2, cancel");
		Press(h.Share);
		Host.Seconds(0.5f);
		Press(Root(h.Popup2).FindEx("ButtonCancel").GetButton());
		Host.Seconds(0.5f);

		Step("fade chain: BlackOut .5, BlackIn .5, WhiteOut 1, WhiteIn 1");
		var fade = Singleton<FadeManager>.Instance;
		Press(h.Fade);
		// Seven samples, 0.5 seconds apart, span 3.5 seconds. That covers the whole chain of 0.5 +
		// 0.5 + 1 + 1 = 3 seconds that follows the press.
		for (int i = 0; i < 7; i++)
		{
			// _Color is read as a float and printed with no decimals.
			Console.WriteLine($"   fade alpha {(float)Get(fade, "_FadeAlpha"):0.00} color {(float)Get(fade, "_Color"):0} fading {fade.IsFading}");
			Host.Seconds(0.5f);
		}

		Step("fill 1: banner, rectangle, popup ad");
		UIManager.Instance.ShowFromInspector("SampleFill1");
		Host.Seconds(0.5f);
		Press(h.AdBanner);
		Press(h.AdRectangle);
		Press(h.AdPopup);
		Console.WriteLine($"   SamplePopupAd shown {h.PopupAd.IsShow}, rectangle shown {AdRectangle.IsShow}");
		// The ad popup is closed first, then the fill screen under it.
		Press(Root(h.PopupAd).FindEx("ButtonClose").GetButton());
		Press(Root(h.Fill1).FindEx("ButtonClose").GetButton());
		Host.Seconds(0.5f);

		Step("fill 2: slides in from the right, alert, review");
		UIManager.Instance.ShowFromInspector("SampleFill2");
		var rt = Root(h.Fill2).GetRectTransform();
		// Root's x is read at once and again after 0.2 seconds, to show the slide in from the
		// right.
		Console.WriteLine($"   Root x {rt.anchoredPosition.x:0}");
		Host.Seconds(0.2f);
		Console.WriteLine($"   Root x {rt.anchoredPosition.x:0}; {Root(h.Fill2).FindEx("TextDpi").GetText().text}; {Root(h.Fill2).FindEx("TextScreen").GetText().text.Replace("\n", " ")}");
		Press(h.Alert);
		Press(h.Review);
		Press(Root(h.Fill2).FindEx("ButtonClose").GetButton());
		// After close, x and activeSelf show where Root was left and whether it is hidden.
		Console.WriteLine($"   closed, Root x {rt.anchoredPosition.x:0}, active {Root(h.Fill2).activeSelf}");

		Step("fill 3: slides in from the top");
		UIManager.Instance.ShowFromInspector("SampleFill3");
		// One frame, then y, then y again after 0.3 seconds, to show the slide down from the top.
		Host.Frame();
		Console.WriteLine($"   Root y {Root(h.Fill3).GetRectTransform().anchoredPosition.y:0}");
		Host.Seconds(0.3f);
		Console.WriteLine($"   Root y {Root(h.Fill3).GetRectTransform().anchoredPosition.y:0}");
		Press(Root(h.Fill3).FindEx("ButtonClose").GetButton());
		Host.Seconds(0.5f);

		Step("drag the SampleDrag sprite from (-2, 2) to (-1, 3), slowly (no swipe)");
		// 70 frames for a one-unit diagonal keeps the motion slow, so only the drag reacts and no
		// swipe is made.
		Stroke(h.Drag.transform.position, new Vector3(-1f, 3f, 0f), 70);
		Console.WriteLine($"   SampleDrag at {h.Drag.transform.position}");
		Host.Seconds(1f);

		Step("swipe up (600 px in 0.2 s): SampleSwipe moves to the top");
		var start = h.Swipe.transform.position;
		// The step text counts these 12 frames as 0.2 seconds and the 3 units as 600 px. The wait
		// after the stroke lets the sprite finish moving.
		Stroke(start, start + new Vector3(0f, 3f, 0f), 12);
		Host.Seconds(0.6f);
		Console.WriteLine($"   SampleSwipe at {h.Swipe.transform.position}");
		Host.Seconds(1f);

		Step("double click");
		// Each stroke is a press and release in place. Two in a row make the double click, and the
		// same is done for the double touch below.
		Stroke(h.DoubleClick.transform.position, h.DoubleClick.transform.position, 2);
		Stroke(h.DoubleClick.transform.position, h.DoubleClick.transform.position, 2);
		Host.Seconds(1f);
		Step("double touch on the SampleDoubleTouch sprite");
		Stroke(h.DoubleTouch.transform.position, h.DoubleTouch.transform.position, 2);
		Stroke(h.DoubleTouch.transform.position, h.DoubleTouch.transform.position, 2);
		Host.Seconds(0.5f);
	}
}
