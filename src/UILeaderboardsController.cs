/*
 * Drives a leaderboard screen for three statistics: experience, total points and won games. Start
 * binds each panel to a statistic key and fires six requests, a global list and an
 * around-the-player list per statistic. The success and fail callbacks each use up one of the six
 * pending slots. When the last one answers, the container appears with the experience panel on
 * top. The Show methods switch the visible panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILeaderboardsController : MonoBehaviour
{
	public GameObject leaderboardsCointainer;

	public UILeaderboardPanel experienceLeaderboardPanel;
	public UILeaderboardPanel totalPointsLeaderboardPanel;
	public UILeaderboardPanel wonGamesLeaderboardPanel;

	/// <summary>
	/// Its events are hooked in OnEnable and unhooked in OnDisable, so results only reach this
	/// screen while it is enabled.
	/// </summary>
	PlayfabLeaderboards playfabLeaderboards;

	/// <summary>
	/// Counts responses still awaited; it must equal the number of requests made in Start.
	/// </summary>
	int pendingRequests;

	void Awake ()
	{
		SmartLocalization.LanguageManager manager = SmartLocalization.LanguageManager.Instance;
		manager.ChangeLanguage (TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		playfabLeaderboards = new PlayfabLeaderboards (false);
	}

	void OnEnable ()
	{
		playfabLeaderboards.OnLeaderboardSuccess += HandleLeaderboardSuccess;
		playfabLeaderboards.OnLeaderboardFail += HandleLeaderboardFail;
	}

	void OnDisable ()
	{
		playfabLeaderboards.OnLeaderboardSuccess -= HandleLeaderboardSuccess;
		playfabLeaderboards.OnLeaderboardFail -= HandleLeaderboardFail;
	}

	void Start ()
	{
		// Kept hidden until all six responses arrive, so half-filled panels are never shown.
		leaderboardsCointainer.SetActive (false);
		pendingRequests = 6;

		experienceLeaderboardPanel.Init (PlayfabManager.statisticsDataKeys [3]);
		totalPointsLeaderboardPanel.Init (PlayfabManager.statisticsDataKeys [4]);
		wonGamesLeaderboardPanel.Init (PlayfabManager.statisticsDataKeys [1]);

		playfabLeaderboards.GetGlobalTotalPointsLeaderboard ();
		playfabLeaderboards.GetAroundTotalPointsLeaderboard ();
		playfabLeaderboards.GetGlobalExperienceLeaderboard ();
		playfabLeaderboards.GetAroundExperienceLeaderboard ();
		playfabLeaderboards.GetGlobalWonGamesLeaderboard ();
		playfabLeaderboards.GetAroundWonGamesLeaderboard ();
	}

	/// <summary>
	/// A failure still counts as a response. For example, one failure and five successes still
	/// bring the counter from 6 to 0 and reveal the screen.
	/// </summary>
	void HandleLeaderboardFail (string statisticName, bool isGlobalLeaderboard)
	{
		TFUtils.TFLogError ("Error when retrieving " + (isGlobalLeaderboard ? "global" : "local") + " leaderboard of '" + statisticName + "'");

		ShowLeaderboards ();
	}

	void HandleLeaderboardSuccess (string statisticName, bool isGlobalLeaderboard, List<PlayFab.ClientModels.PlayerLeaderboardEntry> leaderboard)
	{
		TFUtils.TFLog ("Retrieving " + (isGlobalLeaderboard ? "global" : "local") + " leaderboard of '" + statisticName + "' succeeded");

		// The statistic name is matched against each panel's StatName set in Start. A name
		// matching no panel updates nothing but is still counted below.
		if (statisticName.Equals (experienceLeaderboardPanel.StatName)) {
			UpdateLeaderboardPanel (experienceLeaderboardPanel, isGlobalLeaderboard, leaderboard);
		} else if (statisticName.Equals (totalPointsLeaderboardPanel.StatName)) {
			UpdateLeaderboardPanel (totalPointsLeaderboardPanel, isGlobalLeaderboard, leaderboard);
		} else if (statisticName.Equals (wonGamesLeaderboardPanel.StatName)) {
			UpdateLeaderboardPanel (wonGamesLeaderboardPanel, isGlobalLeaderboard, leaderboard);
		}

		ShowLeaderboards ();
	}

	/// <summary>
	/// The flag picks the list: global results fill the global section, and the rest fill the
	/// around-the-player section.
	/// </summary>
	void UpdateLeaderboardPanel (UILeaderboardPanel leaderboardPanel, bool isGlobalLeaderboard, List<PlayFab.ClientModels.PlayerLeaderboardEntry> leaderboard)
	{
		if (isGlobalLeaderboard) {
			leaderboardPanel.PopulateGlobalLeaderboard (leaderboard);
		} else {
			leaderboardPanel.PopulateAroundLeaderboard (leaderboard);
		}
	}

	/// <summary>
	/// Only the call that brings the counter to exactly zero shows the container, so later extra
	/// callbacks would not show it again.
	/// </summary>
	void ShowLeaderboards ()
	{
		pendingRequests--;
		if (pendingRequests == 0) {
			leaderboardsCointainer.SetActive (true);
			ShowExperienceLeaderboard ();
		}
	}

	public void GoToMenu ()
	{
		SceneNavigator.LoadSceneNoAnimation (SceneNavigator.Scenes.menu);
	}

	public void ShowExperienceLeaderboard ()
	{
		experienceLeaderboardPanel.Show ();
		totalPointsLeaderboardPanel.Hide ();
		wonGamesLeaderboardPanel.Hide ();
	}

	public void ShowTotalPointsLeaderboard ()
	{
		experienceLeaderboardPanel.Hide ();
		totalPointsLeaderboardPanel.Show ();
		wonGamesLeaderboardPanel.Hide ();
	}

	public void ShowWonGamesLeaderboard ()
	{
		experienceLeaderboardPanel.Hide ();
		totalPointsLeaderboardPanel.Hide ();
		wonGamesLeaderboardPanel.Show ();
	}
}
