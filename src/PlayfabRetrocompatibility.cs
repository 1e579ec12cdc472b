/*
 * Migrates a player profile from version 1 to version 2 using spinner-less background managers. It
 * writes the new profile version and pushes the locally held statistics to PlayFab. A counter
 * tracks the two outstanding requests, and all four event handlers are removed once both have
 * answered, whether they succeeded or failed.
 */
using PlayFab;
using UnityEngine;

public class PlayfabRetrocompatibility {

    /// <summary>
    /// Public and static so PlayfabSync can resend the same target version when it retries.
    /// </summary>
    public static int targetProfileVersion = 2;
    private PlayfabUser playfabUser;
    private PlayfabLeaderboards playfabLeaderboards;

    private int pendingRequests;

    public PlayfabRetrocompatibility()
    {

    }

    /// <summary>
    /// Only the 1 to 2 step is handled; any other pair of versions does nothing.
    /// </summary>
    public void UpdateProfileVersion(int currentVersion, int targetVersion)
    {
        if (currentVersion == 1 && targetVersion == 2)
        {
            playfabUser = new PlayfabUser(true);
            playfabLeaderboards = new PlayfabLeaderboards(true);

            // Handlers are attached and the counter is set before either request is sent, so both
            // are ready for the first reply.
            SubscribeToEvents();

            pendingRequests = 2;

            playfabUser.UpdateUserProfileVersion(targetVersion.ToString());

            Statistics stats = GlobalState.Instance.LoggedUser.Statistics;
            playfabLeaderboards.UpdateStatistics(stats.TotalGames, stats.WonGames, stats.TotalTime, stats.Experience.ExperiencePoints, stats.TotalPoints, stats.Top3Games);
        }
    }



    #region private

    private void HandleUserDataFail(string msg)
    {
        pendingRequests--;
        UnsubscribeToEvents();
    }

    private void HandleUserDataSuccess()
    {
        pendingRequests--;
        UnsubscribeToEvents();
    }

    private void HandleUpdateStatisticsFail()
    {
        pendingRequests--;
        UnsubscribeToEvents();
    }

    private void HandleUpdateStatisticsSuccess()
    {
        pendingRequests--;
        UnsubscribeToEvents();
    }

    private void SubscribeToEvents()
    {
        playfabUser.OnUserDataSuccess += HandleUserDataSuccess;
        playfabUser.OnUserDataFail += HandleUserDataFail;
        playfabLeaderboards.OnUpdateStatisticsSuccess += HandleUpdateStatisticsSuccess;
        playfabLeaderboards.OnUpdateStatisticsFail += HandleUpdateStatisticsFail;
    }

    /// <summary>
    /// Each reply decrements the counter before calling this method. The first reply (2 to 1)
    /// returns early, and the second (1 to 0) detaches all four handlers.
    /// </summary>
    private void UnsubscribeToEvents()
    {
        if(pendingRequests > 0)
        {
            return;
        }

        playfabUser.OnUserDataSuccess -= HandleUserDataSuccess;
        playfabUser.OnUserDataFail -= HandleUserDataFail;
        playfabLeaderboards.OnUpdateStatisticsSuccess -= HandleUpdateStatisticsSuccess;
        playfabLeaderboards.OnUpdateStatisticsFail -= HandleUpdateStatisticsFail;
    }

    #endregion

}
