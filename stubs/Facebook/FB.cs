// Stand-in for the Facebook SDK's FB: Facebook is not available here unless a test sets an identity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	/// <summary>
	/// Init succeeds, but nobody is logged in: a login ends with an error, the graph API errors and
	/// a share errors. FB.SetTestIdentity (a test's own call) makes them succeed with that identity.
	/// Every callback comes on a later frame, as the SDK's do.
	/// </summary>
	public static class FB
	{
		const string NotAvailable = "Facebook is not available.";

		static TestIdentity identity;

		class TestIdentity
		{
			public string token;
			public Dictionary<string, object> profile;
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// Test only: the next login succeeds with this token, the graph API answers "/me" with this
		/// profile (birthday as "MM/DD/YYYY") and a share succeeds. A null token puts it back to
		/// "not available" and logs out.
		/// </summary>
		public static void SetTestIdentity(string token, string name, string email, string gender, string birthday)
		{
			if (token == null)
			{
				identity = null;
				IsLoggedIn = false;
				AccessToken.CurrentAccessToken = null;
				return;
			}
			identity = new TestIdentity
			{
				token = token,
				profile = new Dictionary<string, object>
				{
					{ "name", name },
					{ "email", email },
					{ "gender", gender },
					{ "birthday", birthday }
				}
			};
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			Host.NextFrame(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Host.NextFrame(() =>
			{
				Result result;
				if (identity != null)
				{
					IsLoggedIn = true;
					AccessToken.CurrentAccessToken = new AccessToken(identity.token);
					result = new Result();
				}
				else
					result = new Result { Error = NotAvailable };
				if (callback != null)
					callback(result);
			});
		}

		/// <summary>The graph API: "/me" gives the test identity's profile once logged in; anything else errors.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Host.NextFrame(() =>
			{
				Result result;
				if (IsLoggedIn && identity != null && query != null && query.StartsWith("/me"))
					result = new Result { ResultDictionary = new Dictionary<string, object>(identity.profile) };
				else
					result = new Result { Error = IsLoggedIn ? "Unsupported graph query: " + query : NotAvailable };
				if (callback != null)
					callback(result);
			});
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Host.NextFrame(() =>
			{
				Result result = identity != null
					? new Result { PostId = "post_" + Guid.NewGuid().ToString("N") }
					: new Result { Error = NotAvailable };
				if (callback != null)
					callback(result);
			});
		}

		public static class Mobile
		{
			/// <summary>Nothing to refresh: there is no token unless a test logged in.</summary>
			public static void RefreshCurrentAccessToken()
			{
			}
		}
	}
}
