/*
 * Wraps the PlayFab client calls for the player's statistics and for leaderboards, and turns each
 * asynchronous reply into one of this class's events. Each request starts with HandleInit and
 * passes a success lambda and an error lambda to PlayFabClientAPI. Those lambdas go through a
 * private Handle method, which first calls the base class's HandleSuccess or HandleError and then
 * raises the matching event if anyone has subscribed. Statistics are addressed by position in the
 * shared PlayfabManager.statisticsDataKeys list, so positions 0 to 7 must stay in the order that
 * the read and write methods below assume. A failed write records a PendingSync entry in the
 * global state.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class PlayfabLeaderboards : PlayfabManager
{

    //############################################################################################
    // Delegates
    //############################################################################################
    public delegate void SuccessRetrieveStatisticsHandler (int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games);
    /// <summary>
    /// The failure delegates carry no error detail; the PlayFab error code only reaches the base
    /// class's HandleError.
    /// </summary>
    public delegate void FailedRetrieveStatisticsHandler ();
    public delegate void SuccessUpdateStatisticsHandler ();
    public delegate void FailedUpdateStatisticsHandler ();
    /// <summary>
    /// The statistic name and global flag come back with the result so one subscriber can tell
    /// which of the six public leaderboard requests a reply belongs to, since all six raise the
    /// same event.
    /// </summary>
    public delegate void SuccessLeaderboardHandler (string statisticName, bool isGlobalLeaderboard, List<PlayerLeaderboardEntry> leaderboard);
    public delegate void FailedLeaderboardHandler (string statisticName, bool isGlobalLeaderboard);

    //############################################################################################
    // Events
    //############################################################################################
    public event SuccessRetrieveStatisticsHandler OnRetrieveStatisticsSuccess;
    /// <summary>
    /// These events are raised from the PlayFab callbacks, not from the method that started the
    /// request, so handlers run some time after that method has returned.
    /// </summary>
    public event FailedRetrieveStatisticsHandler OnRetrieveStatisticsFail;
    public event SuccessUpdateStatisticsHandler OnUpdateStatisticsSuccess;
    public event FailedUpdateStatisticsHandler OnUpdateStatisticsFail;
    public event SuccessLeaderboardHandler OnLeaderboardSuccess;
    public event FailedLeaderboardHandler OnLeaderboardFail;

    //############################################################################################
    // Constructor
    //############################################################################################

    public PlayfabLeaderboards (bool inBackground = false) : base (inBackground)
    {

    }

    //############################################################################################
    // Statistics
    //############################################################################################

    public void RetrieveUserStatistics ()
    {
        HandleInit ("STATISTICS", "Retrieving user statistics...");

        // Asks for every statistic named in statisticsDataKeys in a single request.
        GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest () {
            StatisticNames = PlayfabManager.statisticsDataKeys
        };

        PlayFabClientAPI.GetPlayerStatistics (request,
            (GetPlayerStatisticsResult result) => {

                // Each value is looked up by its key in the returned list, with 0 passed as the
                // default. The index mapping used throughout is: 0 total games, 1 won games, 2
                // total time, 3 experience, 4 total points, 5 won coins, 6 spent coins, 7 top-3
                // games.
                int totalGames = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [0], 0);
                int wonGames = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [1], 0);
                int totalTime = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [2], 0);
                int experience = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [3], 0);
                int totalPoints = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [4], 0);
                int totalWonCoins = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [5], 0);
                int totalSpentCoins = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [6], 0);
                int top3Games = TryGetIntValue (result.Statistics, PlayfabManager.statisticsDataKeys [7], 0);

                // The eight values are passed positionally in the same order as the
                // SuccessRetrieveStatisticsHandler parameters; swapping two here would silently
                // swap them for every subscriber.
                HandleRetrieveStatisticsSuccess ("STATISTICS", "Retrieving user statistics succeeded.", totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games);
            },
            (PlayFabError error) => {

                // Only the error code is forwarded; PlayFab's error message text is not passed on
                // from here.
                HandleRetrieveStatisticsError ("STATISTICS", "Error retrieving user statistics.", error.Error);
            });
    }

    /// <summary>
    /// Sends only the two coin statistics (keys 5 and 6), so the other six are not part of this
    /// request, and tags a failure as PendingSync.StatisticsCoins.
    /// </summary>
    public void UpdateStatistics (int totalWonCoins, int totalSpentCoins)
    {
        HandleInit ("STATISTICS", "Updating user statistics...");

        // The capacity is the full key count even though only two entries are added; capacity
        // neither limits nor pads the list.
        List<StatisticUpdate> statistics = new List<StatisticUpdate> (PlayfabManager.statisticsDataKeys.Count) {
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [5],
                Value = totalWonCoins
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [6],
                Value = totalSpentCoins
            }
        };

        UpdateStatistics (statistics, PendingSync.StatisticsCoins);
    }

    /// <summary>
    /// Sends the six non-coin statistics (keys 0 to 4 and 7). Because of the split with the coin
    /// overload, the two groups are sent and can fail separately, each with its own PendingSync
    /// tag.
    /// </summary>
    public void UpdateStatistics (int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int top3Games)
    {
        HandleInit ("STATISTICS", "Updating user statistics...");

        List<StatisticUpdate> statistics = new List<StatisticUpdate> (PlayfabManager.statisticsDataKeys.Count) {
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [0],
                Value = totalGames
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [1],
                Value = wonGames
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [2],
                Value = totalTime
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [3],
                Value = experience
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [4],
                Value = totalPoints
            },
            new StatisticUpdate () {
                StatisticName = PlayfabManager.statisticsDataKeys [7],
                Value = top3Games
            }
        };

        UpdateStatistics (statistics, PendingSync.StatisticsGeneral);
    }

    /// <summary>
    /// Shared sender for both public overloads; syncType only matters on failure, where it names
    /// the group of statistics that did not reach the server.
    /// </summary>
    void UpdateStatistics (List<StatisticUpdate> statistics, PendingSync syncType)
    {
        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest () {
            Statistics = statistics
        };
        
        PlayFabClientAPI.UpdatePlayerStatistics (request,
            (UpdatePlayerStatisticsResult result) => {
                
                HandleUpdateStatisticsSuccess ("STATISTICS", "Updating user statistics succeeded.");
            },
            (PlayFabError error) => {

                // The failed group is added to the global PendingSyncs collection before the error
                // handler runs, so code reacting to OnUpdateStatisticsFail already sees the entry.
                // The success path here neither adds nor removes entries.
                TFMonoBehaviourSingleton<GlobalState>.Instance.playfabSync.PendingSyncs.Add(syncType);
                HandleUpdateStatisticsError ("STATISTICS", "Error updating user statistics.", error.Error);
            });
    }

    //############################################################################################
    // Leaderboards
    //############################################################################################

    public void GetGlobalTotalPointsLeaderboard ()
    {
        // The three global wrappers pick keys 4 (total points), 3 (experience) and 1 (won games);
        // the around-player wrappers below use the same three indices.
        GetGlobalLeaderboard (PlayfabManager.statisticsDataKeys [4]);
    }

    public void GetGlobalExperienceLeaderboard ()
    {
        GetGlobalLeaderboard (PlayfabManager.statisticsDataKeys [3]);
    }

    public void GetGlobalWonGamesLeaderboard ()
    {
        GetGlobalLeaderboard (PlayfabManager.statisticsDataKeys [1]);
    }

    void GetGlobalLeaderboard (string statisticName)
    {
        HandleInit ("LEADERBOARDS", "Retrieving global leaderboard...");

        // Asks for the top 25 entries of the title-wide board for that statistic; the reply is
        // reported with isGlobalLeaderboard true.
        GetLeaderboardRequest request = new GetLeaderboardRequest () {
            StatisticName = statisticName,
            MaxResultsCount = 25
        };

        PlayFabClientAPI.GetLeaderboard (request,
            (GetLeaderboardResult result) => {

                HandleLeaderboardSuccess ("LEADERBOARDS", "Retrieving global leaderboard succeeded.", statisticName, true, result.Leaderboard);
            },
            (PlayFabError error) => {

                HandleLeaderboardError ("LEADERBOARDS", "Error retrieving global leaderboard.", error.Error, statisticName, true);
            });
    }

    public void GetAroundTotalPointsLeaderboard ()
    {
        GetAroundLeaderboard (PlayfabManager.statisticsDataKeys [4]);
    }

    public void GetAroundExperienceLeaderboard ()
    {
        GetAroundLeaderboard (PlayfabManager.statisticsDataKeys [3]);
    }

    public void GetAroundWonGamesLeaderboard ()
    {
        GetAroundLeaderboard (PlayfabManager.statisticsDataKeys [1]);
    }

    void GetAroundLeaderboard (string statisticName)
    {
        HandleInit ("LEADERBOARDS", "Retrieving around player leaderboard...");

        // No MaxResultsCount is set, so the entry count is left to PlayFab's default for this
        // call; the board is the player's friends around the player, reported with
        // isGlobalLeaderboard false.
        GetFriendLeaderboardAroundPlayerRequest request = new GetFriendLeaderboardAroundPlayerRequest () {
            StatisticName = statisticName
        };

        PlayFabClientAPI.GetFriendLeaderboardAroundPlayer (request,
            (GetFriendLeaderboardAroundPlayerResult result) => {

                HandleLeaderboardSuccess ("LEADERBOARDS", "Retrieving around player leaderboard succeeded.", statisticName, false, result.Leaderboard);
            },
            (PlayFabError error) => {

                HandleLeaderboardError ("LEADERBOARDS", "Error retrieving around player leaderboard.", error.Error, statisticName, false);
            });
    }

    //############################################################################################
    // Handling methods
    //############################################################################################

    //-------------------------------------------------
    // Statistics handling
    //-------------------------------------------------

    void HandleRetrieveStatisticsSuccess (string hashtag, string action, int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games)
    {
        // Passes null as the third argument, which the login class fills with the player's PlayFab
        // id.
        base.HandleSuccess (hashtag, action, null);

        // The null check skips raising an event that has no subscribers, because Invoke on a null
        // delegate would throw NullReferenceException.
        if (OnRetrieveStatisticsSuccess != null)
        {
            OnRetrieveStatisticsSuccess.Invoke (totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games);
        }
    }

    void HandleRetrieveStatisticsError (string hashtag, string action, PlayFabErrorCode errorCode)
    {
        base.HandleError (hashtag, action, errorCode);

        if (OnRetrieveStatisticsFail != null)
        {
            OnRetrieveStatisticsFail.Invoke();
        }
    }

    void HandleUpdateStatisticsSuccess (string hashtag, string action)
    {
        base.HandleSuccess (hashtag, action, null);

        if (OnUpdateStatisticsSuccess != null)
        {
            OnUpdateStatisticsSuccess.Invoke();
        }
    }

    void HandleUpdateStatisticsError (string hashtag, string action, PlayFabErrorCode errorCode)
    {
        base.HandleError (hashtag, action, errorCode);

        if (OnUpdateStatisticsFail != null)
        {
            OnUpdateStatisticsFail.Invoke();
        }
    }

    //-------------------------------------------------
    // Leaderboards handling
    //-------------------------------------------------

    void HandleLeaderboardSuccess (string hashtag, string action, string statisticName, bool isGlobalLeaderboard, List<PlayerLeaderboardEntry> leaderboard)
    {
        base.HandleSuccess (hashtag, action, null);

        if (OnLeaderboardSuccess != null)
        {
            // The leaderboard list is handed over exactly as PlayFab returned it; it is not sorted
            // or filtered here.
            OnLeaderboardSuccess.Invoke (statisticName, isGlobalLeaderboard, leaderboard);
        }
    }

    void HandleLeaderboardError (string hashtag, string action, PlayFabErrorCode errorCode, string statisticName, bool isGlobalLeaderboard)
    {
        base.HandleError (hashtag, action, errorCode);

        if (OnLeaderboardFail != null)
        {
            // Subscribers learn which board failed but not why.
            OnLeaderboardFail.Invoke (statisticName, isGlobalLeaderboard);
        }
    }

}
