/*
 * Serializable settings for circular movement: an ordering mode plus a list of per-circle entries,
 * and each entry can be built from a GeneratorCircleData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App.Action {
[Serializable]
public class ActionCircleData : ActionDataBase {
	public enum OrderType {
		Normal,  // 通常
		Reverse, // 逆順
		Random,  // ランダム
	}

	/// <summary>
	/// This is a property, not a field, so Unity does not serialize it.
	/// </summary>
	public bool IsGeneratorCircle { get; set; }
	public OrderType Order;
	public List<CircleData> CircleDataList = new List<CircleData>();

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the same CircleDataList instance as the
	/// original.
	/// </summary>
	public ActionCircleData Clone() { return (ActionCircleData)MemberwiseClone(); }
}

[Serializable]
public class CircleData {
	public float Angle;
	public float Size = 1;
    public float Range;
    public float StartPos;
	public ActionSpeedData Speed = new ActionSpeedData();
	public bool IsReverse;
	
	public CircleData() {}
	public CircleData(GeneratorCircleData data) {
		Angle		= data.Angle;
		Size		= data.Size;
		Range		= data.Range;
		StartPos	= data.StartPos;
		IsReverse   = data.IsReverse;
		Speed		= data.Speed;
	}
}
}
