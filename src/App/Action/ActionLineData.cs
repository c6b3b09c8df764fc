/*
 * Serialized movement settings: the line data, plus a speed block that ActionCircle and
 * ActionCurve also read for deceleration.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action
{
	//===========================
	// ActionSpeedData
	//===========================
	[System.Serializable]
	public class ActionSpeedData
	{
		/// <summary>
		/// With IsDeceleration, speed lerps from Speed to MinimumSpeed over DecelerationSpeedSec,
		/// once UntilDecelerationSec has passed. For example, Speed 10, Min 2, Until 1 and Dec 2
		/// give a speed of 6 at two seconds.
		/// </summary>
		public float Speed = 10f;
		public bool IsDeceleration = false;
		public float MinimumSpeed = 0;	// 減速時の最小スピード
		public float DecelerationSpeedSec = 0; // 減速にかかる秒数
		public float UntilDecelerationSec = 0; // 減速するまでの秒数
	}

	//===========================
	// ActionLineData
	//===========================
	[System.Serializable]
	public class ActionLineData : ActionDataBase
	{
		public ActionSpeedData Speed = new ActionSpeedData();

		public float Angle = 0f;
		public bool IsRandom = false;
		public float AngleRange = 0f;

		//----------------------------
		public ActionLineData Clone() { return (ActionLineData)MemberwiseClone(); }
	}
}
