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
					MessageToPlayer(caller, (string)arguments["Player"], (string)arguments["Message"]);
					break;
				case "SendPushNote":
					SendPushNote(caller, (string)arguments["playfabId"], (string)arguments["message"], (string)arguments["subject"]);
					break;
				default:
					throw new TitleError(PlayFabErrorCode.CloudScriptNotFound, "The title has no server function " + functionName + ".");
			}
		}

		/// <summary>Writes the message into the shared group named by Player, under the sender's PlayFabId; the group is made if it is missing.</summary>
		static void MessageToPlayer(Account caller, string sharedGroupId, string message)
		{
			Title.WriteToGroup(sharedGroupId, caller.PlayFabId, message);
		}

		/// <summary>Records the push for the player; it reaches this device only when that player is the one logged in here.</summary>
		static void SendPushNote(Account caller, string playFabId, string message, string subject)
		{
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
	}
}
