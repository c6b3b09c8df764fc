/*
 * Special weapon that fills a gauge from enemy kills. On a SpecialAttack event it fires a burst
 * through the inherited Shot and then sends SpecialAttackFinished. The kill count, gauge and
 * attack count live in Setup's closure locals. _IsAttack blocks both charging and re-triggering
 * while a burst runs. The empty OnPreview override keeps the regular interval fire off.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace LansaNo.App.Action.Weapon
{
	/// <summary>
	/// 必殺技 敵を倒すとゲージが溜まり、必殺技で弾を連射して終了を通知する
	/// </summary>
	public class WeaponActionSpecial : WeaponActionShot
	{
		private bool _IsAttack;

		protected override void Setup()
		{
			var game = GameController.Instance;
			var special = _WeaponParam.Special;
			var count = 0;
			var gauge = 0f;
			var crashed = game.CrashedEnemyCount;
			game.WeaponGauge = 0f;

			//-------------------------------
			// 撃破数でゲージ上昇
			//
			game.StreamCrashedEnemyCount.Subscribe(n =>
			{
				if (!_IsAttack && n > crashed)
				{
					// The rate is chosen by how many specials were used, clamped to the last
					// entry, and is 1 when the list is empty. With rates [1, 0.5] and count 3, the
					// rate is 0.5. Four kills with GaugeEnemyNum 20 then add 0.1.
					var rate = special.GaugeCountRate.Count > 0 ? special.GaugeCountRate[Mathf.Min(count, special.GaugeCountRate.Count - 1)] : 1f;
					gauge = Mathf.Min(gauge + (n - crashed) * rate / special.GaugeEnemyNum, 1f);
					game.WeaponGauge = gauge;
				}
				// Updated even during a burst, so kills made while attacking never charge the
				// gauge afterwards.
				crashed = n;
			}).AddTo(gameObject);

			//-------------------------------
			// 必殺技
			//
			game.StreamEvent.Where(e => e == GameEvent.SpecialAttack).Where(_ => !_IsAttack)
				.Subscribe(_ =>
				{
					_IsAttack = true;
					count++;
					gauge = 0f;
					game.WeaponGauge = gauge;
					StartCoroutine(Attack());
				}).AddTo(gameObject);

			// 途中で終わっても終了を通知する
			game.StreamStatus.Where(s => s == GameStatus.GameOver).Where(_ => _IsAttack)
				.Subscribe(_ => Finish()).AddTo(gameObject);
		}

		public override void OnPreview()
		{
		}

		private IEnumerator Attack()
		{
			for (var i = 0; i < _WeaponParam.Special.ShotNum; i++)
			{
				Shot(_WeaponParam.Special.PrefabShell, _WeaponParam.SpShell, _WeaponParam.SpDamage);
				yield return new WaitForSeconds(_WeaponParam.Special.IntervalShot);
			}
			Finish();
		}

		private void Finish()
		{
			// Stops Attack when Finish comes from game over, so the burst loop cannot call Finish
			// a second time.
			StopAllCoroutines();
			_IsAttack = false;
			GameController.Instance.SendEvent(GameEvent.SpecialAttackFinished);
		}
	}
}
