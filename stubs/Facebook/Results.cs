// Stand-in for the Facebook SDK's result types (login, graph API, share).
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }

		IDictionary<string, object> ResultDictionary { get; }
	}

	/// <summary>
	/// Empty here; the Facebook SDK's ILoginResult also carries an AccessToken.
	/// </summary>
	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal class Result : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; set; }

		public bool Cancelled { get; set; }

		public IDictionary<string, object> ResultDictionary { get; set; }

		public string PostId { get; set; }
	}
}
