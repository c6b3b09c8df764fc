/*
 * Enemy shooter that fires radial volleys from pooled bullets. The pool is set up in Start from
 * the object tagged Pooler/ShellEnemy. Each volley runs GeneratorRadialData.Shot with a callback
 * that takes a pooled bullet, delivers a ShellEmParameter, and activates it with a free-to-pool
 * callback. Damage and score come from SetDelivaryShellParameter, and speed settings come from
 * each radial. The first volley fires a frame after StartAction and later ones on _Interval. A
 * finite loop reports Done only after its last volley and all delayed shots have fired.
 * Subscribers to OnShot receive one notice per volley.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UniRx;
using System;

namespace LansaNo.App.Action
{
	/// <summary>
	/// 射撃クラス
	/// </summary>
	public class Shooter : ActionOrder, IDeliveryShellEmParameter, IObservableShot
	{
		//-------------------------------
		// 射撃する弾
		//
		[SerializeField]
		private GameObject _PrefabShell;

		//-------------------------------
		// 生存寿命
		//
		[SerializeField]
		private float _Life = 10;

		//-------------------------------
		// 何回射撃するか　0は無限ループ
		//
		[SerializeField]
		private int _LoopCount = 1;

		//-------------------------------
		// 射撃周期 1で1秒
		//
		[SerializeField]
		private float _Interval = 1f;

		//-------------------------------
		// shell vitality
		//
		private CustomInteger _ShellVitality;

		//-------------------------------
		// kill score
		//
		private CustomInteger _ShellScore;

		//-------------------------------
		// 必要なradialリスト
		//
		[SerializeField]
		private System.Collections.Generic.List<RadialData> _ListAtk = new System.Collections.Generic.List<RadialData>();

		//-------------------------------
		// プーラー
		//
		private LansaNo.Utility.Pooler _Pooler;

		/// <summary>
		/// Extra per-frame step run after base.Update; it holds the completion check while firing.
		/// </summary>
		protected UnityAction _UpdateEx = LansaNo.Utility.Utility.Nothing;

		/// <summary>
		/// Requires a prefab and at least one radial entry.
		/// </summary>
		public bool IsValid { get { return _PrefabShell != null && _ListAtk.Count > 0; } }

		/// <summary>
		/// Created only when OnShot is first called, so volleys are published only if something
		/// asked for the stream.
		/// </summary>
		private Subject<Unit> _StreamShot;

		/// <summary>
		/// The pool is built only for a valid shooter, which matches StartAction never using it
		/// otherwise.
		/// </summary>
		private void Start()
		{
			if (IsValid)
				_Pooler = GameObject.FindGameObjectWithTag("Pooler/ShellEnemy").GetComponent<PoolManager>().Setup(_PrefabShell, 10);
		}

		protected override void StartAction()
		{
			//-------------------------------
			// コンポーネント無効なら射撃しない
			//
			if (!enabled)
				return;

			//-------------------------------
			// 弾が有効でない場合、射撃完了
			//
			if (!IsValid)
			{
				// An invalid shooter completes at once so the action order does not stall.
				Done();
				return;
			}

			//-------------------------------
			// 射撃アクション
			//
			UnityAction<Vector2, RadialData> shot = (dir, atk) =>
			{
				var go = _Pooler.Get(false);

				//-------------------------------
				// パラメータ
				//
				var param = new ShellEmParameter
				{
					Damage = _ShellVitality,
					Score = _ShellScore,
					Life = _Life,
					Direction = dir,
					Speed = atk.Speed,
					IsDeceleration = atk.IsDeceleration,
					MinimumSpeed = atk.MinimumSpeed,
					DecelerationSpeedSec = atk.DecelerationSpeedSec,
				};

				// Every bullet spawns at the shooter's position; direction and spread come from
				// the radial data.
				go.transform.position = transform.position;
				go.GetComponent<IDeliveryShellEmParameter>()?.SetDelivaryShellParameter(param);
				// The bullet is handed a callback that frees it back to this pool.
				go.GetComponent<LansaNo.Utility.IPooler>().Activation(() => _Pooler.Free(go));
			};

			//-------------------------------
			// 射撃情報
			//
			var loop = _LoopCount;
			// A fresh generator per start, so its delay count begins at zero; it shares the
			// serialized _ListAtk list.
			var radial = new GeneratorRadialData();
			radial.ListRadial = _ListAtk;

			// With _LoopCount 3 the counter falls to 2 after the first volley, then to 1 and 0 on
			// the interval volleys. With 0 it is never decremented.
			var act = new UnityAction(() =>
				{
					//-------------------------------
					// 弾を撃つ
					//
					radial.Shot(this, shot);

					//-------------------------------
					// ループカウント
					//
					if (_LoopCount > 0)
						loop--;

					_StreamShot?.OnNext(Unit.Default);
				});

			//-------------------------------
			// 1フレーム後から射撃開始
			//
			NextFrameAction(() =>
				{
					// First volley; the interval repeat is added only when more volleys remain or
					// the loop is endless.
					act();

					//-------------------------------
					// 射撃周期で射撃
					//
					if (_LoopCount == 0 || loop > 0)
						IntervalAction(_Interval, act, false);

					// An endless loop (_LoopCount 0) never passes this check, so it never calls
					// Done from here.
					_UpdateEx = () =>
						{
							//-------------------------------
							// ループカウント処理
							//
							if ((_LoopCount > 0 && loop <= 0) && radial.IsFinish)
							{
								Done();
								_UpdateEx = LansaNo.Utility.Utility.Nothing;
							}
						};
				});
		}

		protected override void Update()
		{
			base.Update();

			_UpdateEx();
		}

		private float GetDelay(RadialData atk, int index)
		{
			if (atk.IsRandomDelay)
			{
				return atk.StartDelay + UnityEngine.Random.Range(atk.Delay, atk.DelayRandomEnd);
			}
			else
			{
				return atk.StartDelay + (atk.Delay * index);
			}
		}

		/// <summary>
		/// Edits the param.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void SetDelivaryShellParameter(ShellEmParameter param)
		{
			// Stored for all later volleys; each bullet's parameter copies these values when it is
			// fired.
			_ShellVitality = param.Damage;
			_ShellScore = param.Score;
		}

		public IObservable<Unit> OnShot()
		{
			// The subject is created on the first call and returned again on later calls.
			return _StreamShot ?? (_StreamShot = new Subject<Unit>());
		}
	}
}
