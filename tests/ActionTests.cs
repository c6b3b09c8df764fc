/*
 * Checks the enemy movers ActionLine, ActionCurve, ActionZigZag and ActionFollow: each test adds
 * one to a GameObject, hands it data through IAction.SetData, starts it and measures the transform
 * after the host advances time.
 */
using LansaNo.App.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// 敵の動き (ActionLine, ActionCurve, ActionZigZag, ActionFollow) の決まり
	public class ActionTests
	{
		public ActionTests() { Host.Reset(); }

		[Theory]
		[InlineData("Line")]
		[InlineData("Curve")]
		public void DecelerationEasesFromFullSpeedAfterItsDelay(string type)
		{
			var go = new GameObject("Mover");
			var speed = new ActionSpeedData { Speed = 10f, IsDeceleration = true, MinimumSpeed = 0f, UntilDecelerationSec = 1f, DecelerationSpeedSec = 1f };
			IAction act = type == "Line" ? go.AddComponent<ActionLine>() : go.AddComponent<ActionCurve>();
			act.SetData(type == "Line" ? new ActionLineData { Speed = speed } : new ActionCurveData { Rate = 0f, Speed = speed });
			act.StartAction();
			Host.Seconds(1.1f);
			var x = go.transform.position.x;
			Host.Frame();
			// Speed 10 holds for the first second and then eases to 0 over one more second, so 0.1
			// seconds into the easing the per-frame step divided by the frame time should be near
			// 9, inside the 8.5 to 9.5 band.
			Assert.InRange((go.transform.position.x - x) / Host.FrameDelta, 8.5f, 9.5f);
		}

		[Fact]
		public void ZigZagTurnsEverySegmentWithTheObject()
		{
			var go = new GameObject("ZigZag");
			go.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
			IAction act = go.AddComponent<ActionZigZag>();
			act.SetData(new ActionZigZagData { ZigZagList = { new ActionZigZagData.ZigZagData { Speed = 1f }, new ActionZigZagData.ZigZagData { Speed = 1f } } });
			act.StartAction();
			Host.Seconds(1.5f);
			// With the object rotated 90 degrees about z the expected path runs along +y: 1.5
			// seconds at speed 1 gives y = 1.5 while x stays 0.
			Assert.Equal(0f, go.transform.position.x, 2);
			Assert.Equal(1.5f, go.transform.position.y, 1);
		}

		[Fact]
		public void FollowStopsAtItsOffsetWhenTheParentStops()
		{
			ActionFollow follow = null;
			var parent = new GameObject("Parent").transform;
			Host.Load(() =>
			{
				var go = new GameObject("Follower");
				go.transform.position = new Vector3(1f, 0f, 0f);
				follow = go.AddComponent<ActionFollow>();
				MainScene.Set(follow, "_Parent", parent);
			});
			follow.StartAction();
			parent.position = new Vector3(0.05f, 0f, 0f);
			Host.Frames(3);
			// The follower starts 1 unit right of the parent; after the parent moves 0.05 along x
			// and stops, it should sit at 1.05, keeping that offset.
			Assert.Equal(1.05f, follow.transform.position.x, 4);
		}
	}
}
