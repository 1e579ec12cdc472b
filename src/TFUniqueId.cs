/*
 * Builds an ID string on first request and caches it for the rest of the run. The ID joins system
 * language, platform, seconds since a fixed UTC time, Unity time in microseconds and a random
 * number.
 */
using System;

public class TFUniqueId
{
	private static string uniqueID = string.Empty;

	public static string GetUniqueID()
	{
		if (uniqueID == string.Empty) {
			uniqueID = GenerateUniqueID ();
		} 

		return uniqueID;
	}

	/// <summary>
	/// Always builds a fresh ID and does not update the cache.
	/// </summary>
	public static string GenerateUniqueID ()
	{
		Random random = new Random();

		DateTime epoc = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
		double tick = (DateTime.UtcNow - epoc).TotalSeconds;
		string uniqueId = UnityEngine.Application.systemLanguage + "-" + UnityEngine.Application.platform + "-" + tick + "-" + UnityEngine.Time.time * 1000000 + "-" + random.Next(int.MaxValue);

		TFUtils.TFLog ("Generated Unique ID: " + uniqueId);
		return uniqueId;
	}
}
