/*
 * Bullet that flies straight for RefractionSec seconds and then turns once toward a point
 * CrossDistance above where its parent stood at start. It keeps that new heading, realigns its
 * sprite every frame and returns to the pool once off screen.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 直進してまた戻る
	/// </summary>
	public class ShellActionRefraction : ShellActionBase
	{
		protected override void StartAction()
		{
			base.StartAction();

			//-------------------------------
			// shell startpos
			//
			var startPos = _ShellParam.Parent.position;

			//-------------------------------
			// shell direction
			//
			var dir = _ShellParam.Direction;

			//-------------------------------
			// 戻るまでの秒数
			//
			var timer = _ShellParam.Data.RefractionSec;

			_Update = () =>
				{
					//-------------------------------
					// 射撃
					//
					transform.position += dir * _ShellParam.Data.Speed * Time.deltaTime;

					// The timer only counts while positive, so a RefractionSec of 0 or less means
					// the bullet never turns.
					if (timer > 0f)
					{
						timer -= Time.deltaTime;
						if (timer <= 0f)
						{
							//-------------------------------
							// 戻る
							//
							var pos = startPos;
							// The parent position is captured at start, so later parent movement
							// does not move the target.
							pos.y += _ShellParam.Data.CrossDistance;

							// The heading is set once here and not updated after, so the bullet
							// does not track the point.
							dir = pos - transform.position;
							dir.Normalize();
						}
					}

					AdjustDirection(dir);

					//-------------------------------
					// 画面外判断
					//
					if (IsOuterScreen())
						Dead();
				};

			//-------------------------------
			// 向きを調整
			//
			AdjustDirection(dir);
		}
	}
}
