using System;

namespace LansaNo.App.Action
{
	/// <summary>
	/// radialな射撃データ
	/// </summary>
	[Serializable]
	public class RadialData
	{
		/// <summary>
		/// 射撃位置毎のインターバル
		/// </summary>
		public enum ShotIntervalType
		{
			/// <summary>
			/// Unity serializes enum fields by their integer value, so reordering these members
			/// changes what existing data selects.
			/// </summary>
			Evenly,
			Random,
		}

		/// <summary>
		/// select start delay
		/// </summary>
		public float StartDelay;

		//-------------------------------
		// shotDirection
		//

		/// <summary>
		/// 射撃角度
		/// </summary>
		public float Angle;

		/// <summary>
		/// 射撃範囲　360で全方位
		/// </summary>
		public float Range;

		/// <summary>
		/// radialの撃ち方
		/// </summary>
		public ShotIntervalType ShotInterval;

		/// <summary>
		/// 1つのradialから射撃する数
		/// </summary>
		public int OneShotNum;

		//-------------------------------
		// shell speed
		//

		/// <summary>
		/// 射撃スピード
		/// </summary>
		public float Speed;

		/// <summary>
		/// 減速させるか
		/// </summary>
		public bool IsDeceleration;

		/// <summary>
		/// 減速させるなら減速する最小スピード
		/// </summary>
		public float MinimumSpeed;

		/// <summary>
		/// 減速させるなら1秒間に減速する値
		/// </summary>
		public float DecelerationSpeedSec;

		//-------------------------------
		// shell ranadom delay
		//

		public bool IsRandomDelay;

		/// <summary>
		/// 遅延時間
		/// </summary>
		public float Delay = 0f;

		public float DelayRandomEnd;

		/// <summary>
		/// 射撃進行方向を逆にするか
		/// </summary>
		public bool IsReverse;
	}
}
