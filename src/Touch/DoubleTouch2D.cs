/*
 * Reports double taps on this object's 2D collider; a mouse press or release counts only when a 2D
 * raycast from the main camera through the cursor hits this object. The press and release streams
 * each apply DoubleClick's gap test, then raycast again to get the world hit point, which they
 * emit with z 0. A shared isTouch flag is set by a double press and cleared by a double release,
 * so a double release fires only after a double press.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

namespace LansaNo.Touch
{
	/// <summary>
	/// タッチ監視_2D
	/// 仕様
	/// ・Objectが2Dで、colliderがあるのが前提
	/// ・スプライトではない場合は、コンポーネント追加が必要
	/// </summary>
	public class DoubleTouch2D : MonoBehaviour, IObservableDoubleTouchDown, IObservableDoubleTouchUp
	{
		/// <summary>
		/// Same rule as DoubleClick: a hit counts as double when its gap from the previous hit is
		/// at most this and the gap before it was longer. Gaps are measured only between hits on
		/// this object.
		/// </summary>
		const float IntervalSec = 0.3f;
		//タッチ_開始
		private Subject<Vector3> _StreamDoubleTouchDown = new Subject<Vector3>();
		//タッチ_終了
		private Subject<Vector3> _StreamDoubleTouchUp = new Subject<Vector3>();


		//Start
		private void Start()
		{
			//マウスクリック中かどうかのフラグ
			var isTouch = false;
			//マウスクリック開始
			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
				.Select(ray   => Physics2D.Raycast(ray.origin, ray.direction))
				.Where(hit   => hit.collider?.gameObject == gameObject)
				.TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
				.Where(list => list.Count > 0 && list[0] > IntervalSec)
				.Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
				.Select(ray   => Physics2D.Raycast(ray.origin, ray.direction))
				.Where(hit   => hit.collider?.gameObject == gameObject)
				.Do(_ =>
				{
					//マウスクリック中のフラグをONに
					isTouch = true;
				})
				.Subscribe(hit =>
				{
					//ヒット位置情報送信
					_StreamDoubleTouchDown.OnNext(hit.point);
				})
				.AddTo(gameObject)
			;

			//マウスクリック終了
			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
				.Select(ray   => Physics2D.Raycast(ray.origin, ray.direction))
				.Where(hit   => hit.collider?.gameObject == gameObject)
				.TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
				.Where(list => list.Count > 0 && list[0] > IntervalSec)
				.Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Where(_ => isTouch)
				.Do(_ =>
				{
					//マウスクリック中のフラグをOFFに
					isTouch = false;
				})
				.Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
				.Select(ray   => Physics2D.Raycast(ray.origin, ray.direction))
				.Where(hit   => hit.collider?.gameObject == gameObject)
				.Subscribe(hit =>
				{
					//ヒット位置情報送信
					_StreamDoubleTouchUp.OnNext(hit.point);
				})
				.AddTo(gameObject);
		}


		//ダブルタッチ開始を通知
		public IObservable<Vector3> OnDoubleTouchDown()
		{
			// A Subject keeps no history, so late subscribers miss earlier taps.
			return _StreamDoubleTouchDown;
		}
		//ダブルタッチ終了を通知
		public IObservable<Vector3> OnDoubleTouchUp()
		{
			return _StreamDoubleTouchUp;
		}
	}

}
