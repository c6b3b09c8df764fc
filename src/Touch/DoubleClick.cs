/*
 * Reports left-button double clicks through two Subjects, one for presses and one for releases,
 * each carrying the screen-space mouse position. Start builds two independent per-frame streams,
 * which are torn down with the game object.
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
	/// タッチ監視
	/// 仕様
	/// ・SpriteにAddComponentして使用
	/// ・このComponent一つで、クリック開始、クリック終了を管理
	/// </summary>
	public class DoubleClick : MonoBehaviour, IObservableDoubleClickDown, IObservableDoubleClickUp
	{
		/// <summary>
		/// Gap limit in seconds; a press fires only when its gap from the previous press is at most
		/// this and the gap before that exceeded it. Presses at 0, 1.0, 1.2 and 1.35 s give gaps
		/// 1.0, 0.2 and 0.15, so the 1.2 s press fires and the 1.35 s one does not.
		/// </summary>
		const float IntervalSec = 0.3f;
		//タッチ_開始
		private Subject<Vector3> _StreamDoubleClickDown = new Subject<Vector3>();
		//タッチ_終了
		private Subject<Vector3> _StreamDoubleClickUp = new Subject<Vector3>();


		//Start
		private void Start()
		{
			//マウスクリック開始
			gameObject.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
				.Where(list => list.Count > 0 && list[0] > IntervalSec)
				.Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Subscribe(_ =>
				{
					//ダブルクリック開始
					_StreamDoubleClickDown.OnNext(Input.mousePosition);
				})
				.AddTo(gameObject);
			//マウスクリック終了
			gameObject.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.TimeInterval()
				.Select(t => t.Interval.TotalSeconds)
				.Buffer(2, 1)
				.Where(list => list.Count > 0 && list[0] > IntervalSec)
				.Where(list => list.Count > 1 && list[1] <= IntervalSec)
				.Subscribe(_ =>
				{
					//ダブルクリック終了
					_StreamDoubleClickUp.OnNext(Input.mousePosition);
				})
				.AddTo(gameObject);
		}


		//ダブルクリック開始を通知
		public IObservable<Vector3> OnDoubleClickDown()
		{
			return _StreamDoubleClickDown;
		}
		//ダブルクリック終了を通知
		public IObservable<Vector3> OnDoubleClickUp()
		{
			return _StreamDoubleClickUp;
		}
	}

}
