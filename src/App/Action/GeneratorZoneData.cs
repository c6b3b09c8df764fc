/*
 * Picks a random spawn offset inside a rectangle of Size, turned by Angle degrees about z.
 */
using System;
using UnityEngine;

namespace LansaNo.App.Action
{
	/// <summary>
	/// 出現ポイントデータ
	/// </summary>
	[Serializable]
	public class GeneratorZoneData : ActionDataBase
	{
		/// <summary>
		/// 生成する角度
		/// </summary>
		public float Angle;

		/// <summary>
		/// 生成するエリアのサイズ
		/// </summary>
		public Vector2 Size = Vector2.one;

		/// <summary>
		/// x falls in 0..Size.x and y in ±Size.y/2, so before rotation the origin sits midway along
		/// one short edge; Size (4,2) gives x 0..4 and y -1..1. actionType is ignored.
		/// </summary>
		public override Vector3 GetPos(ActionType actionType)
		{
			//-------------------------------
			// 角度
			//
			Quaternion angle = Quaternion.Euler(0f, 0f, Angle);

			//-------------------------------
			// 生成範囲
			//
			Vector2 range = new Vector2(UnityEngine.Random.Range(0.0f, Size.x), UnityEngine.Random.Range(-Size.y * 0.5f, Size.y * 0.5f));

			//-------------------------------
			// 位置
			//
			return angle * range;
		}

		/// <summary>
		/// Shallow copy of the zone settings.
		/// </summary>
		public GeneratorZoneData Clone() { return (GeneratorZoneData)MemberwiseClone(); }
	}
}
