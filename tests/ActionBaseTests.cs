/*
 * Exercises ActionBase's per-frame and timed helpers through ProbeAction, a subclass that exposes
 * members such as _Update, SetNothing and the screen bounds and counts each callback in Count.
 * Each test starts from Host.Reset and a fresh probe component, advances the host by frames or
 * seconds, then checks Count or the screen checks.
 */
using LansaNo.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// テスト用のアクション
	public class ProbeAction : ActionBase
	{
		public int Count;
		public void Run() { _Update = () => Count++; }
		public void Stop() { SetNothing(); }
		public void Interval(float sec, bool first) { IntervalAction(sec, () => Count++, first); }
		public void NextFrame() { NextFrameAction(() => Count++); }
		public bool Outer => IsOuterScreen();
		public bool DeadZone => IsDeadZone();
		/// <summary>
		/// The bounds are set from a static method, so they are static and every probe sees the
		/// values a test writes here.
		/// </summary>
		public static void SetScreen(Vector2 min, Vector2 max) { _WorldMinPos = min; _WorldMaxPos = max; }
	}

	public class ActionBaseTests
	{
		ProbeAction _Probe;

		public ActionBaseTests()
		{
			Host.Reset();
			_Probe = new GameObject("Probe").AddComponent<ProbeAction>();
		}

		[Fact]
		public void UpdateRunsEachFrameUntilSetNothing()
		{
			Host.Frames(3);
			Assert.Equal(0, _Probe.Count);
			_Probe.Run();
			Host.Frames(3);
			Assert.Equal(3, _Probe.Count);
			_Probe.Stop();
			Host.Frames(3);
			Assert.Equal(3, _Probe.Count);
		}

		[Fact]
		public void DelayActionFiresOnceAfterItsDelay()
		{
			_Probe.DelayAction(0.5f, () => _Probe.Count++);
			Host.Seconds(0.4f);
			Assert.Equal(0, _Probe.Count);
			Host.Seconds(0.2f);
			Assert.Equal(1, _Probe.Count);
			Host.Seconds(2f);
			Assert.Equal(1, _Probe.Count);
		}

		[Fact]
		public void IntervalActionRepeatsAndNextFrameWaitsOneFrame()
		{
			_Probe.Interval(1f, true);
			// With first set to true the callback runs at once, so Count is 1 before any time
			// passes; 3.5 seconds at a 1-second interval add three more, giving 4.
			Assert.Equal(1, _Probe.Count);
			Host.Seconds(3.5f);
			Assert.Equal(4, _Probe.Count);

			// Stopping all coroutines is expected to end the interval, so only the next-frame
			// callback changes Count below.
			_Probe.StopAllCoroutines();
			_Probe.Count = 0;
			_Probe.NextFrame();
			Assert.Equal(0, _Probe.Count);
			Host.Frame();
			Assert.Equal(1, _Probe.Count);
		}

		[Fact]
		public void OuterScreenAndDeadZone()
		{
			ProbeAction.SetScreen(new Vector2(-5f, -10f), new Vector2(5f, 10f));
			_Probe.transform.position = new Vector3(1f, 2f, 0f);
			Assert.False(_Probe.Outer);
			Assert.False(_Probe.DeadZone);
			_Probe.transform.position = new Vector3(6f, 0f, 0f);
			Assert.True(_Probe.Outer);
			Assert.False(_Probe.DeadZone);
			// y = -11 lies below the minimum y of -10 and is expected to count as both outside and
			// dead zone, while x = 6, beyond the maximum x of 5, was outside but not dead zone.
			_Probe.transform.position = new Vector3(0f, -11f, 0f);
			Assert.True(_Probe.Outer);
			Assert.True(_Probe.DeadZone);
		}
	}
}
