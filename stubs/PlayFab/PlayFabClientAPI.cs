// Stand-in for the PlayFab client SDK's API: each call is served by this process's title and answered a frame later.
using System;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	/// <summary>
	/// Every call queues its request; on the next frame the title serves it and the result or the
	/// error goes to its callback, with the request and customData on the result. Only the logins,
	/// the registration and the recovery email work without a logged-in player (else NotAuthenticated).
	/// SetTestServiceUnavailable (a test's own call) makes every call fail as out of reach.
	/// </summary>
	public static class PlayFabClientAPI
	{
		public delegate void ProcessApiCallback<TResult>(TResult result) where TResult : PlayFabResultCommon;

		static bool unavailable;

		/// <summary>Test only: while set, every call is answered ServiceUnavailable, as when the device can't reach the back end.</summary>
		public static void SetTestServiceUnavailable(bool value)
		{
			unavailable = value;
		}

		// Sign-in: no session needed

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, ProcessApiCallback<LoginResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.LoginWithCustomID);
		}

		public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, ProcessApiCallback<LoginResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.LoginWithEmailAddress);
		}

		public static void LoginWithPlayFab(LoginWithPlayFabRequest request, ProcessApiCallback<LoginResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.LoginWithPlayFab);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, ProcessApiCallback<LoginResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.LoginWithFacebook);
		}

		public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, ProcessApiCallback<RegisterPlayFabUserResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.RegisterPlayFabUser);
		}

		public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, ProcessApiCallback<SendAccountRecoveryEmailResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.SendAccountRecoveryEmail);
		}

		// The logged-in player's calls

		public static void AddUsernamePassword(AddUsernamePasswordRequest request, ProcessApiCallback<AddUsernamePasswordResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.AddUsernamePassword);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, ProcessApiCallback<LinkFacebookAccountResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.LinkFacebookAccount);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, ProcessApiCallback<UpdateUserDataResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.UpdateUserData);
		}

		public static void GetUserData(GetUserDataRequest request, ProcessApiCallback<GetUserDataResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetUserData);
		}

		public static void GetUserCombinedInfo(GetUserCombinedInfoRequest request, ProcessApiCallback<GetUserCombinedInfoResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetUserCombinedInfo);
		}

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, ProcessApiCallback<GetPlayerStatisticsResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetPlayerStatistics);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, ProcessApiCallback<UpdatePlayerStatisticsResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.UpdatePlayerStatistics);
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, ProcessApiCallback<GetLeaderboardResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetLeaderboard);
		}

		public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, ProcessApiCallback<GetFriendLeaderboardAroundPlayerResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetFriendLeaderboardAroundPlayer);
		}

		public static void GetCatalogItems(GetCatalogItemsRequest request, ProcessApiCallback<GetCatalogItemsResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetCatalogItems);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, ProcessApiCallback<GetUserInventoryResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetUserInventory);
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, ProcessApiCallback<ModifyUserVirtualCurrencyResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.AddUserVirtualCurrency);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, ProcessApiCallback<ModifyUserVirtualCurrencyResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.SubtractUserVirtualCurrency);
		}

		public static void PurchaseItem(PurchaseItemRequest request, ProcessApiCallback<PurchaseItemResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.PurchaseItem);
		}

		public static void ConsumeItem(ConsumeItemRequest request, ProcessApiCallback<ConsumeItemResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<ConsumeItemResult>);
		}

		public static void RedeemCoupon(RedeemCouponRequest request, ProcessApiCallback<RedeemCouponResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<RedeemCouponResult>);
		}

		public static void StartPurchase(StartPurchaseRequest request, ProcessApiCallback<StartPurchaseResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<StartPurchaseResult>);
		}

		public static void PayForPurchase(PayForPurchaseRequest request, ProcessApiCallback<PayForPurchaseResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<PayForPurchaseResult>);
		}

		public static void ConfirmPurchase(ConfirmPurchaseRequest request, ProcessApiCallback<ConfirmPurchaseResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<ConfirmPurchaseResult>);
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, ProcessApiCallback<ValidateGooglePlayPurchaseResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.ValidateGooglePlayPurchase);
		}

		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, ProcessApiCallback<ValidateIOSReceiptResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<ValidateIOSReceiptResult>);
		}

		public static void GetFriendsList(GetFriendsListRequest request, ProcessApiCallback<GetFriendsListResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetFriendsList);
		}

		public static void AddFriend(AddFriendRequest request, ProcessApiCallback<AddFriendResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.AddFriend);
		}

		public static void RemoveFriend(RemoveFriendRequest request, ProcessApiCallback<RemoveFriendResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.RemoveFriend);
		}

		public static void CreateSharedGroup(CreateSharedGroupRequest request, ProcessApiCallback<CreateSharedGroupResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.CreateSharedGroup);
		}

		public static void GetSharedGroupData(GetSharedGroupDataRequest request, ProcessApiCallback<GetSharedGroupDataResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetSharedGroupData);
		}

		public static void UpdateSharedGroupData(UpdateSharedGroupDataRequest request, ProcessApiCallback<UpdateSharedGroupDataResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.UpdateSharedGroupData);
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, ProcessApiCallback<ExecuteCloudScriptResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.ExecuteCloudScript);
		}

		public static void GetTitleNews(GetTitleNewsRequest request, ProcessApiCallback<GetTitleNewsResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.GetTitleNews);
		}

		public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, ProcessApiCallback<AndroidDevicePushNotificationRegistrationResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<AndroidDevicePushNotificationRegistrationResult>);
		}

		public static void RegisterForIOSPushNotification(RegisterForIOSPushNotificationRequest request, ProcessApiCallback<RegisterForIOSPushNotificationResult> resultCallback, ErrorCallback errorCallback, object customData = null)
		{
			Call(request, resultCallback, errorCallback, customData, Title.NotAvailable<RegisterForIOSPushNotificationResult>);
		}

		static void Call<TRequest, TResult>(TRequest request, ProcessApiCallback<TResult> resultCallback, ErrorCallback errorCallback, object customData, Func<TRequest, TResult> serve)
			where TRequest : class
			where TResult : PlayFabResultCommon
		{
			Host.NextFrame(() =>
			{
				TResult result = null;
				PlayFabError error = null;
				try
				{
					if (unavailable)
						throw new TitleError(PlayFabErrorCode.ServiceUnavailable, "The service is unavailable.");
					result = serve(request);
					result.Request = request;
					result.CustomData = customData;
				}
				catch (TitleError refusal)
				{
					error = refusal.ToError();
				}
				if (error != null)
				{
					if (errorCallback != null)
						Backend.Deliver(() => errorCallback(error));
				}
				else if (resultCallback != null)
				{
					Backend.Deliver(() => resultCallback(result));
				}
			});
		}
	}
}
