/*
 * Moves the object around an ellipse, one entry of ActionCircleData's list at a time. StartAction
 * picks the first entry and anchors the ellipse so its StartPos point sits on the object's current
 * position. It then installs an _Update that advances a lap timer, places the object on the
 * rotated ellipse, follows any parent's movement and slows down by the speed data. When a
 * non-generator lap ends, SetIndex selects the next entry and the ellipse is rebuilt from the
 * original start position; only then, or right after StartAction, does IsChangeAction report true.
 */
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action
{
	//===========================
	// ActionCircle
	//===========================
	public class ActionCircle : ActionBase, IAction
	{
		/// <summary>
		/// Position in CircleDataList of the entry being run; only SetIndex sets it.
		/// </summary>
		private int _Index = 0;
		/// <summary>
		/// Every update frame sets this false unless a lap just ended, so a change of action waits
		/// for a lap boundary.
		/// </summary>
		private bool _CanChangeAction = true;

		//----------------------------
		// override
		protected override void StartAction(ActionDataBase dataBase) { 
			var data = dataBase as ActionCircleData; 
			SetIndex( data, init: true );
			var circleData = data.CircleDataList[_Index];
			var startPos = transform.position;
			var basePos = GetBasePos(data, startPos);

			var quat = Quaternion.Euler(0, 0, circleData.Angle);

			// Range tilts the circle, since x is scaled by cos(Range): a Range of 60 gives 0.5, an
			// ellipse half as wide as it is tall.
			float rad = circleData.Range * Mathf.Deg2Rad;
			float secDeceleration = circleData.Speed.UntilDecelerationSec + circleData.Speed.DecelerationSpeedSec;
			float timer = 0f;
			float timerSpeed = 0;

			var speed = circleData.Speed.Speed;

			var parentPos = Vector3.zero;
			if( data.CircleDataList.Count > 0 && data.Parent )
			{
				parentPos = data.Parent.transform.position;	
			}
			
			_Update = () => 
			{ 
				_CanChangeAction = false;
				timer += speed * Time.deltaTime;
				// This is the fraction of the lap done, and a lap ends when timer reaches Size.
				// Size is floored at 0.01 to avoid dividing by zero.
				var btmTime = timer / Mathf.Max( circleData.Size, 0.01f );
				if( false == data.IsGeneratorCircle && btmTime >= 1 )
				{
					SetIndex( data, init: false );
					circleData = data.CircleDataList[_Index];
					basePos = GetBasePos(data, startPos);
					quat = Quaternion.Euler(0, 0, circleData.Angle);
					rad = circleData.Range * Mathf.Deg2Rad;
					secDeceleration = circleData.Speed.UntilDecelerationSec + circleData.Speed.DecelerationSpeedSec;
					speed = circleData.Speed.Speed;
					timer = 0;
					_CanChangeAction = true;
				}

				var t = !circleData.IsReverse ? btmTime : 1 - btmTime;
				t = Mathf.Repeat( t, 1 );
				t += circleData.StartPos;

				var angle = 360 * t * Mathf.Deg2Rad;
				var dir = new Vector3
				(
					circleData.Size * Mathf.Cos( angle ) * Mathf.Cos( rad ),
					circleData.Size * Mathf.Sin( angle ),
					0
				);
				
				transform.position = basePos + ( quat * dir );
				if( data.CircleDataList.Count > 0 && data.Parent )
				{
					// Adds how far the parent has moved since StartAction, so the orbit travels
					// with it.
					transform.position += data.Parent.transform.position - parentPos;	
				}

				// timerSpeed counts from StartAction and is not reset on a lap switch, so the
				// deceleration window is measured from the start of the action.
				timerSpeed += Time.deltaTime;
				if( circleData.Speed.IsDeceleration && timerSpeed >= circleData.Speed.UntilDecelerationSec && timerSpeed <= secDeceleration )
				{
					timerSpeed = Mathf.Min( timerSpeed, secDeceleration );
					speed = Mathf.Lerp( circleData.Speed.Speed, circleData.Speed.MinimumSpeed, Mathf.InverseLerp( circleData.Speed.UntilDecelerationSec, secDeceleration, timerSpeed ) );
				}

				// 向きを変える
				if( GetComponent<ActionAdjustDir>() )
				{
					transform.eulerAngles = new Vector3(0, 0, t * 360 + (circleData.IsReverse ? 180 : 0) + circleData.Angle );
				}
			};
			// Runs one frame now so the object is on the ellipse before the first Update, then
			// allows a change again.
			_Update();
			_CanChangeAction = true;
		}

		/// <summary>
		/// Take StartPos 0.25, Size 2, Range 0 and Angle 0: theta is 90 degrees and dir is (0,2,0).
		/// The centre is then start minus (0,2,0), so the t=0.25 point lands on start. Generator
		/// circles keep the given position as the centre.
		/// </summary>
		Vector3 GetBasePos( ActionCircleData data, Vector3 basePos )
		{
			var ret = basePos;
			if( false == data.IsGeneratorCircle )
			{
				var circleData = data.CircleDataList[_Index];
				var quat = Quaternion.Euler(0, 0, circleData.Angle);
				float theta = Mathf.Lerp( 0, 360, circleData.StartPos ) * Mathf.Deg2Rad;
				float rad = circleData.Range * Mathf.Deg2Rad;
				var dir = new Vector3
				(
					circleData.Size * Mathf.Cos( theta ) * Mathf.Cos( rad ),
					circleData.Size * Mathf.Sin( theta ),
					0
				);
				ret = ret - (quat * dir );
			}

			return ret;
		}

		/// <summary>
		/// Normal steps forward and Reverse steps backward, both wrapping with Mathf.Repeat: with 3
		/// entries, Reverse from 0 gives 2. Generator circles always use entry 0. CircleDataList
		/// must not be empty, because the caller indexes it at once.
		/// </summary>
		void SetIndex( ActionCircleData data, bool init = false ) {
			if( data.IsGeneratorCircle )
			{
				_Index = 0;
			}
			else
			{
				switch( data.Order )
				{
					case ActionCircleData.OrderType.Normal: _Index = init ? 0 : (int)Mathf.Repeat( _Index + 1, data.CircleDataList.Count ); break;
					case ActionCircleData.OrderType.Reverse: _Index = init ? data.CircleDataList.Count - 1 : (int)Mathf.Repeat( _Index - 1, data.CircleDataList.Count ); break;
					case ActionCircleData.OrderType.Random: _Index = Utility.Utility.GetRandom( data.CircleDataList.Count ); break;
				}
			}
		}

		protected override bool IsChangeAction() { return _CanChangeAction; }
	}
}
