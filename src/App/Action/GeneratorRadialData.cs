/*
 * Turns a list of RadialData entries into shot directions around the owner's rotation and passes
 * each direction, with its entry, to a callback supplied by the caller. A shot is fired at once,
 * or later through the action's DelayAction when any delay applies. Delayed shots are counted in
 * _DelayCount, which rises when a shot is scheduled and falls after it fires. IsFinish therefore
 * turns true again only after every pending delayed shot has run, and Shooter waits on it before
 * reporting Done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
	/// <summary>
	/// radialな射撃データ
	/// </summary>
	[Serializable]
	public class GeneratorRadialData : ActionDataBase
	{
		/// <summary>
		/// Number of delayed shots scheduled but not yet fired; nothing here resets it.
		/// </summary>
		private int _DelayCount = 0;

		/// <summary>
		/// radialデータリスト
		/// </summary>
		public List<RadialData> ListRadial = new List<RadialData>();

		/// <summary>
		/// True once every scheduled delayed shot has run, including when none were scheduled.
		/// </summary>
		public bool IsFinish { get { return _DelayCount <= 0; } }

		/// <summary>
		/// Radial data has no spawn offset of its own; it only yields directions through Shot.
		/// </summary>
		public override Vector3 GetPos(ActionType actionType) { return Vector3.zero; }

		/// <summary>
		/// Shallow copy: the clone shares the same ListRadial list object and takes the current
		/// delay count.
		/// </summary>
		public GeneratorRadialData Clone() { return (GeneratorRadialData)MemberwiseClone(); }

		/// <summary>
		/// For each entry the range is taken in radians, and the first shot starts at minus half
		/// the range; IsReverse flips both that start and the step so the fan is swept the other
		/// way.
		/// </summary>
		public void Shot(LansaNo.Utility.ActionBase action, UnityAction<Vector2, RadialData> shot)
		{
			//-------------------------------
			// 全radialを撃つ
			//
			ListRadial.ForEach(atk =>
				{
					//-------------------------------
					// 範囲
					//
					float range = atk.Range * Mathf.Deg2Rad;

					//-------------------------------
					// 回転
					//
					var angle = action.transform.rotation * Quaternion.Euler(0f, 0f, atk.Angle);

					//-------------------------------
					// 開始位置
					//
					var start = -range / 2.0f * (atk.IsReverse ? -1f : 1f);

					// Evenly example: Range 90 and 3 shots give a step of π/4 and angles -π/4, 0,
					// π/4. With Range 360 the step divides by the shot count instead, so the first
					// and last shots do not overlap. Max(...,1) keeps the divisor at least 1 when
					// OneShotNum is 1.
					if (atk.ShotInterval == RadialData.ShotIntervalType.Evenly)
					{
						//-------------------------------
						// 等間隔
						//

						//-------------------------------
						// インターバル
						//
						var one = range / Mathf.Max(atk.Range == 360f ? atk.OneShotNum : (atk.OneShotNum - 1), 1) * (atk.IsReverse ? -1f : 1f);

						//-------------------------------
						// 1発射撃毎で
						//
						for (var j = 0; j < atk.OneShotNum; j++)
						{
							//-------------------------------
							// 射撃方向
							//
							var rad = start + one * j;

							// Sin goes to x and Cos goes to y, so angle 0 points along local up
							// before the owner's rotation and atk.Angle are applied.
							var dir = angle * new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));

							// Any start delay, per-shot delay or random delay sends the shot
							// through DelayAction; otherwise it fires in this call.
							if (atk.StartDelay > 0f || atk.Delay > 0f || atk.IsRandomDelay)
							{
								// Counted before scheduling so that IsFinish stays false until the
								// callback has fired.
								_DelayCount++;

								action.DelayAction(GetDelay(atk, j), () =>
									{
										//-------------------------------
										// 射撃要求
										//
										shot(dir, atk);

										_DelayCount--;
									});
							}
							else
							{
								//-------------------------------
								// 射撃要求
								//
								shot(dir, atk);
							}
						}
					}
					else if (atk.ShotInterval == RadialData.ShotIntervalType.Random)
					{
						//-------------------------------
						// ランダム
						//

						//-------------------------------
						// 射撃角度
						//
						var one = range / Mathf.Max(atk.OneShotNum, 1) * (atk.IsReverse ? -1f : 1f);

						//-------------------------------
						// 1発射撃毎で
						//
						for (var j = 0; j < atk.OneShotNum; j++)
						{
							//-------------------------------
							// 射撃方向
							//
							var rad = UnityEngine.Random.Range(start + (one * j), start + one * (j + 1));

							// Random mode gives each shot its own slice of width range/OneShotNum
							// and picks a random angle inside it. For example, 90° with 3 shots
							// gives 30° slices starting at -45°.
							var dir = angle * new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));

							if (atk.StartDelay > 0f || atk.Delay > 0f || atk.IsRandomDelay)
							{
								_DelayCount++;

								action.DelayAction(GetDelay(atk, j), () =>
									{
										//-------------------------------
										// 射撃要求
										//
										shot(dir, atk);

										_DelayCount--;
									});
							}
							else
							{
								shot(dir, atk);
							}
						}
					}
				});
		}

		/// <summary>
		/// With random delay the result is StartDelay plus Random.Range(Delay, DelayRandomEnd),
		/// whatever the index. Otherwise shots are staggered: StartDelay 0.5 and Delay 0.1 put shot
		/// index 3 at 0.8 s.
		/// </summary>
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
	}
}
