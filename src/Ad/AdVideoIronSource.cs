/*
 * Rewarded video ad. The first instance to wake is kept across scene loads. Start mirrors
 * ironSource's video availability into StreamLoad. When a reward event arrives, it runs and clears
 * the callback that Show stored.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;

namespace LansaNo.Ad
{
	/// <summary>
	/// ironSourceのリワード動画.
	/// </summary>
	public class AdVideoIronSource : MonoBehaviour
	{
		/// <summary>
		/// シングルトン.
		/// </summary>
		private static AdVideoIronSource _Instance = null;

		/// <summary>
		/// 動画が読み込まれているか.
		/// </summary>
		private static readonly ReactiveProperty<bool> _StreamLoad = new ReactiveProperty<bool>();
		public static System.IObservable<bool> StreamLoad { get { return _StreamLoad; } }

		/// <summary>
		/// 見終わった時の報酬.
		/// </summary>
		private UnityAction _OnRewarded;

		private void Awake()
		{
			if (_Instance == null)
			{
				_Instance = this;
				GameObject.DontDestroyOnLoad(gameObject);
			}
			else
			{
				// Only this component is destroyed; its GameObject stays.
				GameObject.Destroy(this);
			}
		}

		private void Start()
		{
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += b => _StreamLoad.Value = b;
			// The callback is cleared before it runs, so it runs once and a second reward event
			// finds nothing.
			IronSourceEvents.onRewardedVideoAdRewardedEvent += _ =>
			{
				var act = _OnRewarded;
				_OnRewarded = null;
				act?.Invoke();
			};
			// Seeds the current availability so StreamLoad has a value before any change event
			// arrives.
			_StreamLoad.Value = IronSource.Agent.isRewardedVideoAvailable();
		}

		/// <summary>
		/// 動画を見せて、見終わったら onRewarded を呼ぶ.
		/// </summary>
		public static void Show(UnityAction onRewarded)
		{
			// With no instance or no video ready, the callback is dropped and never runs.
			if (_Instance == null || !IronSource.Agent.isRewardedVideoAvailable())
				return;
			// A later Show replaces a callback that has not yet been rewarded.
			_Instance._OnRewarded = onRewarded;
			IronSource.Agent.showRewardedVideo();
		}
	}
}
