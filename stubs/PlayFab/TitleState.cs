// Stand-in for the PlayFab title's storage: the accounts and shared groups, kept in a JSON file under the persistent data path, and this process's session.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	/// <summary>Everything the title keeps between starts.</summary>
	internal class TitleState
	{
		public List<Account> Accounts = new List<Account>();
		/// <summary>Group id to its key/value data.</summary>
		public Dictionary<string, Dictionary<string, string>> SharedGroups = new Dictionary<string, Dictionary<string, string>>();
	}

	internal class Account
	{
		public string PlayFabId;
		public string CustomId;
		public string Email;
		public string Username;
		public string Password;
		/// <summary>The Facebook access token stands for the Facebook user.</summary>
		public string FacebookToken;
		/// <summary>The title display name the leaderboards show.</summary>
		public string DisplayName;
		public Dictionary<string, StoredRecord> Data = new Dictionary<string, StoredRecord>();
		public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
		public List<ItemInstance> Inventory = new List<ItemInstance>();
		/// <summary>One-way, as the back end's friends are: the PlayFabIds this player added.</summary>
		public List<string> Friends = new List<string>();
		/// <summary>The pushes sent to this player.</summary>
		public List<PushRecord> Pushes = new List<PushRecord>();
	}

	internal class StoredRecord
	{
		public string Value;
		public UserDataPermission Permission;
	}

	internal class PushRecord
	{
		public string From;
		public string Subject;
		public string Message;
		public DateTime Sent;
	}

	/// <summary>A refusal the caller gets as a PlayFabError.</summary>
	internal class TitleError : Exception
	{
		internal readonly PlayFabErrorCode Code;
		Dictionary<string, List<string>> details;

		internal TitleError(PlayFabErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		internal static TitleError InvalidParams(string field, string problem)
		{
			TitleError error = new TitleError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
			error.details = new Dictionary<string, List<string>> { { field, new List<string> { problem } } };
			return error;
		}

		internal PlayFabError ToError()
		{
			return new PlayFabError { Error = Code, ErrorMessage = Message, ErrorDetails = details };
		}
	}

	/// <summary>The stored state, loaded again when the data path changes, and the logged-in player.</summary>
	internal static class Backend
	{
		const string FileName = "playfab_title_state.json";

		static readonly System.Random random = new System.Random();

		static string loadedFile;
		static TitleState state;
		static string sessionPlayFabId;

		internal static TitleState State
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, FileName);
				if (file != loadedFile)
				{
					Load(file);
					sessionPlayFabId = null;
				}
				return state;
			}
		}

		/// <summary>The logged-in player; NotAuthenticated when there is none.</summary>
		internal static Account Caller
		{
			get
			{
				TitleState current = State;
				Account account = sessionPlayFabId == null ? null : current.Accounts.Find(a => a.PlayFabId == sessionPlayFabId);
				if (account == null)
				{
					sessionPlayFabId = null;
					throw new TitleError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
				}
				return account;
			}
		}

		/// <summary>For the calls that only need a logged-in caller.</summary>
		internal static void RequireLogin()
		{
			Account caller = Caller;
		}

		internal static string SessionPlayFabId
		{
			get { return sessionPlayFabId; }
		}

		internal static void LogIn(Account account)
		{
			sessionPlayFabId = account.PlayFabId;
		}

		internal static void Save()
		{
			try
			{
				File.WriteAllText(loadedFile, JsonConvert.SerializeObject(state, Formatting.Indented));
			}
			catch (IOException e)
			{
				throw new TitleError(PlayFabErrorCode.ServiceUnavailable, "The title's data could not be written: " + e.Message);
			}
		}

		/// <summary>Calls the game's callback; an exception in it is logged and the frame goes on, as on the device.</summary>
		internal static void Deliver(Action callback)
		{
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Errors.Add(e);
			}
		}

		/// <summary>A new id of 16 hex digits, as the back end's ids look.</summary>
		internal static string NewId()
		{
			byte[] bytes = new byte[8];
			random.NextBytes(bytes);
			return Convert.ToHexString(bytes);
		}

		static void Load(string file)
		{
			loadedFile = file;
			state = null;
			if (File.Exists(file))
			{
				try
				{
					state = JsonConvert.DeserializeObject<TitleState>(File.ReadAllText(file));
				}
				catch (Exception e) when (e is IOException || e is JsonException)
				{
					loadedFile = null;
					throw new TitleError(PlayFabErrorCode.ServiceUnavailable, "The title's data could not be read: " + e.Message);
				}
			}
			if (state == null)
				state = new TitleState();
		}
	}
}
