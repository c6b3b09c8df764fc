/*
 * A stream that fires once per shot, with Unit as a payload that carries no data.
 */
using System;
using UniRx;

namespace LansaNo.App.Action
{
	/// <summary>
	/// 射撃を通知する
	/// </summary>
	public interface IObservableShot
	{
		IObservable<Unit> OnShot();
	}
}
