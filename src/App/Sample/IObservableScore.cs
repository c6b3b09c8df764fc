/*
 * Sample interface that exposes a stream of integer score values.
 */
using System;

namespace LansaNo.App.Sample
{
	/// <summary>
	/// スコアを通知する(サンプル)
	/// </summary>
	public interface IObservableScore
	{
		IObservable<int> GetSubject();
	}
}
