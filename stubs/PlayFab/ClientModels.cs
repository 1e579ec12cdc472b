// Stand-in for the PlayFab client SDK's models: the requests, results and records the game's calls use.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	/// <summary>What every result carries: the request it answers and the caller's customData.</summary>
	public class PlayFabResultCommon
	{
		public object Request;
		public object CustomData;
	}

	public enum UserDataPermission
	{
		Private,
		Public
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class UserAccountInfo
	{
		public string Username;
	}

	public class CatalogItem
	{
		public string ItemId;
		public string ItemClass;
		public string DisplayName;
		public string Description;
		/// <summary>Coin prices ("PC"); "RM" is the real-money price in cents.</summary>
		public Dictionary<string, uint> VirtualCurrencyPrices;
		/// <summary>Real-money prices in cents, by currency ("EUR", "RM").</summary>
		public Dictionary<string, uint> RealCurrencyPrices;
	}

	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
		public string ItemClass;
		public string DisplayName;
		public uint UnitPrice;
	}

	public class FriendInfo
	{
		public string FriendPlayFabId;
		public string Username;
	}

	public class SharedGroupDataRecord
	{
		public string Value;
	}

	public class StatisticValue
	{
		public string StatisticName;
		public int Value;
	}

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int StatValue;
		/// <summary>From 0, the first place.</summary>
		public int Position;
	}

	public class TitleNewsItem
	{
		public string Title;
		public string Body;
	}

	public class ItemPurchaseRequest
	{
		public string ItemId;
		public uint Quantity;
	}

	/// <summary>A way to pay an order; none can be reached from here.</summary>
	public class PaymentOption
	{
	}

	// Accounts and sign-in

	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginWithEmailAddressRequest
	{
		public string TitleId;
		public string Email;
		public string Password;
	}

	public class LoginWithPlayFabRequest
	{
		public string TitleId;
		public string Username;
		public string Password;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
	}

	/// <summary>
	/// Lacks the SessionTicket that PlayFab's LoginResult carries, along with other members such as
	/// LastLoginTime.
	/// </summary>
	public class LoginResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class RegisterPlayFabUserRequest
	{
		public string TitleId;
		public string Email;
		public string Username;
		public string Password;
		public bool? RequireBothUsernameAndEmail;
		public string DisplayName;
	}

	public class RegisterPlayFabUserResult : PlayFabResultCommon
	{
		public string PlayFabId;
	}

	public class AddUsernamePasswordRequest
	{
		public string Username;
		public string Email;
		public string Password;
	}

	public class AddUsernamePasswordResult : PlayFabResultCommon
	{
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
	}

	public class LinkFacebookAccountResult : PlayFabResultCommon
	{
	}

	public class SendAccountRecoveryEmailRequest
	{
		public string TitleId;
		public string Email;
	}

	public class SendAccountRecoveryEmailResult : PlayFabResultCommon
	{
	}

	// Player data

	public class UpdateUserDataRequest
	{
		/// <summary>A null value removes its key.</summary>
		public Dictionary<string, string> Data;
		/// <summary>Private when not set.</summary>
		public UserDataPermission? Permission;
	}

	public class UpdateUserDataResult : PlayFabResultCommon
	{
	}

	public class GetUserDataRequest
	{
		/// <summary>Null: every key.</summary>
		public List<string> Keys;
		/// <summary>Null: the logged-in player. Another player's data gives only its Public keys.</summary>
		public string PlayFabId;
	}

	public class GetUserDataResult : PlayFabResultCommon
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class GetUserCombinedInfoRequest
	{
		public bool GetAccountInfo;
		public bool GetInventory;
		public bool GetVirtualCurrency;
		public bool GetUserData;
		public List<string> UserDataKeys;
		/// <summary>This title keeps no read-only data: nothing comes of it.</summary>
		public bool GetReadOnlyData;
	}

	public class GetUserCombinedInfoResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public UserAccountInfo AccountInfo;
		public Dictionary<string, UserDataRecord> Data;
		public Dictionary<string, int> VirtualCurrency;
		public List<ItemInstance> Inventory;
	}

	// Statistics and leaderboards

	public class GetPlayerStatisticsRequest
	{
		/// <summary>Null: every statistic the player has.</summary>
		public List<string> StatisticNames;
	}

	public class GetPlayerStatisticsResult : PlayFabResultCommon
	{
		/// <summary>Only the statistics the player has a value for.</summary>
		public List<StatisticValue> Statistics;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult : PlayFabResultCommon
	{
	}

	/// <summary>
	/// Has no StartPosition here; PlayFab's GetLeaderboardRequest uses it to set the first position
	/// returned.
	/// </summary>
	public class GetLeaderboardRequest
	{
		public string StatisticName;
		/// <summary>1 to 100; 10 when not set.</summary>
		public int? MaxResultsCount;
	}

	public class GetLeaderboardResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class GetFriendLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
	}

	public class GetFriendLeaderboardAroundPlayerResult : PlayFabResultCommon
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	// Economy

	public class GetCatalogItemsRequest
	{
	}

	/// <summary>
	/// The request above is empty here; in PlayFab it takes a CatalogVersion, where null means the
	/// title's primary catalog.
	/// </summary>
	public class GetCatalogItemsResult : PlayFabResultCommon
	{
		public List<CatalogItem> Catalog;
	}

	public class GetUserInventoryRequest
	{
	}

	public class GetUserInventoryResult : PlayFabResultCommon
	{
		public List<ItemInstance> Inventory;
	}

	public class AddUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class SubtractUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon
	{
		public string PlayFabId;
		public int BalanceChange;
		public int Balance;
	}

	public class PurchaseItemRequest
	{
		public string ItemId;
		public string VirtualCurrency;
		public int Price;
	}

	public class PurchaseItemResult : PlayFabResultCommon
	{
		public List<ItemInstance> Items;
	}

	public class ConsumeItemRequest
	{
		public string ItemInstanceId;
		public int ConsumeCount;
	}

	public class ConsumeItemResult : PlayFabResultCommon
	{
	}

	public class RedeemCouponRequest
	{
		public string CouponCode;
	}

	public class RedeemCouponResult : PlayFabResultCommon
	{
		public List<ItemInstance> GrantedItems;
	}

	public class StartPurchaseRequest
	{
		public List<ItemPurchaseRequest> Items;
	}

	public class StartPurchaseResult : PlayFabResultCommon
	{
		public string OrderId;
		public Dictionary<string, int> VirtualCurrencyBalances;
		public List<PaymentOption> PaymentOptions;
	}

	public class PayForPurchaseRequest
	{
		public string OrderId;
		public string ProviderName;
		public string Currency;
	}

	public class PayForPurchaseResult : PlayFabResultCommon
	{
		public string OrderId;
	}

	public class ConfirmPurchaseRequest
	{
		public string OrderId;
	}

	public class ConfirmPurchaseResult : PlayFabResultCommon
	{
		public string OrderId;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
	{
	}

	public class ValidateIOSReceiptRequest
	{
		public string ReceiptData;
		public string CurrencyCode;
		public int PurchasePrice;
	}

	public class ValidateIOSReceiptResult : PlayFabResultCommon
	{
	}

	// Friends

	public class GetFriendsListRequest
	{
	}

	public class GetFriendsListResult : PlayFabResultCommon
	{
		public List<FriendInfo> Friends;
	}

	/// <summary>Exactly one of the three names the friend.</summary>
	public class AddFriendRequest
	{
		public string FriendPlayFabId;
		public string FriendUsername;
		public string FriendEmail;
	}

	public class AddFriendResult : PlayFabResultCommon
	{
		public bool Created;
	}

	public class RemoveFriendRequest
	{
		public string FriendPlayFabId;
	}

	public class RemoveFriendResult : PlayFabResultCommon
	{
	}

	// Shared groups

	public class CreateSharedGroupRequest
	{
		public string SharedGroupId;
	}

	public class CreateSharedGroupResult : PlayFabResultCommon
	{
	}

	public class GetSharedGroupDataRequest
	{
		public string SharedGroupId;
	}

	public class GetSharedGroupDataResult : PlayFabResultCommon
	{
		public Dictionary<string, SharedGroupDataRecord> Data;
	}

	public class UpdateSharedGroupDataRequest
	{
		public string SharedGroupId;
		public List<string> KeysToRemove;
	}

	public class UpdateSharedGroupDataResult : PlayFabResultCommon
	{
	}

	// Server-side functions

	public class ExecuteCloudScriptRequest
	{
		public string FunctionName;
		/// <summary>Any object; its members are the function's arguments, by name.</summary>
		public object FunctionParameter;
		public bool? GeneratePlayStreamEvent;
	}

	/// <summary>
	/// Empty here; PlayFab's result carries FunctionResult, Logs and Error, so nothing a server
	/// function returns can be read from this stub.
	/// </summary>
	public class ExecuteCloudScriptResult : PlayFabResultCommon
	{
	}

	// Title news

	public class GetTitleNewsRequest
	{
		/// <summary>10 when not set.</summary>
		public int? Count;
	}

	public class GetTitleNewsResult : PlayFabResultCommon
	{
		public List<TitleNewsItem> News;
	}

	// Push registration

	public class AndroidDevicePushNotificationRegistrationRequest
	{
		public string DeviceToken;
		public bool? SendPushNotificationConfirmation;
		public string ConfirmationMessage;
	}

	public class AndroidDevicePushNotificationRegistrationResult : PlayFabResultCommon
	{
	}

	public class RegisterForIOSPushNotificationRequest
	{
		public string DeviceToken;
		public bool? SendPushNotificationConfirmation;
		public string ConfirmationMessage;
	}

	public class RegisterForIOSPushNotificationResult : PlayFabResultCommon
	{
	}
}
