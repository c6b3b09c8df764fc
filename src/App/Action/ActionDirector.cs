/*
 * Runs one of several IAction components on this object at a time and swaps them as the boss's
 * vitality falls. StartAction wraps each component with a status, starts the first one and
 * subscribes to the vitality stream. FinishAction destroys the action components and drops the
 * subscription. When the object has no UnitEnemyBase, it also restores the pose saved in Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;

namespace LansaNo.App.Action
{
	//===========================
	// ActionDirector
	//===========================
	public class ActionDirector : Utility.ActionBase, IActionEnemy
	{
		class ActionData
		{
			public enum StatusType { Idol, Running, Done, }

			public IAction Action { get; set; } = null;
			public StatusType Status { get; set; } = StatusType.Idol;

			public void StartAction(){ Action?.StartAction(); Status = StatusType.Running; }
			public void FinishAction(){ Action?.FinishAction(); Status = StatusType.Done; }
		}

		private List<ActionData> _Actiones = new List<ActionData>();

		System.IDisposable _DisposableStreamBossVitality = null;

		Vector3 _DefaultPos;
		Quaternion _DefaultAngle;

		//----------------------------
		void Awake()
		{
			_DefaultPos = transform.localPosition;
			_DefaultAngle = transform.rotation;
		}

		//----------------------------
		public void StartAction()
		{
			// This appends without clearing, so FinishAction must run before StartAction is called
			// again.
			GetComponents<IAction>().ToList().ForEach
			(
				(IAction act) => { _Actiones.Add( new ActionData{ Action = act } ); }
			);

			// 最初に行うアクションは直接行う
			if( 1 == _Actiones.Count )
			{
				_Actiones.FirstOrDefault()?.StartAction();				
			}
			else
			{
				// 最初に行うアクション.
				_Actiones.Where( (ActionData data) => 
				{
					var condition = data.Action.GetConditionData();
					// With several actions, the first one whose condition is Immediate starts;
					// entries with no condition data are skipped.
					return condition?.Type == ActionConditionData.StartType.Immediate;
				} ).FirstOrDefault()?.StartAction();

				// 行動開始条件.
				_DisposableStreamBossVitality = GameController.Instance.StreamBossVitality.Skip(1).Subscribe( rate => 
				{
					var hit = 
						_Actiones.Where( (ActionData data) => { return data.Status == ActionData.StatusType.Idol; } )
						.Select( (ActionData data) => 
						{
							return new { 
								Data = data, 
								Condition = data.Action.GetConditionData(), };
						} ).Where( data => data.Condition?.Type == ActionConditionData.StartType.VitalityRate )
						.Where( data => rate <= data.Condition.Value )
						.Select( data => data.Data )
						.FirstOrDefault();

					if( hit != null )
					{
					 	var running = 
							_Actiones.Where( (ActionData data) => { return data.Status == ActionData.StatusType.Running; } )
							.FirstOrDefault();
						
						if( running != null ){
							// Polls each frame until the running action allows a change, then
							// swaps once and clears itself. Calling it right away lets the swap
							// happen within this notification.
							_Update = () =>
							{
								if( running.Action.CanChangeAction() )
								{
									running.FinishAction();
									hit.StartAction();
									
									SetNothing();
								}
							};
							_Update();
						}
					}
				});
			}
		}

		//----------------------------
		public void FinishAction()
		{
			// ダイレクターで付けたコンポーネントを削除.
			_Actiones.ForEach
			(
				(ActionData act) => 
				{ 
					MonoBehaviour.DestroyImmediate( act.Action as Component ); 
				}
			);
			_Actiones.Clear();

			_DisposableStreamBossVitality?.Dispose(); _DisposableStreamBossVitality = null;

			// 敵でなければ、デフォルト位置へ戻す.
			if( GetComponent<UnitEnemyBase>() == null )
			{
				transform.localPosition = _DefaultPos;
				transform.rotation = _DefaultAngle;
			}

			// This second sweep removes any IAction left on the object, such as one added after
			// StartAction built its list.
			var list = GetComponents<IAction>().ToList();
			list.ForEach( (IAction comp) => MonoBehaviour.DestroyImmediate( comp as Component ) );
		}
	}
}
