/*
 * Registers the device's push token with PlayFab on Android or iOS, asking PlayFab to send a
 * confirmation push. Each request starts the spinner and logs through the base class. Replies are
 * logged with the spinner stopped, then reported through OnRegistrationSuccess or
 * OnRegistrationFail. The stored PlayfabId is never changed here.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabNotifications : PlayfabManager {

    public PlayfabNotifications(bool inBackground = false) : base(inBackground)
    {

    }


    #region event manager

    public delegate void SuccessRegistrationHandler();
    public event SuccessRegistrationHandler OnRegistrationSuccess;

    public delegate void FailedRegistrationHandler();
    public event FailedRegistrationHandler OnRegistrationFail;

    #endregion

    #region public

    /// <summary>
    /// The token comes from the caller. HandleInit runs first so the spinner and start log precede
    /// the request.
    /// </summary>
    public void AndroidDevicePushNotificationRegistration(string token)
    {
        HandleInit("NOTIFICATIONS", "Registering Android device for push notifications...");

        AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest
        {
            DeviceToken = token,
            SendPushNotificationConfirmation = true,
            ConfirmationMessage = "Confirmation message"
        };

        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, (AndroidDevicePushNotificationRegistrationResult result) =>
        {
            // This two-argument call binds to the private overload below, which adds the event
            // raise on top of the base logging.
            HandleSuccess("NOTIFICATIONS", "Registering Android device for push notifications succeeded.");
        }, 
        (PlayFabError error) => 
        {
            HandleError("NOTIFICATIONS", "Error registering Android device for push notifications.", error.Error);
        }
        );
    }

    /// <summary>
    /// Same flow as the Android registration, using the iOS request type and endpoint.
    /// </summary>
    public void iOSDevicePushNotificationRegistration(string token)
    {
        HandleInit("NOTIFICATIONS", "Registering iOS device for push notifications...");

        RegisterForIOSPushNotificationRequest request = new RegisterForIOSPushNotificationRequest
        {
            DeviceToken = token,
            SendPushNotificationConfirmation = true,
            ConfirmationMessage = "Confirmation message"
        };

        PlayFabClientAPI.RegisterForIOSPushNotification(request, (RegisterForIOSPushNotificationResult result) =>
        {
            HandleSuccess("NOTIFICATIONS", "Registering iOS device for push notifications succeeded.");
        },
        (PlayFabError error) =>
        {
            HandleError("NOTIFICATIONS", "Error registering iOS device for push notifications.", error.Error);
        }
        );
    }

    #endregion

    #region private

    /// <summary>
    /// Delegates with a null id so the static PlayfabId is not overwritten, then raises
    /// OnRegistrationSuccess if anyone subscribed.
    /// </summary>
    private void HandleSuccess(string hashtag, string action)
    {
        HandleSuccess(hashtag, action, null);

        if (OnRegistrationSuccess != null)
            OnRegistrationSuccess();
    }

    /// <summary>
    /// The new modifier hides the base method, so the error lambdas in this class also raise
    /// OnRegistrationFail; base.HandleError still stops the spinner and logs.
    /// </summary>
    private new void HandleError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        base.HandleError(hashtag, action, errorCode);

        if (OnRegistrationFail != null)
            OnRegistrationFail();
    }

    #endregion
}
