// Stand-in for the PlayFab title's server script: the two functions the game calls, "messageToPlayer" and "SendPushNote".
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab
{
	internal static class CloudScript
	{
		/// <summary>Runs the function for the caller; its arguments are the members of the request's FunctionParameter, by name.</summary>
		internal static void Run(Account caller, string functionName, JObject arguments)
		{
			switch (functionName)
			{
				case "messageToPlayer":
					MessageToPlayer(caller, Argument(functionName, arguments, "Player"), Argument(functionName, arguments, "Message"));
					break;
				case "SendPushNote":
					SendPushNote(caller, Argument(functionName, arguments, "playfabId"), Argument(functionName, arguments, "message"), Argument(functionName, arguments, "subject"));
					break;
				default:
					throw new TitleError(PlayFabErrorCode.CloudScriptNotFound, "The title has no server function " + functionName + ".");
			}
		}

		/// <summary>Writes the message into the shared group named by Player, under the sender's PlayFabId; the group is made if it is missing.</summary>
		static void MessageToPlayer(Account caller, string sharedGroupId, string message)
		{
			if (string.IsNullOrEmpty(sharedGroupId))
				throw new TitleError(PlayFabErrorCode.CloudScriptError, "messageToPlayer: Player names no shared group.");
			if (message == null)
				throw new TitleError(PlayFabErrorCode.CloudScriptError, "messageToPlayer: there is no Message.");
			Title.WriteToGroup(sharedGroupId, caller.PlayFabId, message);
		}

		/// <summary>Records the push for the player; it reaches this device only when that player is the one logged in here.</summary>
		static void SendPushNote(Account caller, string playFabId, string message, string subject)
		{
			if (string.IsNullOrEmpty(playFabId))
				throw new TitleError(PlayFabErrorCode.CloudScriptError, "SendPushNote: playfabId names no player.");
			Account recipient = Title.FindById(playFabId);
			if (recipient == null)
				throw new TitleError(PlayFabErrorCode.AccountNotFound, "SendPushNote: there is no player " + playFabId + ".");
			recipient.Pushes.Add(new PushRecord { From = caller.PlayFabId, Subject = subject, Message = message, Sent = DateTime.UtcNow });
			Backend.Save();
			if (recipient.PlayFabId == Backend.SessionPlayFabId)
			{
				Dictionary<string, string> payload = new Dictionary<string, string> { { "Title", subject }, { "Message", message } };
				PlayFabGoogleCloudMessaging.Receive(JsonConvert.SerializeObject(payload));
			}
		}

		static string Argument(string functionName, JObject arguments, string name)
		{
			JToken value = arguments[name];
			if (value == null || value.Type == JTokenType.Null)
				return null;
			if (value.Type == JTokenType.Object || value.Type == JTokenType.Array)
				throw new TitleError(PlayFabErrorCode.CloudScriptError, functionName + ": " + name + " must be a plain value.");
			return value.ToString();
		}
	}
}
