// Stand-in for the PlayFab client SDK: the error, its codes, the error callback and the title settings.
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
	/// <summary>The codes the game's code handles, and the ones this title answers with.</summary>
	public enum PlayFabErrorCode
	{
		Unknown,
		ServiceUnavailable,
		NotAuthenticated,
		InvalidParams,
		AccountNotFound,
		AccountBanned,
		InvalidUsernameOrPassword,
		InvalidEmailOrPassword,
		EmailAddressNotAvailable,
		UsernameNotAvailable,
		NameNotAvailable,
		InvalidEmailAddress,
		InvalidPassword,
		FacebookAPIError,
		AccessTokenDeleted,
		AccountAlreadyLinked,
		LinkedAccountAlreadyClaimed,
		UsersAlreadyFriends,
		NotInFriendsList,
		InvalidSharedGroupId,
		ItemNotFound,
		WrongVirtualCurrency,
		WrongPrice,
		InsufficientFunds,
		InvalidReceipt,
		CloudScriptNotFound
	}

	public delegate void ErrorCallback(PlayFabError error);

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		/// <summary>For InvalidParams: the request field and what is wrong with it.</summary>
		public Dictionary<string, List<string>> ErrorDetails;

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			text.Append(Error).Append(": ").Append(ErrorMessage);
			if (ErrorDetails != null)
			{
				foreach (KeyValuePair<string, List<string>> detail in ErrorDetails)
					text.Append(" (").Append(detail.Key).Append(": ").Append(string.Join(", ", detail.Value)).Append(")");
			}
			return text.ToString();
		}
	}

	public static class PlayFabSettings
	{
		public static string TitleId;
	}
}
