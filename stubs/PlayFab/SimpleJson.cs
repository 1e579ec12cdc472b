// Stand-in for the JSON helper bundled with the PlayFab SDK: it hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PlayFab
{
	public static class SimpleJson
	{
		public static T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
