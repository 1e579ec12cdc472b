/*
 * Shows ads unless the logged user is ad-free: normal ads come from AdBuddiz by default or from
 * the Unity Ads "video" placement in unity mode. Rewarded ads use Unity Ads only, skip the ad-free
 * check and report their outcome through a callback.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class AdsManager :
	TFMonoBehaviourSingleton<AdsManager>
{
	public string NoAdsPurchaseId
	{
		get
		{
			return("no_ads");
		}
	}

	private void Start()
	{
		if (Debug.isDebugBuild)
		{
			AdBuddizBinding.SetTestModeActive();
		}

        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ANDROID_PUBLISHER_KEY");

		AdBuddizBinding.SetIOSPublisherKey("YOUR_IOS_PUBLISHER_KEY");

		AdBuddizBinding.CacheAds();
	}

	/// <summary>
	/// Returns true only when a Unity video was shown; the AdBuddiz path and the ad-free case both
	/// return false.
	/// </summary>
	public bool ShowNormalAd(bool unityMode = false)
	{
		if (
			!TFMonoBehaviourSingleton<GlobalState>.Instance.
				LoggedUser.AdFree
		)
		{
			if (unityMode)
			{
				if (
					this.AdvertisementIsAvailable() &&
					Advertisement.IsReady("video")
				)
				{
					Advertisement.Show("video");

					return(true);
				}
			}
			else
			{
				AdBuddizBinding.ShowAd();
			}
		}

		return(false);
	}

	public bool ShowRewardedAd(System.Action<ShowResult> HandleShowResult)
	{
		if (
			this.AdvertisementIsAvailable() &&
			Advertisement.IsReady("rewardedVideo")
		)
		{
			ShowOptions options = (new ShowOptions
			{
				resultCallback = HandleShowResult
			});

			Advertisement.Show("rewardedVideo", options);

			return (true);
		}

		return(false);
	}

	private bool AdvertisementIsAvailable()
	{
		return (
			Advertisement.isSupported &&
			Advertisement.isInitialized
		);
	}
}
