/*
 * Counts finished result screens in the saved game data. Once the count reaches the interval set
 * on the serialized DataSystem, and the tutorial is not running, it resets the count to zero,
 * saves, and shows an interstitial ad one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ad;
using LansaNo.Core.UI;
using LansaNo.App;
using LansaNo.Utility;

namespace LansaNo.App.View
{
using UniRx;
using System;
using System.Linq;
using LansaNo.Core;
using LansaNo.App.Tutorial;

/**
 * 定期的に広告を表示するコンポーネント
 * */
public class AdInterstitialPresenter : MonoBehaviour 
{
	[SerializeField]
	DataSystem _DataSystem;

	void Start () 
	{
		// UI終了時に表示
		UIManager.Instance.StreamEvent
			.Where(x => x == UIEvent.Result)
			.Subscribe(_ => 
			{
				var saveManager = SaveManager.Instance;
				
				// The counter goes up on every result screen, even during the tutorial, so the
				// first result after the tutorial can trigger an ad at once.
				++saveManager.Game.Ad.InterstitialCount;

				if(!TutorialManager.IsTutorial && saveManager.Game.Ad.InterstitialCount >= _DataSystem.AdInterstitialInterval)
				{
					saveManager.Game.Ad.InterstitialCount = 0;
					saveManager.Save();

					// Invoke finds ShowAd by its name string, so renaming that method silently
					// stops the ad.
					Invoke( "ShowAd" , 1.0f );
				}
			});
	}

	public void ShowAd()
	{
		AdInterstitialIronSource.Show();
	}
}
}
