/*
 * Provides the base for pooled units that react to GameController status changes by running the
 * _ActionInit, _ActionPlay and _ActionGameOver delegates that subclasses set up. Activation and
 * Unity's Start can happen in either order, and Activated runs from whichever of the two comes
 * second. Invalidation runs PreInvalidation, then calls the finish callback once and clears it.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App
{
	/// <summary>
	/// オブジェクトのベース.
	/// </summary>
	public abstract class UnitBase : ActionBase, IPooler
	{
		/// <summary>
		/// Subclasses cast this asset to their own data type; for example, UnitEnemyBase expects
		/// DataEnemy.
		/// </summary>
		[SerializeField]
		protected DataBase _Asset = default;

		protected UnityAction _ActionInit;
		
		protected UnityAction _ActionPlay;
		
		protected UnityAction _ActionGameOver;

		protected int _Id;
		
		UnityAction _Finished;

		private bool _IsCallStart;

		private SpriteRenderer _SpriteMain;

		public void Activation(UnityAction actFinished)
		{
			// Each activation takes GameController's current Id; Activated also uses it as the
			// sprite sorting order.
			_Id = Singleton<GameController>.Instance.Id;

			this._Finished = actFinished;

			// If Start has not run yet, Activated is deferred until Start finds _Finished already
			// set.
			if(this._IsCallStart)
			{
				this.Activated();
			}
		}
		
		public void Invalidation()
		{
			this.PreInvalidation();

			if(_Finished != null) _Finished();

			_Finished = default;
		}

		protected abstract void Setup();

		protected virtual void Start()
		{
			this._IsCallStart = true;

			// The subscriptions filter on activeSelf so that inactive pooled units ignore status
			// changes, and AddTo disposes them with the GameObject.
			var gameContrller = Singleton<GameController>.Instance;
			var statutus = gameContrller.StreamStatus;
			
			// 初期化開始.
			statutus
				.Where(_ => gameObject.activeSelf)
				.Where(s => s == GameStatus.Init)
				.Subscribe(_ =>
				{
					if(_ActionInit != null)  _ActionInit();
					
				}).AddTo(gameObject);
			
			// ゲームプレイ中.
			statutus
				.Where(_ => gameObject.activeSelf)
				.Where(s => s == GameStatus.Play)
				.Subscribe(_ => { if(_ActionPlay!= null)  _ActionPlay(); }).AddTo(gameObject);
			
			// ゲームオーバー.
			statutus
				.Where(_ => gameObject.activeSelf)
				.Where(s => s == GameStatus.GameOver)
				.Subscribe(_ => { if(_ActionGameOver != null)  _ActionGameOver(); }).AddTo(gameObject);

			this.Setup();

			if(this._Finished != null)
			{
				this.Activated();
			}
		}

		protected virtual void Activated()
		{
			// The child SpriteRenderer is searched for only until one is found; after that, the
			// cached reference is reused.
			this._SpriteMain = this._SpriteMain ?? this.GetComponentInChildren<SpriteRenderer>();
			if (this.CheckSortingOrder(this._SpriteMain))
			{
				this._SpriteMain.sortingOrder = Singleton<GameController>.Instance.Id;
			}
		}

		protected virtual bool CheckSortingOrder(SpriteRenderer sprite)
		{
			return sprite != null;
		}

		protected virtual void PreInvalidation()
		{
		}
	}
}
