/*
 * Touch version of Drag2D without a collider test: the first touch's Began phase starts a drag
 * anywhere on screen, Moved frames report it, and Ended finishes it, using the same SkipUntil,
 * TakeUntil and Repeat cycle. Positions come from ScreenToWorldPoint with z 0, which is distance
 * from the camera, so they lie on the camera's plane rather than being flattened to z 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// ドラッグ検知_当たり判定不要
	/// 仕様
	/// ・当たり判定不要
	/// </summary>
	public class Drag2DNoCollider : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
	{
		//ドラッグ開始
		private Subject<Vector3> _StreamDragStart = new Subject<Vector3>();
		//ドラッグ中
		private Subject<Vector3> _StreamDrag = new Subject<Vector3>();
		//ドラッグ終了
		private Subject<Vector3> _StreamDragEnd = new Subject<Vector3>();


		//Start
		private void Start()
		{
			//このフラグでドラッグ開始判定を取る
			var on = false;

			//マウスクリック開始
			var dragStart = this.UpdateAsObservable()
				.Where(_ => IsTouchEvent(TouchPhase.Began))
				.Do(_ => on = true)
				.Do(hit => {
					//初回ドラッグ通知
					_StreamDragStart.OnNext(Camera.main.ScreenToWorldPoint(GetTouchPosition()));
				})
			;

			//マウスクリック終了
			var dragEnd = this.UpdateAsObservable()
				.Where(_ => IsTouchEvent(TouchPhase.Ended))
				.Where(_ => on)
				.Do(pos => {
					//ドラッグ終了通知
					_StreamDragEnd.OnNext(Camera.main.ScreenToWorldPoint(GetTouchPosition()));
				})
				.Do(_ => on = false)
				.Select(_ => true)
			;
			//マウスクリック中
			this.UpdateAsObservable()
				.Where(_ => IsTouchEvent(TouchPhase.Moved))
				.SkipUntil(dragStart)
				.TakeUntil(dragEnd)
				.Repeat()
				.Subscribe(pos => {
					//ドラッグ中通知
					_StreamDrag.OnNext(Camera.main.ScreenToWorldPoint(GetTouchPosition()));
				})
				.AddTo(gameObject);
		}


		//ドラッグ開始を通知
		public IObservable<Vector3> OnDragStart()
		{
			return _StreamDragStart;
		}
		//ドラッグ中を通知
		public IObservable<Vector3> OnDrag()
		{
			// Frames where the touch is Stationary send nothing, since only Moved passes.
			return _StreamDrag;
		}
		//ドラッグ終了を通知
		public IObservable<Vector3> OnDragEnd()
		{
			return _StreamDragEnd;
		}


		/// <summary>
		/// タッチイベント_フェイズ判別
		/// </summary>
		/// <param name="phase">TouchPhase</param>
		/// <returns>true:フェイズ中・false:フェイズではない</returns>
		private bool IsTouchEvent(TouchPhase phase)
		{
			// Only touches[0] is checked, so further fingers are ignored. With no touch, or a
			// requested phase outside these three cases, the result is false. A cancelled touch
			// does not count as Ended.
			var flg = false;

			switch (phase)
			{
				case TouchPhase.Began:
					//タッチ開始？
					flg = ((Input.touchCount > 0) && (Input.touches[0].phase == TouchPhase.Began));
					break;

				case TouchPhase.Moved:
					//ドラッグ中？
					flg = ((Input.touchCount > 0) && (Input.touches[0].phase == TouchPhase.Moved));
					break;

				case TouchPhase.Ended:
					//タッチ終了？
					flg = ((Input.touchCount > 0) && (Input.touches[0].phase == TouchPhase.Ended));
					break;
			}

			return flg;
		}

		/// <summary>
		/// タッチ中の座標を取得する
		/// </summary>
		/// <returns>タッチ座標</returns>
		private Vector3 GetTouchPosition()
		{
			// Callers read this only in frames where IsTouchEvent has already seen a touch, so
			// touches[0] exists.
			return Input.touches[0].position;
		}
	}

}
