/*
 * Bullet that moves along the delivered direction at Data.Speed, turns its sprite to face that
 * direction, and returns to the pool once IsOuterScreen reports it off screen.
 */
using UnityEngine;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 直進して画面外で消える射撃アクション
	/// </summary>
	public class ShellActionStraight : ShellActionBase
	{
		protected override void StartAction()
		{
			base.StartAction();

			_Update = () =>
				{
					//-------------------------------
					// 射撃
					//
					transform.position += _ShellParam.Direction * _ShellParam.Data.Speed * Time.deltaTime;

					AdjustDirection();

					//-------------------------------
					// 画面外判断
					//
					if (IsOuterScreen())
						Dead();
				};

			//-------------------------------
			// 向きを調整
			//
			AdjustDirection();
		}
	}
}
