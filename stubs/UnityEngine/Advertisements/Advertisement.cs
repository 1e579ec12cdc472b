// Stand-in for Unity Ads (UnityEngine.Advertisements): the service is there, but no ad is ever ready.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	/// <summary>
	/// IsReady is false and Show reports Failed on a later frame, unless a test readied an ad with
	/// SetTestAdReady: then that placement is ready for one show, which reports the result given.
	/// </summary>
	public static class Advertisement
	{
		static readonly Dictionary<string, ShowResult> readyAds = new Dictionary<string, ShowResult>();

		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get { return true; } }

		/// <summary>Test only: one ad becomes ready for that placement; showing it reports that result.</summary>
		public static void SetTestAdReady(string placementId, ShowResult result)
		{
			readyAds[placementId] = result;
		}

		public static bool IsReady(string placementId)
		{
			return placementId != null && readyAds.ContainsKey(placementId);
		}

		public static void Show(string placementId)
		{
			Show(placementId, null);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result;
			if (placementId == null || !readyAds.TryGetValue(placementId, out result))
				result = ShowResult.Failed;
			else
				readyAds.Remove(placementId);
			Host.NextFrame(() =>
			{
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(result);
			});
		}
	}
}
