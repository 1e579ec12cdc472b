// Stand-in for the PlayFab back end's client API: what each call does to the title's accounts, economy, friends, groups and news.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
	internal static class Title
	{
		const int DefaultLeaderboardSize = 10;
		const int DefaultNewsCount = 10;

		#region Accounts and sign-in

		internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest request)
		{
			TitleState state = Backend.State;
			Account account = state.Accounts.Find(a => a.CustomId == request.CustomId);
			bool created = false;
			if (account == null)
			{
				if (request.CreateAccount != true)
					throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
				account = NewAccount(state);
				account.CustomId = request.CustomId;
				created = true;
			}
			return LogIn(account, created);
		}

		internal static LoginResult LoginWithEmailAddress(LoginWithEmailAddressRequest request)
		{
			Account account = FindByEmail(request.Email);
			if (account == null)
				throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
			if (account.Password != request.Password)
				throw new TitleError(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
			return LogIn(account, false);
		}

		internal static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest request)
		{
			Account account = FindByUsername(request.Username);
			if (account == null)
				throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
			if (account.Password != request.Password)
				throw new TitleError(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
			return LogIn(account, false);
		}

		internal static LoginResult LoginWithFacebook(LoginWithFacebookRequest request)
		{
			TitleState state = Backend.State;
			Account account = state.Accounts.Find(a => a.FacebookToken == request.AccessToken);
			bool created = false;
			if (account == null)
			{
				if (request.CreateAccount != true)
					throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
				account = NewAccount(state);
				account.FacebookToken = request.AccessToken;
				created = true;
			}
			return LogIn(account, created);
		}

		internal static RegisterPlayFabUserResult RegisterPlayFabUser(RegisterPlayFabUserRequest request)
		{
			TitleState state = Backend.State;
			CheckAvailable(null, request.Username, request.Email);
			if (!string.IsNullOrEmpty(request.DisplayName) && state.Accounts.Exists(a => string.Equals(a.DisplayName, request.DisplayName, StringComparison.OrdinalIgnoreCase)))
				throw new TitleError(PlayFabErrorCode.NameNotAvailable, "Name not available");

			Account account = NewAccount(state);
			account.Username = request.Username;
			account.Email = string.IsNullOrEmpty(request.Email) ? null : request.Email;
			account.DisplayName = string.IsNullOrEmpty(request.DisplayName) ? null : request.DisplayName;
			account.Password = request.Password;
			LogIn(account, true);
			return new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId };
		}

		internal static AddUsernamePasswordResult AddUsernamePassword(AddUsernamePasswordRequest request)
		{
			Account account = Backend.Caller;
			if (account.Username != null)
				throw new TitleError(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a username and password.");
			CheckAvailable(account, request.Username, request.Email);
			account.Username = request.Username;
			account.Email = request.Email;
			account.Password = request.Password;
			Backend.Save();
			return new AddUsernamePasswordResult();
		}

		internal static LinkFacebookAccountResult LinkFacebookAccount(LinkFacebookAccountRequest request)
		{
			Account account = Backend.Caller;
			Account holder = Backend.State.Accounts.Find(a => a.FacebookToken == request.AccessToken);
			if (holder != null && holder != account)
				throw new TitleError(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another player.");
			if (account.FacebookToken != null && account.FacebookToken != request.AccessToken)
				throw new TitleError(PlayFabErrorCode.AccountAlreadyLinked, "This player is already linked to another Facebook account.");
			account.FacebookToken = request.AccessToken;
			Backend.Save();
			return new LinkFacebookAccountResult();
		}

		/// <summary>No mail leaves this machine: the call succeeds for an address of an account.</summary>
		internal static SendAccountRecoveryEmailResult SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request)
		{
			if (FindByEmail(request.Email) == null)
				throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
			return new SendAccountRecoveryEmailResult();
		}

		#endregion

		#region Player data

		internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest request)
		{
			Account account = Backend.Caller;
			UserDataPermission permission = request.Permission ?? UserDataPermission.Private;
			foreach (KeyValuePair<string, string> entry in request.Data)
			{
				if (entry.Value == null)
					account.Data.Remove(entry.Key);
				else
					account.Data[entry.Key] = new StoredRecord { Value = entry.Value, Permission = permission };
			}
			Backend.Save();
			return new UpdateUserDataResult();
		}

		internal static GetUserDataResult GetUserData(GetUserDataRequest request)
		{
			Account caller = Backend.Caller;
			Account owner = caller;
			if (!string.IsNullOrEmpty(request.PlayFabId) && request.PlayFabId != caller.PlayFabId)
			{
				owner = FindById(request.PlayFabId);
				if (owner == null)
					throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
			}
			return new GetUserDataResult { Data = ReadData(owner, request.Keys, owner == caller) };
		}

		internal static GetUserCombinedInfoResult GetUserCombinedInfo(GetUserCombinedInfoRequest request)
		{
			Account account = Backend.Caller;
			GetUserCombinedInfoResult result = new GetUserCombinedInfoResult { PlayFabId = account.PlayFabId };
			if (request.GetAccountInfo)
				result.AccountInfo = new UserAccountInfo { Username = account.Username };
			if (request.GetUserData)
				result.Data = ReadData(account, request.UserDataKeys, true);
			if (request.GetVirtualCurrency)
				result.VirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency);
			if (request.GetInventory)
				result.Inventory = account.Inventory.Select(Copy).ToList();
			return result;
		}

		#endregion

		#region Statistics and leaderboards

		internal static GetPlayerStatisticsResult GetPlayerStatistics(GetPlayerStatisticsRequest request)
		{
			Account account = Backend.Caller;
			IEnumerable<string> names = request.StatisticNames ?? account.Statistics.Keys.ToList();
			List<StatisticValue> statistics = new List<StatisticValue>();
			foreach (string name in names)
			{
				int value;
				if (account.Statistics.TryGetValue(name, out value))
					statistics.Add(new StatisticValue { StatisticName = name, Value = value });
			}
			return new GetPlayerStatisticsResult { Statistics = statistics };
		}

		internal static UpdatePlayerStatisticsResult UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request)
		{
			Account account = Backend.Caller;
			foreach (StatisticUpdate update in request.Statistics)
				account.Statistics[update.StatisticName] = update.Value;
			Backend.Save();
			return new UpdatePlayerStatisticsResult();
		}

		/// <summary>The players with a value for the statistic, highest first; equal values keep the order the accounts were made in.</summary>
		internal static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest request)
		{
			Backend.RequireLogin();
			int size = request.MaxResultsCount ?? DefaultLeaderboardSize;
			string name = request.StatisticName;
			List<Account> ranked = Backend.State.Accounts.Where(a => a.Statistics.ContainsKey(name)).OrderByDescending(a => a.Statistics[name]).Take(size).ToList();
			return new GetLeaderboardResult { Leaderboard = Entries(ranked, name, 0) };
		}

		/// <summary>The player (0 when it has no value) and its friends that have one, highest first, in a window of 10 around the player.</summary>
		internal static GetFriendLeaderboardAroundPlayerResult GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request)
		{
			Account account = Backend.Caller;
			string name = request.StatisticName;
			List<Account> players = new List<Account> { account };
			foreach (string friendId in account.Friends)
			{
				Account friend = FindById(friendId);
				if (friend != null && friend.Statistics.ContainsKey(name))
					players.Add(friend);
			}
			List<Account> ranked = players.OrderByDescending(a => StatisticOf(a, name)).ToList();
			int playerIndex = ranked.IndexOf(account);
			int start = Math.Max(0, Math.Min(playerIndex - DefaultLeaderboardSize / 2, ranked.Count - DefaultLeaderboardSize));
			List<Account> window = ranked.Skip(start).Take(DefaultLeaderboardSize).ToList();
			return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Entries(window, name, start) };
		}

		#endregion

		#region Economy

		internal static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest request)
		{
			Backend.RequireLogin();
			return new GetCatalogItemsResult { Catalog = TitleData.Get().Catalog.Select(item => item.ToCatalogItem()).ToList() };
		}

		internal static GetUserInventoryResult GetUserInventory(GetUserInventoryRequest request)
		{
			Account account = Backend.Caller;
			return new GetUserInventoryResult { Inventory = account.Inventory.Select(Copy).ToList() };
		}

		internal static ModifyUserVirtualCurrencyResult AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request)
		{
			Account account = Backend.Caller;
			return ChangeBalance(account, request.VirtualCurrency, request.Amount, 1);
		}

		/// <summary>A balance never goes below zero: InsufficientFunds.</summary>
		internal static ModifyUserVirtualCurrencyResult SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request)
		{
			Account account = Backend.Caller;
			return ChangeBalance(account, request.VirtualCurrency, request.Amount, -1);
		}

		/// <summary>With a virtual currency the item is sold for, at its catalog price.</summary>
		internal static PurchaseItemResult PurchaseItem(PurchaseItemRequest request)
		{
			Account account = Backend.Caller;
			TitleItem item = FindItem(request.ItemId);
			uint price;
			if (!item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out price))
				throw new TitleError(PlayFabErrorCode.WrongVirtualCurrency, "The item " + item.ItemId + " is not sold for " + request.VirtualCurrency + ".");
			if (request.Price != price)
				throw new TitleError(PlayFabErrorCode.WrongPrice, "The item " + item.ItemId + " costs " + price + " " + request.VirtualCurrency + ", not " + request.Price + ".");
			int balance = Balance(account, request.VirtualCurrency);
			if (balance < price)
				throw new TitleError(PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + balance + " " + request.VirtualCurrency + ".");
			account.VirtualCurrency[request.VirtualCurrency] = balance - (int)price;
			ItemInstance granted = Grant(account, item, price);
			Backend.Save();
			return new PurchaseItemResult { Items = new List<ItemInstance> { Copy(granted) } };
		}

		/// <summary>No store can be reached from here to check a receipt: only one the billing stand-in issued is valid.</summary>
		internal static ValidateGooglePlayPurchaseResult ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request)
		{
			Backend.RequireLogin();
			if (OnePF.OpenIAB.IsIssuedReceipt(request.ReceiptJson, request.Signature))
				return new ValidateGooglePlayPurchaseResult();
			throw new TitleError(PlayFabErrorCode.InvalidReceipt, "The receipt can't be validated: no store can be reached from here.");
		}

		/// <summary>For the calls that can't succeed here: real money, an iOS receipt, consuming or redeeming an item, a push registration (there is no push token).</summary>
		internal static TResult NotAvailable<TResult>(object request)
		{
			throw new TitleError(PlayFabErrorCode.ServiceUnavailable, "Not available here.");
		}

		#endregion

		#region Friends

		internal static GetFriendsListResult GetFriendsList(GetFriendsListRequest request)
		{
			Account account = Backend.Caller;
			List<FriendInfo> friends = new List<FriendInfo>();
			foreach (string friendId in account.Friends)
			{
				Account friend = FindById(friendId);
				if (friend != null)
					friends.Add(new FriendInfo { FriendPlayFabId = friend.PlayFabId, Username = friend.Username });
			}
			return new GetFriendsListResult { Friends = friends };
		}

		internal static AddFriendResult AddFriend(AddFriendRequest request)
		{
			Account account = Backend.Caller;
			int named = new[] { request.FriendPlayFabId, request.FriendUsername, request.FriendEmail }.Count(s => !string.IsNullOrEmpty(s));
			if (named != 1)
				throw TitleError.InvalidParams("FriendPlayFabId", "Exactly one of FriendPlayFabId, FriendUsername and FriendEmail is needed.");
			Account friend;
			if (!string.IsNullOrEmpty(request.FriendPlayFabId))
				friend = FindById(request.FriendPlayFabId);
			else if (!string.IsNullOrEmpty(request.FriendUsername))
				friend = FindByUsername(request.FriendUsername);
			else
				friend = FindByEmail(request.FriendEmail);
			if (friend == null)
				throw new TitleError(PlayFabErrorCode.AccountNotFound, "User not found");
			if (friend == account)
				throw TitleError.InvalidParams("FriendPlayFabId", "A player can't be its own friend.");
			if (account.Friends.Contains(friend.PlayFabId))
				throw new TitleError(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
			account.Friends.Add(friend.PlayFabId);
			Backend.Save();
			return new AddFriendResult { Created = true };
		}

		internal static RemoveFriendResult RemoveFriend(RemoveFriendRequest request)
		{
			Account account = Backend.Caller;
			if (!account.Friends.Remove(request.FriendPlayFabId))
				throw new TitleError(PlayFabErrorCode.NotInFriendsList, "That player is not in the friends list.");
			Backend.Save();
			return new RemoveFriendResult();
		}

		#endregion

		#region Shared groups

		internal static CreateSharedGroupResult CreateSharedGroup(CreateSharedGroupRequest request)
		{
			Backend.RequireLogin();
			TitleState state = Backend.State;
			if (state.SharedGroups.ContainsKey(request.SharedGroupId))
				throw new TitleError(PlayFabErrorCode.InvalidSharedGroupId, "A shared group with the id " + request.SharedGroupId + " already exists.");
			state.SharedGroups[request.SharedGroupId] = new Dictionary<string, string>();
			Backend.Save();
			return new CreateSharedGroupResult();
		}

		internal static GetSharedGroupDataResult GetSharedGroupData(GetSharedGroupDataRequest request)
		{
			Backend.RequireLogin();
			Dictionary<string, string> group = FindGroup(request.SharedGroupId);
			Dictionary<string, SharedGroupDataRecord> data = new Dictionary<string, SharedGroupDataRecord>();
			foreach (KeyValuePair<string, string> entry in group)
				data[entry.Key] = new SharedGroupDataRecord { Value = entry.Value };
			return new GetSharedGroupDataResult { Data = data };
		}

		internal static UpdateSharedGroupDataResult UpdateSharedGroupData(UpdateSharedGroupDataRequest request)
		{
			Backend.RequireLogin();
			Dictionary<string, string> group = FindGroup(request.SharedGroupId);
			foreach (string key in request.KeysToRemove)
				group.Remove(key);
			Backend.Save();
			return new UpdateSharedGroupDataResult();
		}

		/// <summary>Writes into a group, making it first if it is missing (the server side's right, not a client's).</summary>
		internal static void WriteToGroup(string sharedGroupId, string key, string value)
		{
			TitleState state = Backend.State;
			Dictionary<string, string> group;
			if (!state.SharedGroups.TryGetValue(sharedGroupId, out group))
			{
				group = new Dictionary<string, string>();
				state.SharedGroups[sharedGroupId] = group;
			}
			group[key] = value;
			Backend.Save();
		}

		#endregion

		#region Server-side functions, news

		internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest request)
		{
			Account account = Backend.Caller;
			CloudScript.Run(account, request.FunctionName, JObject.FromObject(request.FunctionParameter));
			return new ExecuteCloudScriptResult();
		}

		internal static GetTitleNewsResult GetTitleNews(GetTitleNewsRequest request)
		{
			Backend.RequireLogin();
			int count = request.Count ?? DefaultNewsCount;
			List<TitleNewsItem> news = TitleData.Get().News.Take(count).Select(n => new TitleNewsItem { Title = n.Title, Body = n.Body }).ToList();
			return new GetTitleNewsResult { News = news };
		}

		#endregion

		#region Helpers

		static LoginResult LogIn(Account account, bool created)
		{
			Backend.LogIn(account);
			Backend.Save();
			return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
		}

		/// <summary>A new account starts with each currency's initial balance.</summary>
		static Account NewAccount(TitleState state)
		{
			string id;
			do
			{
				id = Backend.NewId();
			}
			while (FindById(id) != null);
			Account account = new Account { PlayFabId = id };
			foreach (KeyValuePair<string, int> currency in TitleData.Get().VirtualCurrencies)
				account.VirtualCurrency[currency.Key] = currency.Value;
			state.Accounts.Add(account);
			return account;
		}

		static void CheckAvailable(Account self, string username, string email)
		{
			Account holder = string.IsNullOrEmpty(email) ? null : FindByEmail(email);
			if (holder != null && holder != self)
				throw new TitleError(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
			holder = FindByUsername(username);
			if (holder != null && holder != self)
				throw new TitleError(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
		}

		internal static Account FindById(string playFabId)
		{
			return Backend.State.Accounts.Find(a => a.PlayFabId == playFabId);
		}

		static Account FindByEmail(string email)
		{
			return Backend.State.Accounts.Find(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
		}

		static Account FindByUsername(string username)
		{
			return Backend.State.Accounts.Find(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
		}

		static Dictionary<string, UserDataRecord> ReadData(Account owner, List<string> keys, bool own)
		{
			Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
			foreach (KeyValuePair<string, StoredRecord> entry in owner.Data)
			{
				if ((own || entry.Value.Permission == UserDataPermission.Public) && (keys == null || keys.Contains(entry.Key)))
					data[entry.Key] = new UserDataRecord { Value = entry.Value.Value };
			}
			return data;
		}

		static int StatisticOf(Account account, string name)
		{
			int value;
			return account.Statistics.TryGetValue(name, out value) ? value : 0;
		}

		static List<PlayerLeaderboardEntry> Entries(List<Account> ranked, string name, int firstPosition)
		{
			List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>();
			for (int i = 0; i < ranked.Count; i++)
			{
				entries.Add(new PlayerLeaderboardEntry
				{
					PlayFabId = ranked[i].PlayFabId,
					DisplayName = ranked[i].DisplayName,
					StatValue = StatisticOf(ranked[i], name),
					Position = firstPosition + i
				});
			}
			return entries;
		}

		static int Balance(Account account, string currency)
		{
			int balance;
			return account.VirtualCurrency.TryGetValue(currency, out balance) ? balance : 0;
		}

		static ModifyUserVirtualCurrencyResult ChangeBalance(Account account, string currency, int amount, int sign)
		{
			int balance = Balance(account, currency);
			if (sign < 0 && balance < amount)
				throw new TitleError(PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + balance + " " + currency + ".");
			account.VirtualCurrency[currency] = balance + sign * amount;
			Backend.Save();
			return new ModifyUserVirtualCurrencyResult
			{
				PlayFabId = account.PlayFabId,
				BalanceChange = sign * amount,
				Balance = account.VirtualCurrency[currency]
			};
		}

		static TitleItem FindItem(string itemId)
		{
			TitleItem item = TitleData.Get().FindItem(itemId);
			if (item == null)
				throw new TitleError(PlayFabErrorCode.ItemNotFound, "The catalog has no item " + itemId + ".");
			return item;
		}

		static ItemInstance Grant(Account account, TitleItem item, uint unitPrice)
		{
			ItemInstance instance = new ItemInstance
			{
				ItemId = item.ItemId,
				ItemInstanceId = Backend.NewId(),
				ItemClass = item.ItemClass,
				DisplayName = item.DisplayName,
				UnitPrice = unitPrice
			};
			account.Inventory.Add(instance);
			return instance;
		}

		static ItemInstance Copy(ItemInstance instance)
		{
			return new ItemInstance
			{
				ItemId = instance.ItemId,
				ItemInstanceId = instance.ItemInstanceId,
				ItemClass = instance.ItemClass,
				DisplayName = instance.DisplayName,
				UnitPrice = instance.UnitPrice
			};
		}

		static Dictionary<string, string> FindGroup(string sharedGroupId)
		{
			Dictionary<string, string> group;
			if (!Backend.State.SharedGroups.TryGetValue(sharedGroupId, out group))
				throw new TitleError(PlayFabErrorCode.InvalidSharedGroupId, "There is no shared group " + sharedGroupId + ".");
			return group;
		}

		#endregion
	}
}
