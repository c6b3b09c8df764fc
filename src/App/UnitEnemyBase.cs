/*
 * Implements enemy health, score, damage handling and the parameters handed to shells. The enemy's
 * data row is looked up in a DataEnemy asset by _DataNo, unless SetDataEnemy has set an override.
 * Vitality and score are computed once per activation cycle, scaled by GameController rates.
 * PreInvalidation resets the flags so that the next activation recomputes them. ApplyDamage counts
 * each hit ID once, subtracts up to the remaining vitality and returns the leftover damage. A kill
 * adds score, counts the kill, plays an effect and a sound, and then invalidates the enemy at the
 * end of the frame.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;
using Random = UnityEngine.Random;

namespace LansaNo.App
{
	/// <summary>
	/// 敵のベース.
	/// </summary>
	public abstract class UnitEnemyBase : UnitBase, IDeliveryDamage, IDeliveryEnemyParameter
	{
		[SerializeField]
		protected int _DataNo = 1;

		protected GameObject _Body;
		
		protected Rigidbody2D _Rigid;

		protected CustomInteger _Vitality;

		protected CustomInteger _VitalityMax;

		protected CustomInteger _Score;

		protected System.Collections.Generic.List<int> _HitIDs = new System.Collections.Generic.List<int>();
		
		private bool _IsSetupValue;

		private int _DataNoEx = -1;
		
		/// <summary>
		/// 耐久力の進捗(0:死,1:健康).
		/// </summary>
		public float VitalityRate
		{
			// Computed from the current and maximum vitality; after a kill, _Vitality is set to 0,
			// so the rate drops to its low end.
			get { return CustomInteger.Rate(this._Vitality, this._VitalityMax); }
		}
		
		/// <summary>
		/// 分裂弾か?.
		/// </summary>
		public bool IsDivisionType { get; set; }
		
		/// <summary>
		/// 最大耐久力.
		/// </summary>
		public CustomInteger VitalityMax
		{
			get { return this._VitalityMax; }
		}
		
		/// <summary>
		/// 得点.
		/// </summary>
		public CustomInteger Score
		{
			get { return this._Score; }
		}
		
		public bool IsDead
		{
			get { return this._Vitality <= 0; }
		}
		
		/// <summary>
		/// 固有番号を取得.
		/// </summary>
		public int Id
		{
			get { return this._Id; }
		}

		// 敵のデータ.
		protected EnemyData _Data
		{
			get
			{
				var asset = this._Asset as DataEnemy;
				// An override of -1 falls back to _DataNo. The lookup yields null if the asset is
				// not DataEnemy or no row has that No, and callers then dereference null.
				return asset?.EnemyList
					       .Where(d => d.No == (this._DataNoEx >= 0 ? this._DataNoEx : this._DataNo)).FirstOrDefault();
			}
		}

		protected virtual void Awake()
		{
			_Rigid = GetComponent<Rigidbody2D>();
			// Looks for a direct child named Body first, then falls back to FindObject.
			this._Body = this.transform.Find("Body")?.gameObject;
			this._Body = this._Body ?? this.gameObject.FindObject("Body");
		}

		protected override void Setup()
		{
			// ゲームオーバー
			this._ActionGameOver = () => { Dissapear(true); };
		}

		protected override void Activated()
		{
			base.Activated();
			
			// Division-type enemies start with physics simulation off.
			this._Rigid.simulated = this.IsDivisionType ? false : true;
			this.SetFixedParameter();
			
			// ヒットしたIDを破弃.
			this._HitIDs.Clear();

			// 初期状態は消す.
			var sprite = (_Body == null ? null : _Body.GetComponent<SpriteRenderer>());
			// The body starts fully transparent on every activation.
			if (sprite != null) sprite.SetColorA(0f);
		}

		protected void Dissapear(bool immediate = false)
		{
			this._Rigid.simulated = false;
			this.IsDivisionType = false;

			// Coroutines cannot run on an inactive object, so an enemy that is already inactive is
			// neither invalidated nor scheduled.
			if (this.gameObject.activeSelf && this.gameObject.activeInHierarchy)
			{
				if(immediate)
				{
					this.Invalidation();
				}
				else StartCoroutine(SafeInvalidation());
			}
		}

		private void SetFixedParameter()
		{
			var owner = Singleton<GameController>.Instance;

			if (!this._IsSetupValue)
			{
				// Guarded by _IsSetupValue, so later calls (such as those from GetEnemyParameter)
				// do not reset current vitality during the same cycle.
				this._VitalityMax = this._Vitality = owner.EnemyVitilityRate * this._Data.Vitality;
				this._Score = owner.EnemyScoreRate * this._Data.Score;
				this._IsSetupValue = true;
			}
		}

		private IEnumerator SafeInvalidation()
		{
			// Waits until the end of the frame, so other hits in the same frame are handled before
			// the enemy is pooled.
			yield return new WaitForEndOfFrame();
			this.Invalidation();
		}

		#region IDeliveryDamage

		public CustomInteger OnDamage(DamageParameter param)
		{
			return this.ApplyDamage(param);
		}

		#endregion

		#region ダメージ

		protected virtual CustomInteger ApplyDamage(DamageParameter param)
		{
			// A dead enemy absorbs nothing, and the full damage is returned.
			if (this._Vitality <= 0) return param.Damage;

			// 連続はじく(ヒット弾毎に『１』ずつ計算して重複計算である).
			if (this._HitIDs.Any(id => id == param.HitID)) return param.Damage;
			// Each hit ID deals damage at most once per activation, because Activated clears the
			// list.
			this._HitIDs.Add(param.HitID);

			// Damage is capped at the remaining vitality; for example, vitality 3 and damage 5
			// give damage 3, vitality 0 and a return value of 2.
			var damage = CustomInteger.Min(this._Vitality, param.Damage);
			this._Vitality -= damage;

			if (this._Vitality <= 0)
			{
				this._Vitality = 0;

				// No immediate flag is passed, so invalidation waits until the end of the frame.
				this.Dissapear();
				var gameController = Singleton<GameController>.Instance;
				gameController.AddScore(this._Score);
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

			NotifyDamage();

			// Returns the unabsorbed damage, which the caller can carry on to other targets.
			return param.Damage - damage;
		}

		protected virtual void NotifyDamage()
		{
		}

		#endregion

		protected override void PreInvalidation()
		{
			base.PreInvalidation();

			this._Rigid.simulated = false;
			this.IsDivisionType = false;
			// Clearing the override and the setup flag makes the next activation reload data and
			// recompute vitality and score.
			this._DataNoEx = -1;
			this._IsSetupValue = false;

			//移動アニメーションをキャンセル
			LeanTween.cancel(this.gameObject);
			// Cancels running tweens on the root and the body, so that none continue on a pooled
			// enemy.
			if (this._Body != null) LeanTween.cancel(this._Body);
		}

		#region IDeliveryEnemyParameter

		/// <summary>
		/// 耐久力情報を渡す.
		/// </summary>
		/// <param name="isUseExParameter">Is use ex parameter.</param>
		/// <returns>The enemy parameter.</returns>
		public EnemyParameter GetEnemyParameter(bool isUseExParameter = false)
		{
			var owner = Singleton<GameController>.Instance;
			// The extra rates apply only when the caller asks for them; otherwise they default to
			// 1.
			var rateEx = isUseExParameter ? this._Data.ShellVitalityRateEx : 1.0f;
			var rateExScore = isUseExParameter ? this._Data.ShellScoreRateEx : 1.0f;

			// 耐久や得点をリミットの可能性があるため現在の最高値で評価する.
			this.SetFixedParameter();

			var param = new EnemyParameter();
			// Uses maximum vitality and full score, not current vitality, so a damaged enemy hands
			// out the same values as a fresh one.
			param.Vitality = this._VitalityMax * this._Data.ShellVitalityRate * rateEx;
			param.Score = this._Score * this._Data.ShellScoreRate * rateExScore;
			return param;
		}

		/// <summary>
		/// 呼び出す敵データの指定.
		/// </summary>
		/// <param name="no"></param>
		public void SetDataEnemy(int no)
		{
			// Affects later _Data lookups; vitality and score already fixed this cycle stay as
			// they are until PreInvalidation.
			this._DataNoEx = no;
		}

		#endregion
	}
}
