// Stand-in for the AdBuddiz ads plug-in: it takes the settings and never has an ad to show.
public static class AdBuddizBinding
{
	public static void SetTestModeActive()
	{
	}

	public static void SetAndroidPublisherKey(string publisherKey)
	{
	}

	public static void SetIOSPublisherKey(string publisherKey)
	{
	}

	public static void CacheAds()
	{
	}

	public static void ShowAd()
	{
	}
}
