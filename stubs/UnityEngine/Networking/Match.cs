// Stand-in for UNet's matchmaker (UnityEngine.Networking.Match): nothing else is on the network, so a
// match list is always empty and a match can't be joined; a created match is this host's own.
using System.Collections.Generic;

namespace UnityEngine.Networking.Match
{
	public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

	public class MatchInfo
	{
		public string name { get; internal set; }
		public int matchSize { get; internal set; }
	}

	public class MatchInfoSnapshot
	{
		public string name { get; internal set; }
		public int currentSize { get; internal set; }
		public int maxSize { get; internal set; }
	}

	public class NetworkMatch : MonoBehaviour
	{
		public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
			int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
		{
			Host.NextFrame(() => callback(true, "", new List<MatchInfoSnapshot>()));
			return null;
		}

		public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
			string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			MatchInfo info = new MatchInfo { name = matchName, matchSize = (int)matchSize };
			Host.NextFrame(() => callback(true, "", info));
			return null;
		}
	}
}
