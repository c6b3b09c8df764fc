// Stand-in for the ironSource ads SDK (IronSource, IronSourceEvents, banner types, IronSourceJSON; native SDK not available here): logs and answers as a loaded ad would.
using System;
using UnityEngine;

public enum IronSourceBannerPosition { TOP, BOTTOM }

public enum IronSourceBannerSize { BANNER, RECTANGLE }

/// The rewarded placement handed to the rewarded event.
public class IronSourcePlacement { }

/// The SDK's callbacks, raised by IronSource.Agent as the ad network answers.
public static class IronSourceEvents
{
	public static event Action onInterstitialAdClosedEvent;
	/// Never raised: rewarded videos are always available here.
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent { add { } remove { } }
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

	internal static void InterstitialClosed() => onInterstitialAdClosedEvent?.Invoke();
	internal static void Rewarded() => onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
}

public class IronSource
{
	public static readonly IronSource Agent = new IronSource();
	bool _InterstitialReady;

	IronSource() { Host.Resetting += () => _InterstitialReady = false; }

	public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) => Debug.Log("[IronSource] banner " + size + " " + position + " loaded");
	public void displayBanner() => Debug.Log("[IronSource] displayBanner");
	public void hideBanner() => Debug.Log("[IronSource] hideBanner");

	public void loadInterstitial()
	{
		_InterstitialReady = true;
		Debug.Log("[IronSource] interstitial ready");
	}

	public bool isInterstitialReady() => _InterstitialReady;

	/// Shows the loaded interstitial: opened, then closed by the user.
	public void showInterstitial()
	{
		if (!_InterstitialReady)
			return;
		_InterstitialReady = false;
		Debug.Log("[IronSource] interstitial opened, closed");
		IronSourceEvents.InterstitialClosed();
	}

	public bool isRewardedVideoAvailable() => true;

	/// Shows a rewarded video watched to the end: opened, rewarded, closed.
	public void showRewardedVideo()
	{
		Debug.Log("[IronSource] rewarded video opened, rewarded, closed");
		IronSourceEvents.Rewarded();
	}
}

namespace IronSourceJSON
{
	/// The SDK's JSON helper namespace (imported by AdBase/AdBanner, nothing in it is called).
	public static class Json { }
}
