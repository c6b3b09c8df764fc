/*
 * Checks tutorial, scenario, sample popup, touch, notification, share, timer, text and
 * develop-system behaviour in the example scenes. The constructor resets the host, points
 * MainScene.SaveDir at a fresh temporary folder and forces Japanese, and Dispose puts the system
 * language back so later test classes see it again. Log captures what is written to Console during
 * an action, which is how calls such as sendLocalNotification and saveImage are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LansaNo.App;
using LansaNo.App.Scenario;
using LansaNo.App.Tutorial;
using LansaNo.Core;
using LansaNo.Touch;
using LansaNo.Utility;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// チュートリアル・シナリオ・サンプル・タッチ・通知・シェア・画面とテキストの補助 (example のシーンで)
	public class SceneTests : IDisposable
	{
		public SceneTests()
		{
			Host.Reset();
			MainScene.SaveDir = Path.Combine(Path.GetTempPath(), "lansano-tests", Guid.NewGuid().ToString("N"));
			AppLanguage.Language = SystemLanguage.Japanese;
		}

		public void Dispose() => AppLanguage.Language = Application.systemLanguage;

		/// act の間に出たログ
		static string Log(Action act)
		{
			var old = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			// Console.Out is restored in finally so a failing action cannot leave output
			// redirected for the rest of the run.
			try { act(); }
			finally { Console.SetOut(old); }
			return log.ToString();
		}

		[Fact]
		public void FirstPlayEndsInTutorialFinished()
		{
			TutorialManager.IsTutorial = false;
			TutorialScene.Register();
			var h = MainScene.Build();
			var coins = new List<CustomInteger>();
			GameController.Instance.StreamCoin.Subscribe(coins.Add);
			Assert.True(TutorialScene.Play(h, new StageRun.Watch(false), false));
			Host.Frames(2);
			Assert.True(UnityEngine.Object.FindObjectOfType<TutorialManager>() == null);
			// Zipping the stream with itself shifted by one gives consecutive pairs, as 0 then 500
			// gives a step of 500; one of these steps must equal TutorialCoin.
			Assert.Contains(coins.Zip(coins.Skip(1)), c => c.Second - c.First == h.Game.TutorialCoin);
		}

		[Fact]
		public void StageWithScenarioPlaysItWithoutOneWaitTapFollows()
		{
			// The prefix is cleared first, so the check after loading shows that starting event 1
			// set it to Scenario.
			ScenarioEvent.EventPrefix = "";
			StageTests.Boot(g => g.ScenarioFlag.EventNo = 1);
			StoryScene.Register();
			var w = new StageRun.Watch(false);
			Assert.True(MainScene.Until(() => StoryScene.Loaded, 5f));
			Assert.Equal((1, "Scenario"), (ScenarioEvent.EventNo, ScenarioEvent.EventPrefix));
			Assert.True(StoryScene.TapThrough(() => w.Saw(GameEvent.WaitTap), 60f));
			Assert.Equal(new[] { GameEvent.ScenarioFinished, GameEvent.WaitTap }, w.Events);
			Host.Frame();
			Assert.False(StoryScene.Loaded);

			// Event 2 is expected to play no story: WaitTap comes within 0.1 seconds, the prefix
			// stays empty and the saved EventNo is set back to 0.
			ScenarioEvent.EventPrefix = "";
			StageTests.Boot(g => g.ScenarioFlag.EventNo = 2);
			w = new StageRun.Watch(false);
			Assert.True(MainScene.Until(() => w.Saw(GameEvent.WaitTap), 0.1f));
			Assert.Equal("", ScenarioEvent.EventPrefix);
			Assert.Equal(0, SaveManager.Instance.Game.ScenarioFlag.EventNo);
		}

		[Fact]
		public void SamplePopupDecideLogsDecideThenClose()
		{
			var h = SamplesScene.Build();
			Host.Frame();
			var log = Log(() =>
			{
				SamplesScene.Press(h.Share);
				Host.Seconds(0.5f);
				SamplesScene.Press(SamplesScene.Root(h.Popup2).FindEx("ButtonDecide").GetButton());
				Host.Seconds(0.5f);
			});
			// Only lines starting with ShowSamplePopup2 are kept, so other log output cannot
			// disturb the expected decide-then-close order.
			Assert.Equal(new[] { "ShowSamplePopup2 decide", "ShowSamplePopup2 close" }, log.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("ShowSamplePopup2")));
		}

		[Fact]
		public void DragGivesStartMovesAndEndAtTheDraggedPositions()
		{
			var drag = OtherRuns.ObjectScene<Drag2D>(Vector3.zero);
			var seen = new List<string>();
			drag.OnDragStart().Subscribe(p => seen.Add($"start {p.x:0.0} {p.y:0.0}"));
			drag.OnDrag().Subscribe(p => seen.Add($"drag {p.x:0.0} {p.y:0.0}"));
			drag.OnDragEnd().Subscribe(p => seen.Add($"end {p.x:0.0} {p.y:0.0}"));
			// A stroke from world (0,0) to (2,1) in 2 steps is expected to report start at the
			// origin, a drag at each point including the first, and end at the last point, all in
			// world units.
			OtherRuns.Stroke(MainScene.ToScreen(Vector3.zero), MainScene.ToScreen(new Vector3(2f, 1f, 0f)), 2);
			Assert.Equal(new[] { "start 0.0 0.0", "drag 0.0 0.0", "drag 1.0 0.5", "drag 2.0 1.0", "end 2.0 1.0" }, seen);
		}

		[Fact]
		public void SwipeUpWithinOneSecondGivesSwipeUpASlowOneNothing()
		{
			var swipe = OtherRuns.ObjectScene<Swipe>(Vector3.zero);
			var n = 0;
			swipe.OnSwipeUp().Subscribe(_ => n++);
			var c = new Vector3(540f, 960f, 0f);
			// 100 pixels up in 30 steps counts as one swipe; the 300-pixel stroke in 70 steps is
			// expected to give none, so the count stays 1.
			OtherRuns.Stroke(c, c + new Vector3(0f, 100f, 0f), 30);
			Assert.Equal(1, n);
			OtherRuns.Stroke(c, c + new Vector3(0f, 300f, 0f), 70);
			Assert.Equal(1, n);
		}

		[Fact]
		public void DoubleClickWithinTheLimitGivesOneEvent()
		{
			var click = OtherRuns.ObjectScene<DoubleClick>(Vector3.zero);
			var n = 0;
			click.OnDoubleClickDown().Subscribe(_ => n++);
			// After half a second, Clicks at (300, 400) with a 0.2-second argument is expected to
			// produce exactly one double-click event.
			Host.Seconds(0.5f);
			OtherRuns.Clicks(new Vector3(300f, 400f, 0f), 0.2f);
			Assert.Equal(1, n);
		}

		[Fact]
		public void PauseSendsTheNotificationAndResumeCancelsIt()
		{
			var lnc = OtherRuns.Notifier();
			var log = Log(() => lnc.OnApplicationPause(true));
			// Pausing is expected to log sendLocalNotification with the product name and the
			// Japanese message set by the constructor; resuming logs cancelLocalNotification(1).
			Assert.Contains($"sendLocalNotification(0, 1, {Application.productName}, 敵が攻めてきた！今すぐ迎え撃とう！, 1)", log);
			Assert.Contains("cancelLocalNotification(1)", Log(() => lnc.OnApplicationPause(false)));
		}

		[Fact]
		public void ShareTweetsTheImageSavesItAndCallsBack()
		{
			var share = OtherRuns.Sharer();
			var log = Log(() =>
			{
				share.Share("hi");
				MainScene.Until(() => share.Completed > 0, 2f);
			});
			var dir = Application.persistentDataPath;
			Assert.Equal(1, share.Completed);
			// The tweet and the saved image are both checked by their logged paths under
			// persistentDataPath.
			Assert.Contains($"[Twitter] tweet \"hi\" image file://{dir}/images/share.png", log);
			Assert.Contains($"saveImage({dir}/save.png)", log);

			// 次のシーンのシェア画面も画像パスを持つ
			Host.Reset();
			share = OtherRuns.Sharer();
			share.Share("again");
			Assert.True(MainScene.Until(() => share.Completed > 0, 2f));
		}

		[Fact]
		public void TimerFiresOnceAfterItsTime()
		{
			var fired = new List<float>();
			Timer.Set(1f, () => fired.Add(Time.time));
			Host.Seconds(2f);
			// The callback must fire exactly once, between 1 second and two frames later.
			Assert.InRange(Assert.Single(fired), 1f, 1f + 2 * Host.FrameDelta);
		}

		[Fact]
		public void TextSetterSetsTheJapaneseAndEnglishText()
		{
			// Only the first two texts are compared; with English set before TextScene, the
			// rebuilt texts are expected in English.
			Assert.Equal(new[] { "タップで スタート", "スコア" }, OtherRuns.TextScene().Take(2).Select(t => t.text));
			Host.Reset();
			AppLanguage.Language = SystemLanguage.English;
			Assert.Equal(new[] { "TAP TO START", "SCORE" }, OtherRuns.TextScene().Take(2).Select(t => t.text));
		}

		[Fact]
		public void DevelopSystemSwitchesItselfOffAndItsSettingsStillAnswer()
		{
			var dev = new GameObject("DevelopSystem").AddComponent<LansaNo.Develop.DevelopSystem>();
			Host.Frame();
			// After one frame the component is expected to compare equal to null, as Unity's ==
			// reports a destroyed object, yet the setting calls below still work through the same
			// reference.
			Assert.True(dev == null);
			var got = new List<int>();
			// Disposing the subscription at the end of the using block keeps only the 3 in got;
			// the final SetValue puts StageChange back to 0.
			using (dev.GetEventChangeValue(LansaNo.Develop.DevelopSystem.ContentId.StageChange).Subscribe(got.Add))
				dev.SetValue(LansaNo.Develop.DevelopSystem.ContentId.StageChange, 3, true);
			Assert.Equal(new[] { 3 }, got);
			Assert.True(dev.IsOn(LansaNo.Develop.DevelopSystem.ContentId.StageChange));
			dev.SetValue(LansaNo.Develop.DevelopSystem.ContentId.StageChange, 0);
		}
	}
}
