/*
 * Registers an Android device for PlayFab push notifications and relays incoming messages. The
 * constructor hooks the GCM callbacks and starts the plugin when a Google project id is set.
 * Readiness triggers a token request, the token is stored in the static pushToken, and
 * RegisterForPushNotification sends it to PlayFab, setting IsRegisteredForPush on success.
 * Received messages go to OnPushNotificationReceived, and SendPushNotification asks a cloud script
 * to notify a given PlayFab id.
 */
using System.Collections.Generic;
using PlayFab;

using PlayFab.ClientModels;

using UnityEngine;

public class PushNotificationManager
{
	public bool IsRegisteredForPush
	{
		get
		{
			return this.isRegisteredForPush;
		}
	}

	/// <summary>
	/// Static, so the token is shared by all instances and kept after the instance that received it
	/// is gone.
	/// </summary>
	public static string pushToken = string.Empty;

	public event PushNotificationManager.PushNotificationHandler OnPushNotificationReceived;

	public PushNotificationManager()
	{
		string projectNumber = TFMonoBehaviourSingleton<
			GlobalState
		>.Instance.googleProjectId;

		// With no project id no callbacks are hooked, so the chain never starts and no token
		// arrives.
		if (!string.IsNullOrEmpty(projectNumber))
		{
			// += adds to the existing handlers; every new instance hooks up another set on the
			// shared static callbacks.
			PlayFabGoogleCloudMessaging._RegistrationReadyCallback += this.OnGCMReady;

			PlayFabGoogleCloudMessaging._RegistrationCallback += this.OnGCMRegistration;

			PlayFabGoogleCloudMessaging._MessageCallback += this.OnPushReceived;

			PlayFabAndroidPlugin.Init(projectNumber);
		}
	}

	public void OnGCMReady(bool status)
	{
		if (status)
		{
			Debug.Log("GCM Plugin Ready!");

			PlayFabGoogleCloudMessaging.GetToken();
		}
		else
		{
			Debug.Log("An error occured and GCM is unavailable.");
		}
	}

	public void OnGCMRegistration(string token, string error)
	{
		// An error takes precedence over a token; a null token with no error is ignored.
		if (!string.IsNullOrEmpty(error))
		{
			Debug.Log("GCM Error: " + error);
		}
		else if (token != null)
		{
			Debug.Log("GCM Token Received: " + token);

			PushNotificationManager.pushToken = token;

			this.RegisterForPushNotification();
		}
	}

	public void OnPushReceived(string message)
	{
		if (!string.IsNullOrEmpty(message))
		{
			string title = string.Empty;

			message = message.Trim();

			// Only a message wrapped in braces is parsed as a JSON string map; anything else is
			// passed on as plain text with an empty title.
			if (message.StartsWith("{")	&&	message.EndsWith("}"))
			{
				Dictionary<string, string> messageDictionary = (
					SimpleJson.DeserializeObject<Dictionary<string, string>>(message)
				);

				messageDictionary.TryGetValue(
					"Title",
					out title
				);

				// A missing "Message" key leaves message null, and that null is what subscribers
				// get.
				messageDictionary.TryGetValue(
					"Message",
					out message
				);
			}

			Debug.Log("Push message: " + title + " - " + message);

			if (this.OnPushNotificationReceived != null)
			{
				this.OnPushNotificationReceived.Invoke(message);
			}
		}
	}

	public void UpdateRouting(bool routeToNotificationsBar)
	{
		PlayFabAndroidPlugin.UpdateRouting(routeToNotificationsBar);
	}

	public void RegisterForPushNotification()
	{
		// Routing is updated before the token check, so it changes even when registration is
		// skipped.
		this.UpdateRouting(false);
		if (!string.IsNullOrEmpty(PushNotificationManager.pushToken))
		{
			Debug.Log("GCM Init Success");

			AndroidDevicePushNotificationRegistrationRequest request = (new AndroidDevicePushNotificationRegistrationRequest
			{
				DeviceToken = PushNotificationManager.pushToken,

				SendPushNotificationConfirmation = false
			});

			PlayFabClientAPI.AndroidDevicePushNotificationRegistration(

				request,

				new PlayFabClientAPI.ProcessApiCallback<
					AndroidDevicePushNotificationRegistrationResult
				>(
					(AndroidDevicePushNotificationRegistrationResult result) =>
					{
						this.isRegisteredForPush = true;

						Debug.Log(
							"AndroidDevicePushNotificationRegistration success"
						);
					}
				),

				new ErrorCallback((PlayFabError error) =>
				{
					Debug.Log(
						"AndroidDevicePushNotificationRegistration error: " +
						error.ErrorMessage
					);
				}));
		}
		else
		{
			Debug.Log("Push Token was null or empty");
		}
	}

	public void SendPushNotification(
		string playfabId,
		string message,
		string subject
	)
	{
		ExecuteCloudScriptRequest request = (new ExecuteCloudScriptRequest
		{
			FunctionName = "SendPushNote",

			FunctionParameter = (
				new
				{
					playfabId,
					message,
					subject
				}
			)
		});

		PlayFabClientAPI.ExecuteCloudScript(

			request,

			new PlayFabClientAPI.ProcessApiCallback<
				ExecuteCloudScriptResult
			>(
				(ExecuteCloudScriptResult result) =>
				{
					Debug.Log("ExecuteCloudScript (SendPushNote) success");
				}
			),

			new ErrorCallback((PlayFabError error) =>
			{
				Debug.Log(
					"ExecuteCloudScript (SendPushNote) error: " +
					error.ErrorMessage
				);
			}));
	}

	private bool isRegisteredForPush;

	public delegate void PushNotificationHandler(string message);
}
