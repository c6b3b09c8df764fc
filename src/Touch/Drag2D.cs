/*
 * Reports a mouse drag that starts on this object's 2D collider. dragStart and dragEnd are cold
 * streams whose side effects run only while the held-button stream subscribes to them through
 * SkipUntil and TakeUntil. Held frames are skipped until a press hits this object, then pass until
 * a release ends the drag, and Repeat then waits for the next press. The flag on keeps a release
 * without a start from sending an end.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
	/// <summary>
	/// ドラッグ検知
	/// 仕様
	/// ・Objectが2Dで、colliderがあるのが前提
	/// ・スプライトではない場合は、コンポーネント追加が必要
	/// </summary>
	public class Drag2D : MonoBehaviour, IObservableDragStart, IObservableDrag, IObservableDragEnd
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
				.Where(_ => Input.GetMouseButtonDown(0))
				.Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
				.Select(ray   => Physics2D.Raycast(ray.origin, ray.direction))
				.Where(hit   => hit.collider?.gameObject == gameObject)
				.Do(_ => on = true)
				.Do(hit => {
					//初回ドラッグ通知
					_StreamDragStart.OnNext(hit.point);
				})
			;

			//マウスクリック終了
			var dragEnd = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Where(_ => on)
				.Select(_ => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
				.Do(pos => {
					//ドラッグ終了通知
					_StreamDragEnd.OnNext(pos);
				})
				.Do(_ => on = false)
				.Select(_ => true)
			;
			//マウスクリック中
			this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButton(0))
				.SkipUntil(dragStart)
				.TakeUntil(dragEnd)
				.Repeat()
				.Select(d => (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition))
				.Subscribe(pos => {
					//ドラッグ中通知
					_StreamDrag.OnNext(pos);
				})
				.AddTo(gameObject);
		}


		//ドラッグ開始を通知
		public IObservable<Vector3> OnDragStart()
		{
			// The start event carries the raycast hit point on the collider.
			return _StreamDragStart;
		}
		//ドラッグ中を通知
		public IObservable<Vector3> OnDrag()
		{
			// Drag and end positions are the cursor in world space with z dropped, so they can
			// leave the collider.
			return _StreamDrag;
		}
		//ドラッグ終了を通知
		public IObservable<Vector3> OnDragEnd()
		{
			return _StreamDragEnd;
		}
	}

}
