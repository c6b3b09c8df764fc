/*
 * Float change stream; CountDownTimer implements it to publish the remaining seconds.
 */
using System;

namespace LansaNo.App
{
	/// <summary>
	/// float値の変化を通知する
	/// </summary>
	public interface IObservablePropFloat
	{
		IObservable<float> OnStreamPropFloat();
	}
}
