/*
 * Fills the statistics panel from the logged user's Statistics, passing each value to its
 * UIStatistic as a string.
 */
using UnityEngine;

public class UIPanelStatistics : UIPanel
{
    // Statistics
    [Header("Statistics")]
    public UIStatistic levelStat;
    public UIStatistic totalGamesStat;
    public UIStatistic wonGamesStat;
    public UIStatistic totalTimeStat;
    public UIStatistic totalPointsStat;
    public UIStatistic totalWonCoinsStat;
    public UIStatistic totalSpentCoinsStat;
    
    
    /// <summary>
    /// Start runs once per component, so values that change while the panel stays alive are not
    /// shown again.
    /// </summary>
    void Start()
    {
        Populate();
    }

    // Implementation ------------------------------

    private void Populate()
    {
        Statistics statistics = GlobalState.Instance.LoggedUser.Statistics;

        // Basic statistics
        string level = statistics.Experience.Level.ToString();
        levelStat.Init(level);

        string total = statistics.TotalGames.ToString();
        totalGamesStat.Init(total);

        string won = statistics.WonGames.ToString();
        wonGamesStat.Init(won);

        // Detailed statistics
        int hours = statistics.TotalTime / 3600;
        int minutes = (statistics.TotalTime / 60) % 60;
        int seconds = statistics.TotalTime % 60;
        string time = hours + "h " + minutes + "' " + seconds + "''";
        totalTimeStat.Init(time);

        string wonCoins = statistics.TotalWonCoins.ToString();
        totalWonCoinsStat.Init(wonCoins);

        string spentCoins = statistics.TotalSpentCoins.ToString();
        totalSpentCoinsStat.Init(spentCoins);

        string points = statistics.TotalPoints.ToString();
        totalPointsStat.Init(points);
    }
}
