/*
 * Base for pooled bullet behaviours. A ShellParameter is delivered first. StartShell then makes
 * sure the shared world bounds exist and calls the StartAction hook, where subclasses install
 * their per-frame _Update. FinishShell calls the FinishAction hook and then clears the update.
 * Dead hands the object back to its pool through IPooler.
 */
using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// ShellのActionBase
	/// </summary>
	public class ShellActionBase : LansaNo.Utility.ActionBase, IActionShell, IDeliveryShellParameter
	{
		/// <summary>
		/// Read by subclasses in StartAction and in their updates, so it must be set before
		/// StartShell.
		/// </summary>
		protected ShellParameter _ShellParam;

		/// <summary>
		/// shellパラメータをセットする
		/// </summary>
		/// <param name="param"></param>
		public void SetDelivaryShellParameter(ShellParameter param)
		{
			_ShellParam = param;
		}

		/// <summary>
		/// World bounds are static on ActionBase and shared by every action; they are filled in the
		/// first time any bullet starts.
		/// </summary>
		public void StartShell()
		{
			//-------------------------------
			// 座標セット
			//
			if (!LansaNo.Utility.ActionBase._WorldMinPos.HasValue || !LansaNo.Utility.ActionBase._WorldMaxPos.HasValue)
				SetupScreenPos(null);

			StartAction();
		}

		public void FinishShell()
		{
			FinishAction();
			SetNothing();
		}

		protected void Dead()
		{
			// Pool return instead of destruction, so the same object is reused and must be fully
			// reset by StartAction.
			GetComponent<IPooler>().Invalidation();
		}

		protected virtual void StartAction()
		{
		}

		protected virtual void FinishAction()
		{
		}

		/// <summary>
		/// 向きを調整
		/// </summary>
		/// <param name="dir">Dir.</param>
		protected void AdjustDirection(Vector2? dir = null)
		{
			// With no argument, the stored shell direction is used.
			if (dir == null)
				dir = _ShellParam.Direction;

			//-------------------------------
			// 方向から角度を出して回転
			//
			float angle = Mathf.Atan2(dir.Value.y, dir.Value.x);

			// Atan2 measures from the x axis while the sprite faces local up, hence the -90°:
			// direction (1,0) gives -90°, and (0,1) gives 0°.
			transform.eulerAngles = new Vector3(0f, 0f, angle * Mathf.Rad2Deg - 90f);
		}
	}
}
