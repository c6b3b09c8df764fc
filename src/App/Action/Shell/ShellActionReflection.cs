/*
 * Bullet that travels in a straight line and bounces off a box inset 2 units inside the world
 * bounds. It is returned to the pool whenever a SpecialAttack game event arrives while it is
 * active.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 弾に反射用コンポーネントを貼り付ける
	/// </summary>
	public class ShellActionReflection : ShellActionBase
	{
		/// <summary>
		/// AddTo ties the subscription to this GameObject, and the activeSelf filter ignores events
		/// while the bullet sits inactive in the pool.
		/// </summary>
		private void Start()
		{
			//-------------------------------
			// 必殺技イベントを受け取ったら削除　
			//
			GameController.Instance.StreamEvent.Where(_ => gameObject.activeSelf).Where(x => x == GameEvent.SpecialAttack).Subscribe(_ =>
				{
					Dead();
				}).AddTo(gameObject);
		}

		protected override void StartAction()
		{
			base.StartAction();

			//-------------------------------
			// 射撃方向
			//
			var dir = _ShellParam.Direction;

			//-------------------------------
			// shell private radius
			//
			var radius = GetComponentInChildren<CircleCollider2D>().radius;

			// dir is a local copy, so bounces never change _ShellParam.Direction; the next
			// StartAction starts from the delivered direction again.
			_Update = () =>
				{
					//-------------------------------
					// 射撃
					//
					transform.position += dir * _ShellParam.Data.Speed * Time.deltaTime;

					// Walls are inset 2 units, and the first child CircleCollider2D radius makes
					// the edge of the circle, not its centre, touch them.
					var distMin = ActionBase._WorldMinPos.Value + new Vector2(2, 2);
					var distMax = ActionBase._WorldMaxPos.Value - new Vector2(2, 2);

					//-------------------------------
					// 反射チェック
					//
					if (transform.position.x + radius >= distMax.x && dir.x > 0 || transform.position.x - radius <= distMin.x && dir.x < 0f)
						dir.x = -dir.x;

					// Like the x test, a component flips only while moving toward the wall it
					// touches, so a bullet still overlapping the wall after a bounce is not
					// flipped back.
					if (transform.position.y + radius >= distMax.y && dir.y > 0 || transform.position.y - radius <= distMin.y && dir.y < 0)
						dir.y = -dir.y;
				};
		}
	}
}
