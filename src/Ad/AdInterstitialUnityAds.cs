using UnityEngine;

namespace LansaNo.Ad
{
	public class AdInterstitialUnityAds : MonoBehaviour
	{
		/// <summary>
		/// シングルトン.
		/// </summary>
		private static AdInterstitialUnityAds _Instance = null;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// Keeps the first instance across scenes. Later copies remove only this component.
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
		}

		public static void Show()
		{
			if (_Instance == null)
				return;
		}
	}
}
