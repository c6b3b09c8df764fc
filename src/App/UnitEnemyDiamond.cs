/*
 * Provides an enemy variant that replaces the base activation. It takes vitality and score
 * straight from its data row, without the GameController rates, the sorting-order step or the
 * division-type physics switch. Every distinct hit removes exactly one point of vitality. On
 * death, the enemy's score is assigned to GameController.BonusEnemyCoin instead of being added to
 * the game score. Its IActionEnemy components are started on activation and finished on
 * invalidation.
 */
using System.Linq;
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;

namespace LansaNo.App
{
	/// <summary>
	/// ダイヤモンドの技元敵.
	/// </summary>
	public class UnitEnemyDiamond : UnitEnemyBase
	{
		private System.Collections.Generic.List<IActionEnemy> _Actiones = new System.Collections.Generic.List<IActionEnemy>();
		
		protected override void Awake()
		{
			base.Awake();
			// Collects the action modules on the same GameObject once; they are started and
			// finished on every pool cycle.
			this._Actiones = this.GetComponents<IActionEnemy>().ToList();
		}
		protected override void Activated()
		{
			var owner = Singleton<GameController>.Instance;

			this._Rigid.simulated = true;
			
			this._VitalityMax = this._Vitality = (CustomInteger) this._Data.Vitality;
			this._Score = (CustomInteger) this._Data.Score;
			
			// ヒットしたIDを破弃.
			this._HitIDs.Clear();

			// 初期状態は消す.
			if(_Body != null)
			{
				var sprite = _Body.GetComponent<SpriteRenderer>();
				if(sprite != null) sprite.SetColorA(0f);
			}
			
			// 再生直ぐの画面外での消滅防止用のフラグ.
			var isInnner = false;

			// Invalidates the enemy in the dead zone, or when it leaves the screen after having
			// been inside once; an enemy spawned off-screen is not removed right away.
			this._Update = () =>
			{
				var isOuter = this.IsOuterScreen();

				if (this.IsDeadZone() || (isInnner && isOuter))
				{
					this.Invalidation();
				}
				else if(!isInnner &&!isOuter)
				{
					isInnner = true;
				}
			};
			
			this._Actiones.ForEach(act=>act.StartAction());
		}

		protected override void PreInvalidation()
		{
			base.PreInvalidation();
			
			this.SetNothing();
			
			// ActionModuleを初期化.
			this._Actiones.ForEach(act=>act.FinishAction());
		}

		protected override CustomInteger ApplyDamage(DamageParameter param)
		{
			if (this._Vitality <= 0) return param.Damage;

			// 連続はじく(ヒット弾毎に『１』ずつ計算して重複計算である).
			if (this._HitIDs.Any(id => id == param.HitID)) return param.Damage;
			this._HitIDs.Add(param.HitID);

			// Removes one point per distinct hit, whatever param.Damage is.
			this._Vitality = (CustomInteger)((int)this._Vitality - 1);

			if (this._Vitality <= 0)
			{
				this.Dissapear();
				
				// ボーナスコインを収集.
				var gameController = Singleton<GameController>.Instance;
				// Assigns the value instead of adding it, so it replaces any earlier value.
				gameController.BonusEnemyCoin = this._Score;
				gameController.CrashedEnemyCount++;

				var effect = EffectManager.Instance;
				if (effect != null) effect.Activate(EffectType.Kill,
					this._Body
						? this._Body.transform.position
						: this.transform.position);

				var sound = SoundManager.Instance;
				if (sound != null) sound.PlaySe(SoundManager.Se.EnemyDie);
			}
			else
			{
				var effect = EffectManager.Instance;
				if (effect != null) effect.Activate(EffectType.HitMark, param.HitPos);
			}

			// Absorbs all the damage, so nothing carries on past this enemy.
			return 0;
		}
	}
}
