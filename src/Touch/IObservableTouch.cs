using System;
using UnityEngine;
using UniRx;

namespace LansaNo.Touch
{
	/// <summary>ドラッグ開始</summary>
	public interface IObservableDragStart { IObservable<Vector3> OnDragStart(); }
	/// <summary>ドラッグ中</summary>
	public interface IObservableDrag { IObservable<Vector3> OnDrag(); }
	/// <summary>ドラッグ終了</summary>
	public interface IObservableDragEnd { IObservable<Vector3> OnDragEnd(); }

	/// <summary>タッチした瞬間</summary>
	public interface IObservableTouchDown { IObservable<Vector3> OnTouchDown(); }
	/// <summary>タッチを離した瞬間</summary>
	public interface IObservableTouchUp { IObservable<Vector3> OnTouchUp(); }

	/// <summary>ダブルクリック開始</summary>
	public interface IObservableDoubleClickDown { IObservable<Vector3> OnDoubleClickDown(); }
	/// <summary>ダブルクリック終了</summary>
	public interface IObservableDoubleClickUp { IObservable<Vector3> OnDoubleClickUp(); }

	/// <summary>ダブルタッチ開始</summary>
	public interface IObservableDoubleTouchDown { IObservable<Vector3> OnDoubleTouchDown(); }
	/// <summary>ダブルタッチ終了</summary>
	public interface IObservableDoubleTouchUp { IObservable<Vector3> OnDoubleTouchUp(); }

	/// <summary>上フリック</summary>
	public interface IObservableSwipeUp { IObservable<Unit> OnSwipeUp(); }
	/// <summary>下フリック</summary>
	public interface IObservableSwipeDown { IObservable<Unit> OnSwipeDown(); }
	/// <summary>右フリック</summary>
	public interface IObservableSwipeRight { IObservable<Unit> OnSwipeRight(); }
	/// <summary>左フリック</summary>
	public interface IObservableSwipeLeft { IObservable<Unit> OnSwipeLeft(); }
}
