/*
 * Bullet that only spins about z at _RotationSpeed degrees per second, starting from no rotation
 * on every start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 回転だけ
	/// </summary>
	public class ShellActionRotation : ShellActionBase
	{
		/// <summary>
		/// Degrees per second; default 40.
		/// </summary>
		[SerializeField]
		private float _RotationSpeed = 40f;

		protected override void StartAction()
		{
			base.StartAction();

			//-------------------------------
			// 初期化
			//
			transform.rotation = Quaternion.identity;

			_Update = () =>
				{
					transform.Rotate(Vector3.forward, _RotationSpeed * Time.deltaTime);
				};
		}
	}
}
