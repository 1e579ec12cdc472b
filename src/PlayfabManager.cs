/*
 * Base class for the PlayFab request wrappers. It shows an optional spinner around requests and
 * logs each request's start, success and error through TFUtils.TFLog. It also maps PlayFab error
 * codes to localized title and message pairs, and reads typed values out of user data, object
 * dictionaries and statistic lists, falling back to defaults. Subclasses call HandleInit before
 * sending a request, then HandleSuccess or HandleError from its callbacks. HandleSuccess stores
 * any non-null PlayFab id in a static field shared by every instance.
 */
using PlayFab;
using PlayFab.ClientModels;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class PlayfabManager
{
    #region strings

    /// <summary>
    /// These localized strings are set only by OnChangeLanguage, which runs inside GetErrorData, so
    /// they stay null until the first error lookup.
    /// </summary>
    private string ServiceUnavailable;
    private string AccountNotFound;
    private string AccountBanned;
    private string InvalidData;
    private string DataNotAvailable;
    private string InvalidParams;
    private string InvalidEmailAddress;
    private string InvalidPassword;
    private string Unexpected;
    private string ServiceUnavailableTitle;
    private string AccountNotFoundTitle;
    private string AccountBannedTitle;
    private string InvalidDataTitle;
    private string DataNotAvailableTitle;
    private string InvalidParamsTitle;
    private string InvalidEmailAddressTitle;
    private string InvalidPasswordTitle;
    private string UnexpectedTitle;

    #endregion

    /// <summary>
    /// Static, so one list is shared by every manager instance and subclass; editing it changes
    /// what all of them see.
    /// </summary>
    protected static List<string> userDataKeys = new List<string>()
    {
        "email", "gender", "birth_year", "avatar_name", "display_name", "last_login", "profile_version", "ad_free", "tutorial_showed"
    };

    /// <summary>
    /// Holds the PC currency's enum name as text, produced by Currency.PC.ToString().
    /// </summary>
    protected static List<string> economyDataKeys = new List<string>()
    {
        Currency.PC.ToString()
    };

    /// <summary>
    /// Public, unlike the other key lists, so code outside this class family can read the statistic
    /// names.
    /// </summary>
    public static List<string> statisticsDataKeys = new List<string>()
    {
        "total_games", "won_games", "total_time", "experience", "total_points", "total_won_coins", "total_spent_coins", "top3_games"
    };

    /// <summary>
    /// Starts as null and is replaced by the most recent non-null id passed to HandleSuccess by any
    /// instance.
    /// </summary>
    protected static string playfabId;

    public static string PlayfabId
    {
        get { return playfabId; }
    }

    private UISpinner spinner;

    /// <summary>
    /// Passing true skips the spinner lookup, so spinner stays null and the Handle methods only
    /// log.
    /// </summary>
    protected PlayfabManager(bool inBackground)
    {
        if (!inBackground)
        {
            // Reuses a spinner already in the scene tagged "Spinner", and only instantiates the
            // Resources prefab when none is found.
            GameObject spinnerRoot = GameObject.FindGameObjectWithTag("Spinner");
            if (spinnerRoot == null)
            {
                GameObject spinnerPrefab = Resources.Load<GameObject>("Prefabs/Others/Spinner");
                spinnerRoot = GameObject.Instantiate(spinnerPrefab);
            }

            if (spinnerRoot != null)
            {
                // The UISpinner component is expected on the first child of the spinner root, not
                // on the root itself.
                spinner = spinnerRoot.transform.GetChild(0).gameObject.GetComponent<UISpinner>();
            }
        }

    }

    /// <summary>
    /// Refreshes the localized strings before choosing a pair. It subscribes OnChangeLanguage,
    /// forces ChangeLanguage to the current language and unsubscribes, relying on the event being
    /// raised before ChangeLanguage returns. Subscribing first lets the handler fill the fields,
    /// and unsubscribing afterwards stops later language switches from rewriting them.
    /// </summary>
    protected PlayfabErrorData GetErrorData(PlayFabErrorCode errorCode)
    {

        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        languageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
        languageManager.OnChangeLanguage -= OnChangeLanguage;

        string title = string.Empty;
        string message = string.Empty;

        // Several codes share one pair: the two bad-credential codes map to InvalidData, and the
        // three name-taken codes map to DataNotAvailable. For example, UsernameNotAvailable yields
        // DataNotAvailableTitle with DataNotAvailable.
        switch (errorCode)
        {
            case PlayFabErrorCode.ServiceUnavailable:
                title = ServiceUnavailableTitle;
                message = ServiceUnavailable;
                break;
            case PlayFabErrorCode.AccountNotFound:
                title = AccountNotFoundTitle;
                message = AccountNotFound;
                break;
            case PlayFabErrorCode.AccountBanned:
                title = AccountBannedTitle;
                message = AccountBanned;
                break;
            case PlayFabErrorCode.InvalidUsernameOrPassword:
            case PlayFabErrorCode.InvalidEmailOrPassword:
                title = InvalidDataTitle;
                message = InvalidData;
                break;
            case PlayFabErrorCode.EmailAddressNotAvailable:
            case PlayFabErrorCode.UsernameNotAvailable:
            case PlayFabErrorCode.NameNotAvailable:
                title = DataNotAvailableTitle;
                message = DataNotAvailable;
                break;
            case PlayFabErrorCode.InvalidParams:
                title = InvalidParamsTitle;
                message = InvalidParams;
                break;
            case PlayFabErrorCode.InvalidEmailAddress:
                title = InvalidEmailAddressTitle;
                message = InvalidEmailAddress;
                break;
            case PlayFabErrorCode.InvalidPassword:
                title = InvalidPasswordTitle;
                message = InvalidPassword;
                break;
            // Any code not listed is written to the error log as-is and shown with the generic
            // Unexpected pair.
            default:
                Debug.LogError(errorCode);
                title = UnexpectedTitle;
                message = Unexpected;
                break;
        }

        return new PlayfabErrorData(title, message);
    }

    private void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        ServiceUnavailableTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.ServiceUnavailableTitle");
        ServiceUnavailable = thisLanguageManager.GetTextValue("ptg.PlayfabManager.ServiceUnavailable");

        AccountNotFoundTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.AccountNotFoundTitle");
        AccountNotFound = thisLanguageManager.GetTextValue("ptg.PlayfabManager.AccountNotFound");

        AccountBannedTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.AccountBannedTitle");
        AccountBanned = thisLanguageManager.GetTextValue("ptg.PlayfabManager.AccountBanned");

        InvalidDataTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidDataTitle");
        InvalidData = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidData");

        DataNotAvailableTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.DataNotAvailableTitle");
        DataNotAvailable = thisLanguageManager.GetTextValue("ptg.PlayfabManager.DataNotAvailable");

        InvalidParamsTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidParamsTitle");
        InvalidParams = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidParams");

        InvalidEmailAddressTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidEmailAddressTitle");
        InvalidEmailAddress = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidEmailAddress");

        InvalidPasswordTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidPasswordTitle");
        InvalidPassword = thisLanguageManager.GetTextValue("ptg.PlayfabManager.InvalidPassword");

        UnexpectedTitle = thisLanguageManager.GetTextValue("ptg.PlayfabManager.UnespectedTitle");
        Unexpected = thisLanguageManager.GetTextValue("ptg.PlayfabManager.Unespected");
    }

    /// <summary>
    /// Starts the spinner if there is one and logs "#hashtag action"; for example, "NOTIFICATIONS"
    /// with "Registering..." logs "#NOTIFICATIONS Registering...".
    /// </summary>
    protected void HandleInit(string hashtag, string action)
    {
        if (spinner != null)
        {
            spinner.Play();
        }
        string log = string.Format("#{0} {1}", hashtag, action);
        TFUtils.TFLog(log);
    }

    protected void HandleSuccess(string hashtag, string action, string playfabId)
    {
        // Unity's implicit bool conversion on the component is false for both a null spinner and a
        // destroyed one.
        if (spinner)
        {
            spinner.Stop();
        }

        string log;

        string playfabIdString = string.Empty;

        // A null id leaves the stored PlayfabId unchanged and logs an empty id, as in "#NEWS Title
        // news retrieved successfully (PlayfabId=)".
        if (playfabId != null)
        {
            PlayfabManager.playfabId = playfabId;
            playfabIdString = playfabId.ToString();
        }

        log = string.Format("#{0} {1} (PlayfabId={2})", hashtag, action, playfabIdString);
        TFUtils.TFLog(log);
    }

    /// <summary>
    /// Stops the spinner and logs the localized error data. The data is not returned, so the log is
    /// its only output.
    /// </summary>
    protected void HandleError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        if (spinner)
        {
            spinner.Stop();
        }

        PlayfabErrorData data = GetErrorData(errorCode);

        string log = string.Format("#{0} {1} {2}", hashtag, action, data.ToString());
        TFUtils.TFLog(log);
    }

    /// <summary>
    /// Returns the record's value text. A missing key or a null value gives the default, an empty
    /// string unless one is passed.
    /// </summary>
    protected string TryGetStringValue(Dictionary<string, UserDataRecord> data, string key, string defaultValue = "")
    {
        UserDataRecord record;

        bool success = data.TryGetValue(key, out record);

        if (success && record.Value != null)
        {
            return record.Value.ToString();
        }
        return defaultValue;
    }

    /// <summary>
    /// Same rules for a plain object dictionary: the stored object's ToString result is returned,
    /// and a missing key or null object gives the default.
    /// </summary>
    protected string TryGetStringValue(IDictionary<string, object> data, string key, string defaultValue = "")
    {
        object record;
        bool success = data.TryGetValue(key, out record);

        if (success && record != null)
        {
            return record.ToString();
        }
        return defaultValue;
    }

    /// <summary>
    /// Parses the record's text as an int. A missing key, a null value or unparsable text all
    /// return the default, -1 unless given; "12" gives 12 and "abc" gives -1.
    /// </summary>
    protected int TryGetIntValue(Dictionary<string, UserDataRecord> data, string key, int defaultValue = -1)
    {
        UserDataRecord record;

        bool success = data.TryGetValue(key, out record);

        if (success && record.Value != null)
        {
            int resultValue;
            bool successValue = int.TryParse(record.Value.ToString(), out resultValue);
            if (successValue)
            {
                return resultValue;
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Only a missing key returns the default; any stored int, including 0 or -1, is returned
    /// as-is.
    /// </summary>
    protected int TryGetIntValue(Dictionary<string, int> data, string key, int defaultValue = -1)
    {
        int record;

        bool success = data.TryGetValue(key, out record);

        if (success)
        {
            return record;
        }
        return defaultValue;
    }

    /// <summary>
    /// Scans linearly for the first statistic whose name equals the key exactly. On a match, i
    /// stays at that index. With [total_games, won_games] and key "won_games", i ends at 1 and that
    /// entry's Value is returned. An absent key leaves i equal to Count, so the default is returned
    /// without indexing.
    /// </summary>
    protected int TryGetIntValue(List<StatisticValue> data, string key, int defaultValue = -1)
    {
        bool found = false;
        int i = 0;
        while (!found && i < data.Count)
        {
            StatisticValue record = data[i];
            if (record.StatisticName.Equals(key))
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        return found ? data[i].Value : defaultValue;
    }

    /// <summary>
    /// True only when the lower-cased text is "true", so "True" gives true while "1" or "yes" give
    /// false; a missing key or null value gives the default.
    /// </summary>
    protected bool TryGetBoolValue(Dictionary<string, UserDataRecord> data, string key, bool defaultValue = false)
    {
        UserDataRecord record;

        bool success = data.TryGetValue(key, out record);

        if (success && record.Value != null)
        {
            return record.Value.ToString().ToLower().Equals("true");
        }
        return defaultValue;
    }
}
