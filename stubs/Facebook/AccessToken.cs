// Stand-in for the Facebook SDK's AccessToken: set only by a login that a test made succeed.
namespace Facebook.Unity
{
	public class AccessToken
	{
		internal AccessToken(string tokenString)
		{
			TokenString = tokenString;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
	}
}
