/*
 * Base for reactions that fire OnEvent. StartAction calls the ActionStart hook, then arms the
 * trigger chosen by _ActionEventType. FinishAction calls ActionFinish, stops the polling and the
 * subscription, and cancels tweens by id and by object.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventBase
	//===========================
	public abstract class ActionEventBase : Utility.ActionBase, IActionEnemy
	{
		public enum ActionEventType{ Shot, VitalityRate }

		[SerializeField] protected ActionEventType _ActionEventType;
		[SerializeField] [Range(0,1)] protected float _VitalityRate = 0f;
		/// <summary>
		/// LeanTween id of the running tween, or -1 when there is none.
		/// </summary>
		protected int _UniqueId = -1;

		private IDisposable _Disposable = null;

		//----------------------------
		public void StartAction()
		{
			ActionStart();

			switch( _ActionEventType )
			{
				case ActionEventType.Shot: SetupShot(); break;
				case ActionEventType.VitalityRate: SetupVitalityRate(); break;
			}
		}

		//----------------------------
		public void FinishAction()
		{
			ActionFinish();

			SetNothing();

			_Disposable?.Dispose(); _Disposable = null;
			LeanTween.cancel( _UniqueId );
			LeanTween.cancel( gameObject );
			_UniqueId = -1;
		}

		//----------------------------
		// Shotイベント追加.
		void SetupShot()
		{
			// 弾が発射された　（外部に依存する）
			_Disposable = GetComponent<IObservableShot>()?.OnShot().Subscribe((_) => { OnEvent(); });
		}

		//----------------------------
		// 体力によるイベント追加.
		void SetupVitalityRate()
		{
			EnemyProvider prov = GetComponentInParent<EnemyProvider>();

			// 体力が規定値以下ならイベント実行
			_Update = () => 
			{
				if( prov.VitalityRate <= _VitalityRate )
				{
					SetNothing();
					OnEvent();
				}
			};
		}

		protected virtual void ActionStart() {}
		protected virtual void ActionFinish() {}
		protected abstract void OnEvent();
	}
}
