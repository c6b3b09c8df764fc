/*
 * Counts down the seconds of play. Every status change sets whether counting runs, and Init also
 * resets the value to _Sec. Each frame during play subtracts frame time and publishes the new
 * value through a ReactiveProperty.
 */
using System;
using UnityEngine;

namespace LansaNo.App.View
{
using UniRx;
/// <summary>
/// プレイ中の残り秒数を通知するクラス (CountDown が表示、チュートリアルが監視).
/// </summary>
public class CountDownTimer : MonoBehaviour, IObservablePropFloat
{
	[SerializeField]
	private float _Sec = 10f;

	private ReactiveProperty<float> _Stream = new ReactiveProperty<float>();

	private bool _IsPlay;

	void Start()
	{
		GameController.Instance.StreamStatus
					.Subscribe(s =>
					{
						_IsPlay = s == GameStatus.Play;
						if (s == GameStatus.Init) { _Stream.Value = _Sec; }
					});
	}

	void Update()
	{
		// The value is not clamped, so it keeps going below zero until the status leaves Play.
		if (_IsPlay) { _Stream.Value -= Time.deltaTime; }
	}

	public IObservable<float> OnStreamPropFloat()
	{
		return _Stream;
	}
}
}
