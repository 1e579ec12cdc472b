/*
 * Handles the login screen. It starts a Facebook, custom or guest login and reacts to login,
 * user-data and statistics results from PlayFab wrappers. Two flags track whether user data and
 * statistics are finished, and NextScene loads the menu only when both are set. Failures branch on
 * the logged user's status: they can retry another way, open the password panel or show a message.
 * Handlers are attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UILoginController : MonoBehaviour
{
	[Header ("Panels")]
	public UIPanelLogin customLoginPanel;
	public UIPanelRegister customRegisterPanel;
	public UIPanelRecovery customRecoveryPanel;
	public UIPanelPassword facebookPasswordPanel;

	[Header ("Message system")]
	public UILoginMessages messageSystem;

	/// <summary>
	/// Static, yet replaced with new instances on every Awake.
	/// </summary>
	public static PlayfabLogin playfabLogin;
	public static PlayfabUser playfabUser;
	public static PlayfabLeaderboards playfabLeaderboards;

	/// <summary>
	/// Both flags must be true before NextScene leaves for the menu.
	/// </summary>
	bool userRequestsDone;
	bool leaderboardsRequestDone;

	void Awake ()
	{
		playfabLogin = new PlayfabLogin(false);
		playfabUser = new PlayfabUser(false);
		playfabLeaderboards = new PlayfabLeaderboards(false);
	}

	void OnEnable ()
	{
		playfabLogin.OnLoginFail += HandleOnLoginFail;
		playfabLogin.OnLoginSuccess += HandleOnLoginSuccess;
		playfabLogin.OnRecoverySuccess += HandleOnRecoverySuccess;

		playfabUser.OnUserDataFail += HandleOnUserDataFail;
		playfabUser.OnUserDataSuccess += HandleOnUserDataSuccess;

		playfabLeaderboards.OnRetrieveStatisticsFail += HandleOnRetrieveStatisticsFail;
		playfabLeaderboards.OnRetrieveStatisticsSuccess += HandleOnRetrieveStatisticsSuccess;
	}

	void OnDisable ()
	{
		playfabLogin.OnLoginFail -= HandleOnLoginFail;
		playfabLogin.OnLoginSuccess -= HandleOnLoginSuccess;
		playfabLogin.OnRecoverySuccess -= HandleOnRecoverySuccess;

		playfabUser.OnUserDataFail -= HandleOnUserDataFail;
		playfabUser.OnUserDataSuccess -= HandleOnUserDataSuccess;

		playfabLeaderboards.OnRetrieveStatisticsFail -= HandleOnRetrieveStatisticsFail;
		playfabLeaderboards.OnRetrieveStatisticsSuccess -= HandleOnRetrieveStatisticsSuccess;
	}

	void HandleOnLoginFail (string msg)
	{
		TFUtils.TFLog ("Login failed");

		// The status picks the recovery path. A pending existing-account check fetches user data.
		// A Facebook account to create retries Facebook login with true. A pending Facebook link
		// asks for a password, or shows the message if that panel is already open.
		switch (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status) {
		case UserStatus.PendingCheckExistingAccount:
			playfabUser.RetrieveUserData ();
			break;
		case UserStatus.CreateFacebookAccount:
			playfabLogin.FacebookLogin (true);
			break;
		case UserStatus.LinkFacebookAccount:
			if (facebookPasswordPanel.IsActive ()) {
				messageSystem.ShowCustomMessage (msg);
			} else {
				facebookPasswordPanel.Show ();
			}
			break;
		default:
			messageSystem.ShowCustomMessage (msg);
			break;
		}
	}

	void HandleOnLoginSuccess (bool retrieveUserData)
	{
		TFUtils.TFLog ("Login succeeded");

		// With retrieveUserData false, no request is made and the user-data success path runs
		// directly.
		if (retrieveUserData) {
			userRequestsDone = false;
			playfabUser.RetrieveUserData ();

			// Only premium accounts will retrieve statistics
			LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
			// Statistics are fetched only when ProfileVersion is at least 2 and the account is
			// premium. Otherwise that flag is marked done, but NextScene still waits for user
			// data.
			if (user.ProfileVersion >= 2 && user.IsPremiumAccount ()) {
				leaderboardsRequestDone = false;
				playfabLeaderboards.RetrieveUserStatistics ();
			} else {
				leaderboardsRequestDone = true;
				NextScene ();
			}
		} else {
			HandleOnUserDataSuccess ();
		}

	}

	void HandleOnRecoverySuccess ()
	{
		TFUtils.TFLog ("Recovery succeeded");

		messageSystem.ShowRecoverySuccessMessage ();
	}

	void HandleOnUserDataFail (string msg)
	{
		TFUtils.TFLog ("User data failed");

		// During an existing-account check, a user-data failure triggers a custom login with the
		// stored email, a random six-digit number as the password and false.
		if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status == UserStatus.PendingCheckExistingAccount) {
			playfabLogin.CustomLogin (
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Email,
				UnityEngine.Random.Range (100000, 999999).ToString (),
				false
			);
		} else {
			messageSystem.ShowCustomMessage (msg);
		}
	}

	void HandleOnUserDataSuccess ()
	{
		TFUtils.TFLog ("User data succeeded -> " + TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);

		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;

		if (user.LoginMethod == LoginMethod.Facebook) {
			// Facebook users get their avatar and display name pushed to their profile through a
			// separate PlayfabUser built with true.
			new PlayfabUser (true).UpdateUserProfile (user.AvatarName, user.DisplayName);
		}
			
		userRequestsDone = true;
		NextScene ();
	}

	/// <summary>
	/// A statistics failure still counts as done, so it never blocks reaching the menu.
	/// </summary>
	void HandleOnRetrieveStatisticsFail ()
	{
		TFUtils.TFLog ("Statistics data failed");

		leaderboardsRequestDone = true;
		NextScene ();
	}

	void HandleOnRetrieveStatisticsSuccess (int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games)
	{
		TFUtils.TFLog ("Statistics data success");

		leaderboardsRequestDone = true;
		// This if guards only the Init line below it, and NextScene runs in either case.
		if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.ProfileVersion >= 2)
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Init (totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games);
		NextScene ();
	}

	public void OnFacebookLoginButtonClicked ()
	{
		leaderboardsRequestDone = false;
		playfabLogin.FacebookLogin (false);
	}

	public void OnCustomLoginButtonClicked ()
	{
		leaderboardsRequestDone = false;
		customLoginPanel.Show ();
	}

	public void OnCustomRegisterButtonClicked ()
	{
		// Registration starts with statistics marked done, while the other buttons clear the flag.
		leaderboardsRequestDone = true;
		customRegisterPanel.Show ();
		customLoginPanel.Hide ();
	}

	public void OnCustomRecoveryButtonClicked ()
	{
		leaderboardsRequestDone = false;
		customRecoveryPanel.Show ();
		customLoginPanel.Hide ();
	}

	public void OnGuestLoginButtonClicked ()
	{
		leaderboardsRequestDone = false;
		playfabLogin.GuestLogin (true);
	}

	void NextScene ()
	{
		if (userRequestsDone && leaderboardsRequestDone) {
			SceneNavigator.LoadScene (SceneNavigator.Scenes.menu);
		}
	}
}
