/*
 * Maps each error code to text for the player, looked up through the localization manager in the
 * current language. The enum's integer values index straight into the ErrorMessages array, so the
 * two must stay in the same order and have the same length. If the lookup yields null, the raw
 * array entry is returned instead.
 */
using SmartLocalization;

public static class PochaErrors
{
	/// <summary>
	/// Entries are matched to EErrorType by position. Index 0 (None) is empty. The last entry is
	/// plain English rather than a key, so it can only reach the player through the null fallback
	/// in GetErrorMessage.
	/// </summary>
	private static string[] ErrorMessages = new string[]
	{
		string.Empty,
		"ptg.PochaErrors.GenericError",
		"ptg.PochaErrors.NoInternetConnection",
		"ptg.PochaErrors.ServerClosedConnectionToClient",
		"ptg.PochaErrors.MatchmakingStall",
		"ptg.PochaErrors.LocalLobbyFull",
		"ptg.PochaErrors.GameVersionMismatch",
		"ptg.PochaErrors.NotEnoughCoins",
		"ptg.PochaErrors.HostClosedLobby",
		"ptg.PochaErrors.CurrentlyOffline",
		"ptg.PochaErrors.AddFriendAlreadyFriend",
		"ptg.PochaErrors.AddFriendDoesNotExist",
		"ptg.PochaErrors.AddFriendNoConnection",
		"ptg.PochaErrors.RemoveFriendNoConnection",
		"ptg.PochaErrors.InviteFriendNoConnection",
		"ptg.PochaErrors.FriendGameNotFound",
		"ptg.PochaErrors.FriendGameVersionMismatch",
		"ptg.PochaErrors.FriendGameFull",
		"ptg.PochaErrors.JoinSameGame",
		"ptg.PochaErrors.ChooseHost",
		"Bluetooth discoverability needs to be enabled in order to create a bluetooth game"
	};

	/// <summary>
	/// Switches the manager to GlobalState's current language before the lookup, so the text
	/// follows the latest setting. Example: NotEnoughCoins (7) reads ErrorMessages[7],
	/// "ptg.PochaErrors.NotEnoughCoins", and passes that key to GetTextValue.
	/// </summary>
	public static string GetErrorMessage(EErrorType errorType){
		string message = string.Empty;
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		thisLanguageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
		if(thisLanguageManager != null){
			// A value outside 0–20 throws IndexOutOfRangeException here.
			string key = ErrorMessages[(int)errorType];
			message = thisLanguageManager.GetTextValue(key);
		}
		if(message == null){
			message = ErrorMessages[(int)errorType];
		}
		return message;
	}

	/// <summary>
	/// Declared values run from 0 to 20, one per ErrorMessages entry. Adding a value without adding
	/// an array entry at the same index gives the wrong text or an out-of-range index.
	/// </summary>
	public enum EErrorType
	{
		None = 0,
		GenericError = 1,
		NoInternetConnection = 2,
		ServerClosedConnectionToClient = 3,
		MatchmakingStall = 4,
		LocalLobbyFull = 5,
		GameVersionMismatch = 6,
		NotEnoughCoins = 7,
		HostClosedLobby = 8,
		CurrentlyOffline = 9,
		AddFriendAlreadyFriend = 10,
		AddFriendDoesNotExist = 11,
		AddFriendNoConnection = 12,
		RemoveFriendNoConnection = 13,
		InviteFriendNoConnection = 14,
		FriendGameNotFound = 15,
		FriendGameVersionMismatch = 16,
		FriendGameFull = 17,
		FriendGameJoinedTwice = 18,
		NoBluetoothHostSelected = 19,
		NoBluetoothDiscoverabilityEnabled = 20,
	}
}
