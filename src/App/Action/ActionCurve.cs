/*
 * Moves the object along a bending path. The heading starts at Angle, relative to the object's
 * rotation. Each frame the heading is pushed, by Rate per second, toward a fixed perpendicular:
 * left, or right with IsReverse. Speed follows the shared deceleration rule.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action
{
	//===========================
	// ActionCurveData
	//===========================
	[System.Serializable]
	public class ActionCurveData : ActionDataBase
	{
		public float Rate = 1.0f;
		public float Angle = 0;
		public bool IsReverse = false;
		public ActionSpeedData Speed = new ActionSpeedData();

		//----------------------------
		public ActionCurveData Clone() { return (ActionCurveData)MemberwiseClone(); }
	}

	//===========================
	// ActionCurve
	//===========================
	public class ActionCurve : ActionBase
	{
		//----------------------------
		// override
		protected override void StartAction(ActionDataBase dataBase) { 
			var data = dataBase as ActionCurveData;

			// 回転させたい角度のベクトルを取得
			float angle = data.Angle * Mathf.Deg2Rad;
			var vec = new Vector2( Mathf.Cos(angle), Mathf.Sin(angle) );
			var dir = transform.rotation * (Vector3)vec;

			angle = (data.Angle + ( data.IsReverse ? -90.0f : 90.0f)) * Mathf.Deg2Rad;
			vec = new Vector2( Mathf.Cos(angle), Mathf.Sin(angle) );
			var addDir = transform.rotation * (Vector3)vec;
			

			// Deceleration lasts from UntilDecelerationSec up to this summed time.
			float secDeceleration = data.Speed.UntilDecelerationSec + data.Speed.DecelerationSpeedSec;
			float timer = 0f;
			float speed = data.Speed.Speed;
			
			_Update = () => 
			{ 
				// addDir never changes, so dir keeps turning toward it and the path straightens
				// out along addDir. With Angle 0 and Rate 1, dir is (1,1) after one second, a 45
				// degree heading.
				dir += addDir * data.Rate * Time.deltaTime;
				transform.position += dir.normalized * speed * Time.deltaTime;

				// 加速度
				timer += Time.deltaTime;
				if( data.Speed.IsDeceleration && timer >= data.Speed.UntilDecelerationSec && timer <= secDeceleration )
				{
					timer = Mathf.Min(timer, secDeceleration);
					speed = Mathf.Lerp( data.Speed.Speed, data.Speed.MinimumSpeed, Mathf.InverseLerp( data.Speed.UntilDecelerationSec, secDeceleration, timer ) );
				}
			};
		}
	}
}
