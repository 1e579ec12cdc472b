// Stand-in for UNet's matchmaker (UnityEngine.Networking.Match): nothing else is on the network, so a
// match list is empty unless a test lists a match, and the client of a joined match never comes up; a
// created match is this host's own.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { }
}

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
		public NetworkID networkId { get; internal set; }
	}

	public class NetworkMatch : MonoBehaviour
	{
		static MatchInfoSnapshot listed;

		/// <summary>Test only: another device's match that ListMatches finds by its name from now on; a null name lists none again.</summary>
		public static void SetTestMatch(string name, int currentSize, int maxSize)
		{
			listed = name == null ? null : new MatchInfoSnapshot { name = name, currentSize = currentSize, maxSize = maxSize };
		}

		public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
			int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
		{
			List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();
			if (listed != null && listed.name.Contains(matchNameFilter))
				matches.Add(listed);
			Host.NextFrame(() => callback(true, "", matches));
			return null;
		}

		/// <summary>Joins a listed match: the answer is its info, for the client that never comes up here.</summary>
		public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
			int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
		{
			Host.NextFrame(() => callback(true, "", new MatchInfo()));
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
