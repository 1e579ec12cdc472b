/*
 * Resends PlayFab writes that other code queued in PendingSyncs, but only for premium accounts.
 * Every 100 seconds it sends the request for the first queued entry, then swaps the first and last
 * entries. Any successful user-data or statistics reply removes the last entry. FailedAchievement
 * names the achievement that an achievement entry resends, with today's date.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayfabSync : MonoBehaviour {

    public List<PendingSync> PendingSyncs
    {
        get { return pendingSyncs; }
        set { pendingSyncs = value; }
    }

    public AchievementTypes FailedAchievement
    {
        get { return failedAchievement; }
        set { failedAchievement = value; }
    }

    private List<PendingSync> pendingSyncs = new List<PendingSync>();
    private AchievementTypes failedAchievement;
    private PlayfabUser playfabUser;
    private PlayfabLeaderboards playfabLeaderboard;

    #region unity

    /// <summary>
    /// The managers are built in Awake because Unity calls it before OnEnable, which subscribes to
    /// their events.
    /// </summary>
    void Awake()
    {
        playfabUser = new PlayfabUser(true);
        playfabLeaderboard = new PlayfabLeaderboards(true);
    }

    /// <summary>
    /// The first check runs 100 seconds after Start; after that, CheckSync schedules itself.
    /// </summary>
    void Start()
    {
        Invoke("CheckSync", 100f);
    }

    /// <summary>
    /// Successes are only counted while the component is enabled; replies that arrive while it is
    /// disabled leave the queue unchanged.
    /// </summary>
    private void OnEnable()
    {
        playfabUser.OnUserDataSuccess += HandleSyncSuccess;
        playfabLeaderboard.OnUpdateStatisticsSuccess += HandleSyncSuccess;
    }

    private void OnDisable()
    {
        playfabUser.OnUserDataSuccess -= HandleSyncSuccess;
        playfabLeaderboard.OnUpdateStatisticsSuccess -= HandleSyncSuccess;
    }

    #endregion

    #region private

    private void CheckSync()
    {
        // Rescheduling comes first, so the 100-second loop continues when the user is not premium
        // or the queue is empty.
        Invoke("CheckSync", 100f);

        LoggedUser user = GlobalState.Instance.LoggedUser;
        if (user.IsPremiumAccount() && pendingSyncs.Count > 0)
        {
            Statistics stats = user.Statistics;
            // Only the first entry is sent on each tick. An unrecognized value is removed without
            // sending anything, and the swap below still runs on the shorter list.
            switch (pendingSyncs[0])
            {
                case PendingSync.StatisticsCoins:
                    playfabLeaderboard.UpdateStatistics(stats.TotalWonCoins, stats.TotalSpentCoins);
                    break;
                case PendingSync.StatisticsGeneral:
                    playfabLeaderboard.UpdateStatistics(stats.TotalGames, stats.WonGames, stats.TotalTime, stats.Experience.ExperiencePoints, stats.TotalPoints, stats.Top3Games);
                    break;
                case PendingSync.UserProfileVersion:
                    playfabUser.UpdateUserProfileVersion(PlayfabRetrocompatibility.targetProfileVersion.ToString());
                    break;
                case PendingSync.UserProfile:
                    playfabUser.UpdateUserProfile(user.AvatarName, user.DisplayName);
                    break;
                case PendingSync.UserLastLogin:
                    playfabUser.UpdateUserLastLogin(user.LastLogin.ToString());
                    break;
                case PendingSync.UserAchievement:
                    playfabUser.UpdateUserAchievement(FailedAchievement.ToString(), System.DateTime.Today.ToShortDateString());
                    break;
                default:
                    pendingSyncs.RemoveAt(0);
                    break;
            }
            // The swap moves the entry just sent to the end, where HandleSyncSuccess removes it.
            // For example, [A,B,C] sends A and becomes [C,B,A]; A's success then leaves [C,B].
            SendPendingSyncToEnd();
        }
    }

    /// <summary>
    /// Removes the last entry on any success from either manager, which depends on the sent entry
    /// still being last when the reply arrives.
    /// </summary>
    private void HandleSyncSuccess()
    {
        if (pendingSyncs.Count > 0)
        {
            pendingSyncs.RemoveAt(pendingSyncs.Count - 1);
        }
    }

    private void SendPendingSyncToEnd()
    {
        // Lists with fewer than two entries are left as they are.
        if (pendingSyncs.Count >= 2)
        {
            PendingSync temp = pendingSyncs[0];
            pendingSyncs[0] = pendingSyncs[pendingSyncs.Count - 1];
            pendingSyncs[pendingSyncs.Count - 1] = temp;
        }
    }

    #endregion
}
