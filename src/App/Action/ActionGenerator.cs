/*
 * Holds the shared action data types and ActionGenerator. From its serialized _ActionType,
 * ActionGenerator hands out the matching data object and adds the matching IAction component. A
 * caller takes GetActionData and AddComponent from the same generator and passes the data to the
 * new component, as ActionGeneratorInvoker does.
 */
using System;
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionDataBase
	//===========================
	public abstract class ActionDataBase
	{
		public ActionConditionData ActionConditionData { get; set; } = null;
		/// <summary>
		/// When this is set, ActionCircle follows the movement of this transform.
		/// </summary>
		public Transform Parent { get; set; } = null;
		public virtual Vector3 GetPos( ActionType actionType ) { return Vector3.zero; }
	}

	//===========================
	// ActionDefaultData : Idol用
	//===========================
	public class ActionDefaultData : ActionDataBase
	{
	}

	//===========================
	// ActionConditionData
	//===========================
	[System.Serializable]
	public class ActionConditionData
	{
		public enum StartType { Immediate = 0, VitalityRate, Division, }

		public StartType Type = StartType.Immediate;
		/// <summary>
		/// Threshold for VitalityRate: ActionDirector starts the action once the rate is at or
		/// below it.
		/// </summary>
		public float Value = 0;
	}

	//===========================
	// ActionGenerator : Unityで使うメソッドたち
	//===========================
	public class ActionGenerator : MonoBehaviour
	{
		[SerializeField] ActionType _ActionType;		

		[SerializeField] ActionLineData _ActionLineData = null;
		[SerializeField] ActionLinePingPongData _ActionPingPongData = null;
		[SerializeField] ActionZigZagData _ActionZigZagData = null;
		[SerializeField] ActionCircleData _ActionCircleData = null;
		[SerializeField] ActionSpiralData _ActionSpiralData = null;
		[SerializeField] ActionZoneData _ActionZoneData = null;
		[SerializeField] ActionCurveData _ActionCurveData = null;

		[SerializeField] ActionConditionData _ActionConditionData = null;

		//----------------------------
		public ActionType ActionValue { get{ return _ActionType; } }

		//----------------------------
		public ActionDataBase GetActionData()
		{
			ActionDataBase data = null;

			switch( _ActionType )
			{
				case ActionType.Line: data = _ActionLineData; break;
				case ActionType.PingPong: data = _ActionPingPongData; break;
				case ActionType.ZigZag: data = _ActionZigZagData; break;
				// Only Circle data is cloned; the other types return the serialized instance
				// itself. Writes to those, such as GeneratorPos or the condition below, land on
				// the inspector's data. MemberwiseClone is shallow, so the objects it references
				// stay shared.
				case ActionType.Circle: data = _ActionCircleData.Clone(); break;
				case ActionType.Spiral: data = _ActionSpiralData; break;
				case ActionType.Zone: 
				{
					_ActionZoneData.GeneratorPos = transform.position;
					data = _ActionZoneData; 
				} break;
				case ActionType.Curve: data = _ActionCurveData; break;
				// Idol and any other type get a new, empty data object.
				default: data = new ActionDefaultData(); break;
			}

			data.ActionConditionData = _ActionConditionData;
		
			return data;
		}

		//----------------------------
		public IAction AddComponent( GameObject go )
		{
			switch( _ActionType )
			{
				case ActionType.Idol: return go.AddComponent<ActionIdol>();
				case ActionType.Line: return go.AddComponent<ActionLine>();
				case ActionType.PingPong: return go.AddComponent<ActionLinePingPong>();
				case ActionType.ZigZag: return go.AddComponent<ActionZigZag>();
				case ActionType.Circle: return go.AddComponent<ActionCircle>();
				case ActionType.Spiral: return go.AddComponent<ActionSpiral>();
				case ActionType.Zone: return go.AddComponent<ActionZone>();
				case ActionType.Curve: return go.AddComponent<ActionCurve>();
				// Types with no component return null, which callers must handle.
				default: return null;
			}
		}
	}
}
