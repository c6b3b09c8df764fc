/*
 * Orders a sibling shooter once the parent enemy's vitality rate is inside [min, max]. Before
 * ordering it delivers the enemy's damage and score and its own facing as the direction. It then
 * watches the rate and finishes the order when the rate leaves the range.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UniRx;

namespace LansaNo.App.Action
{
	/// <summary>
	/// 射撃を要求するクラス
	/// </summary>
	public class ShooterInvoker : LansaNo.Utility.ActionBase, IActionEnemy
	{
		/// <summary>
		/// Bounds are inclusive fractions of full vitality; min 0 and max 0.5 start shooting once
		/// the enemy is at half or less.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		private float _VitarityRateLimitMin;

		[SerializeField]
		private bool _IsUseExParameter;

		[SerializeField, Range(0f, 1f)]
		private float _VitarityRateLimitMax = 1f;

		public void StartAction()
		{
			var emParam = GetComponentInParent<IDeliveryEnemyParameter>()?.GetEnemyParameter(_IsUseExParameter);
			var emProv = GetComponentInParent<EnemyProvider>();

			var shooter = GetComponent<IActionOrder>();
			var shellParam = GetComponent<IDeliveryShellEmParameter>();

			_Update = () =>
				{
					// Checked every frame until the rate enters the range.
					if (emProv.VitalityRate >= _VitarityRateLimitMin && emProv.VitalityRate <= _VitarityRateLimitMax)
					{
						var param = new ShellEmParameter
						{
							Damage = emParam.Vitality,
							Score = emParam.Score,
							Direction = transform.rotation * Vector3.up,
						};
						shellParam.SetDelivaryShellParameter(param);
						shooter.OrderAction();

						// The update is replaced so the shooter is ordered only once per
						// StartAction.
						_Update = () =>
							{
								//-------------------------------
								// 内部で何かしらの条件になれば終わる
								// 
								if (emProv.VitalityRate < _VitarityRateLimitMin || emProv.VitalityRate > _VitarityRateLimitMax)
									FinishAction();
							};
					}
				};
		}

		/// <summary>
		/// Tells the shooter its order is done, then stops this action's per-frame update.
		/// </summary>
		public void FinishAction()
		{
			GetComponent<IActionOrder>()?.DoneAction();
			SetNothing();
		}
	}
}
