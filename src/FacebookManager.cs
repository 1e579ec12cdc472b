using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The purpose of this class is to manage the Facebook service code
/// and wrap it with a very comprehensible pieces of code to make it
/// reusable every time that we need to operate related-Facebook actions.
/// </summary>
public class FacebookManager
{

    #region Private members

    /// <summary>
    /// Static, so every FacebookManager instance shares and exposes this same list.
    /// </summary>
    private static List<string> permissions = new List<string>()
    {
        "public_profile",
        "email",
        "user_birthday"
    };

    #endregion

    #region Delegates

    public delegate void FailedFacebookDataHandler(bool firstTime, IDictionary<string, object> results);

    public delegate void FailedFacebookShareHandler();

    public delegate void SuccessFacebookDataHandler(bool firstTime, IDictionary<string, object> results);

    public delegate void SuccessFacebookShareHandler();

    public event SuccessFacebookDataHandler OnFacebookDataSuccess;

    public event FailedFacebookDataHandler OnFacebookDataFail;

    public event SuccessFacebookShareHandler OnFacebookShareSuccess;

    public event FailedFacebookShareHandler OnFacebookShareFail;

    #endregion

    #region Constructors and init

    public FacebookManager()
    {
        // Construction starts SDK initialisation, which finishes asynchronously in
        // InitFacebookCallback.
        InitFacebook();
    }

    #endregion

    #region Getters & Setters

    public List<string> Permissions
    {
        get { return permissions; }
    }

    #endregion

    #region Private utils

    private void InitFacebook()
    {
        if (!FB.IsInitialized)
        {
            // OnHideUnity is passed so the game pauses while the SDK covers the game view.
            FB.Init(InitFacebookCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitFacebookCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            TFUtils.TFLog("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    #endregion

    #region Get Data from User

    public void RetrieveUserData()
    {
        if (FB.IsLoggedIn)
        {
            // The Graph request runs asynchronously, so one of the events is raised later from the
            // callback and never within this call.
            FB.API("/me?fields=name,email,birthday,gender", HttpMethod.GET, delegate(IGraphResult graphResult)
            {
                if (string.IsNullOrEmpty(graphResult.Error))
                {
                    if (OnFacebookDataSuccess != null)
                    {
                        // The firstTime argument is always false in this method, and on failure
                        // results is always null.
                        OnFacebookDataSuccess(false, graphResult.ResultDictionary);
                    }
                }
                else
                {
                    if (OnFacebookDataFail != null)
                    {
                        OnFacebookDataFail(false, null);
                    }
                }
            });
        }
        else
        {
            // When not logged in, the SDK is initialised again and failure is reported
            // immediately, without any login attempt.
            InitFacebook();

            if (OnFacebookDataFail != null)
            {
                OnFacebookDataFail(false, null);
            }
        }
    }

    #endregion

    #region Handle Share actions

    /// <summary>
    /// Shares the content. In this case we are sharing an URL with a title, a description and an image.
    /// </summary>
    /// <param name="contentTitle">The title of the URL to share.</param>
    /// <param name="contentDescription">The description of the URL to share.</param>
    /// <param name="setURL">If set to <c>true</c> the content to share's URL is set.
    /// It setts a custom URL indicated in its "googlePlayURL" attribute.</param>
    /// <param name="setPhoto">If set to <c>true</c> the content to share's image is set.
    /// It setts a custom image indicated in its "thumbnailPhoto" attribute.</param>
    public void ShareContent(string contentTitle, string contentDescription, bool setURL, bool setPhoto)
    {
        // Forcing facebook sharing with a URL and a photo, since we must use it anyway
        setURL = true;
        // Both flags are forced to true, so the setURL and setPhoto arguments have no effect.
        setPhoto = true;

        // Store globalState URL as a String and an URI, the latter will be used to open it
        string googlePlayURL = String.Empty;
        if (setURL)
        {
            googlePlayURL = GlobalState.Instance.googlePlayURL;
        }

        // Store thumbnailImage URL as a String and an URI, the latter will be used to locate it
        string thumbnailPhoto = String.Empty;
        if (setPhoto)
        {
            thumbnailPhoto = GlobalState.Instance.thumbnailURL;
        }

        // Both URLs come from GlobalState, and new Uri throws if either field is empty or is not
        // an absolute URL.
        FB.ShareLink(new Uri(googlePlayURL), contentTitle, contentDescription, new Uri(thumbnailPhoto), delegate(IShareResult shareResult)
        {
            // A cancelled share is treated the same as an error and raises the fail event.
            if (shareResult.Cancelled || !string.IsNullOrEmpty(shareResult.Error))
            {
                Debug.Log("ShareLink Error: Cancelled? " + shareResult.Cancelled + " || Error? " + !string.IsNullOrEmpty(shareResult.Error));
                if (OnFacebookShareFail != null)
                {
                    OnFacebookShareFail();
                }
            }
            else
            {
                Debug.Log("ShareLink success: " + shareResult.PostId);
                if (OnFacebookShareSuccess != null)
                {
                    OnFacebookShareSuccess();
                }
            }
        });
    }

    #endregion

}
