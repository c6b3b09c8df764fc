using UnityEngine;

namespace LansaNo.Ad
{
	/// <summary>
	/// IronSourceのやつ
	/// </summary>
	public class AdInterstitialIronSource : MonoBehaviour
	{
		/// <summary>
		/// シングルトン.
		/// </summary>
		private static AdInterstitialIronSource _Instance = null;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			if (_Instance == null)
			{
				_Instance = this;
				GameObject.DontDestroyOnLoad(gameObject);
			}
			else
			{
				GameObject.Destroy(this);
			}
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// Requests a new interstitial after every close so a later Show can find one ready.
			// Duplicates are destroyed in Awake, so their Start never runs and they add no
			// handler.
			IronSourceEvents.onInterstitialAdClosedEvent += () => Load();
			Load();
		}

		/// <summary>
		/// Load video.
		/// </summary>
		public static void Load()
		{
			IronSource.Agent.loadInterstitial();
		}

		/// <summary>
		/// Show video.
		/// </summary>
		public static void Show()
		{
			// Does nothing before an instance exists. When no ad is ready, it only requests a
			// load, so that call shows nothing.
			if (_Instance == null)
				return;
			if (IronSource.Agent.isInterstitialReady())
			{
				IronSource.Agent.showInterstitial();
			}
			else {
				Load();
			}
		}
	}
}
