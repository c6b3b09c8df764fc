/*
 * Laser bullet whose sprites grow in height each frame until they reach the screen edge they point
 * at, using the shared ActionBase world bounds. StartAction resets each sprite, starts a pulsing
 * scale tween, sets the rotation and installs the growth update. FinishAction clears the update
 * and cancels the tweens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// レーザーShell
	/// </summary>
	public class ShellActionLaser : ShellActionBase
	{
		/// <summary>
		/// Per-sprite state: the renderer, its height at Awake and an extra rotation offset.
		/// </summary>
		protected class LaserData
		{
			public SpriteRenderer Render { get; set; }

			/// <summary>
			/// Initial height.
			/// </summary>
			public float InitHeight { get; set; }

			/// <summary>
			/// Degrees added to the direction angle; 0 unless a subclass sets it.
			/// </summary>
			public float AddAngle { get; set; }
		}

		/// <summary>
		/// Width grows by 5% and ping-pongs every 0.05 s, so the beam pulses.
		/// </summary>
		private readonly Vector3 ScaleSize = new Vector3(1.05f, 1f, 1f);

		private const float ScaleSec = 0.05f;

		protected System.Collections.Generic.List<LaserData> _LaserData = new System.Collections.Generic.List<LaserData>();

		/// <summary>
		/// Virtual so subclasses can register several sprites instead of this single child
		/// renderer.
		/// </summary>
		protected virtual void Awake()
		{
			var data = new LaserData();
			data.Render = GetComponentInChildren<SpriteRenderer>();
			data.InitHeight = data.Render.size.y;
			_LaserData.Add(data);
		}

		protected override void StartAction()
		{
			base.StartAction();

			_LaserData.ForEach(laser =>
				{
					// Pooled bullets are reused, so the height and scale left by the last shot are
					// restored first.
					laser.Render.size = new Vector2(laser.Render.size.x, laser.InitHeight);
					laser.Render.transform.localScale = Vector3.one;

					LeanTween.scale(laser.Render.gameObject, ScaleSize, ScaleSec).setLoopPingPong();

					var rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(_ShellParam.Direction.y, _ShellParam.Direction.x) * Mathf.Rad2Deg - 90f + laser.AddAngle);
					// With a ShellParentRotation component the whole object is turned instead of
					// the sprite alone.
					if (GetComponent<ShellParentRotation>() == null)
						laser.Render.transform.localRotation = rotation;
					else
						transform.localRotation = rotation;
				});

			_Update = () =>
			{
				_LaserData.ForEach(laser =>
					{
						var distL = float.MaxValue;
						var distH = float.MaxValue;

						// The sprite's up axis in world space; its signs choose which side wall
						// and which top or bottom wall to measure against.
						var dir = laser.Render.transform.rotation * new Vector2(0f, 1f);
						if (dir.x >= 0f)
							distL = DistansPointToPlane(laser.Render.transform.position, Vector2.left, new Vector2(ActionBase._WorldMaxPos.Value.x, 0f));
						else
							distL = DistansPointToPlane(laser.Render.transform.position, Vector2.left, new Vector2(ActionBase._WorldMinPos.Value.x, 0f));

						if (dir.y >= 0f)
							distH = DistansPointToPlane(laser.Render.transform.position, Vector2.down, new Vector2(0f, ActionBase._WorldMaxPos.Value.y));
						else
							distH = DistansPointToPlane(laser.Render.transform.position, Vector2.up, new Vector2(0f, ActionBase._WorldMinPos.Value.y));

						// The nearer of the two walls limits the beam. Until it is reached, the
						// height grows by Speed × deltaTime, for example 10 at 60 fps adds about
						// 0.17 per frame; after that it is clamped to the distance.
						var dist = Mathf.Min(distL, distH);
						var size = laser.Render.size;
						if (size.y < dist)
						{
							size.y += _ShellParam.Data.Speed * Time.deltaTime;
						}
						else
							size.y = dist;

						laser.Render.size = size;
					});
			};
		}

		protected override void FinishAction()
		{
			base.FinishAction();
			SetNothing();

			_LaserData.ForEach(laser => LeanTween.cancel(laser.Render.gameObject));
		}

		/// <summary>
		/// Intersects the ray from pos along the shell direction with the line where Dot(planeDir,
		/// x) equals Dot(planeDir, planePos). For example, pos (0,0), planeDir (-1,0), planePos
		/// (5,0) and direction (1,0) meet at (5,0), a distance of 5.
		/// </summary>
		private float DistansPointToPlane(Vector2 pos, Vector2 planeDir, Vector2 planePos)
		{
			var vec = (Vector2)_ShellParam.Direction;

			var p = Vector2.Dot(planeDir, planePos);
			var _p = Vector2.Dot(planeDir, pos);

			var pos0 = pos + ((p - _p) / Vector2.Dot(planeDir, vec)) * vec;

			return Vector2.Distance(pos0, pos);
		}
	}
}
