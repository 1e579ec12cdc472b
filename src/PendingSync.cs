/// <summary>
/// An upload to PlayFab that failed and that PlayfabSync retries.
/// </summary>
public enum PendingSync
{
    None,
    StatisticsCoins,
    StatisticsGeneral,
    UserProfileVersion,
    UserProfile,
    UserLastLogin,
    UserAchievement
}
