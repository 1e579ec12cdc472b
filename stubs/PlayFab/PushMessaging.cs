// Stand-in for the PlayFab Android push plugin (Google Cloud Messaging): push messaging is not available here, so there is no token; pushes for this device's player arrive through _MessageCallback.
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabGoogleCloudMessaging
	{
		public delegate void GCMRegisterReady(bool status);
		public delegate void GCMRegisterComplete(string token, string error);
		public delegate void GCMMessageReceived(string message);

		public static GCMRegisterReady _RegistrationReadyCallback;
		public static GCMRegisterComplete _RegistrationCallback;
		public static GCMMessageReceived _MessageCallback;

		/// <summary>There is no push service to hand out a token: the registration reports the error, a frame later.</summary>
		public static void GetToken()
		{
			Host.NextFrame(() =>
			{
				if (_RegistrationCallback != null)
					Backend.Deliver(() => _RegistrationCallback(null, "Push messaging is not available on this device."));
			});
		}

		/// <summary>A push arriving on this device: the message reaches _MessageCallback a frame later. The back end
		/// calls it for a SendPushNote to the player logged in here; a test may call it to deliver its own.</summary>
		public static void Receive(string message)
		{
			Host.NextFrame(() =>
			{
				if (_MessageCallback != null)
					Backend.Deliver(() => _MessageCallback(message));
			});
		}
	}

	public static class PlayFabAndroidPlugin
	{
		/// <summary>Starts the plugin: a frame later it reports that push messaging is not available.</summary>
		public static void Init(string projectNumber)
		{
			Host.NextFrame(() =>
			{
				if (PlayFabGoogleCloudMessaging._RegistrationReadyCallback != null)
					Backend.Deliver(() => PlayFabGoogleCloudMessaging._RegistrationReadyCallback(false));
			});
		}

		/// <summary>There is no notifications bar here: every push goes to _MessageCallback whatever the routing.</summary>
		public static void UpdateRouting(bool routeToNotificationsBar)
		{
		}
	}
}
