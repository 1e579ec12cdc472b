/*
 * Builds the end-of-match screen from the last game's ranking: Start finds the local player, fills
 * the podium avatars and prize coins, grants experience and animates the XP slider, then sends
 * statistics and coin rewards to Playfab and awards achievements. Setup must run first because it
 * sets locPlayer, which every later lookup compares against by reference. SetupExperience calls
 * Experience.EndMatch before UpdateStatistics, which reads the already-raised experience total.
 * Playfab and Facebook results come back through events that are subscribed only while the
 * component is enabled. Guests skip Playfab; their handlers are called directly so the local state
 * still updates.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class UIEndgameController : MonoBehaviour 
{
	[Header("Experience")]
	public Text newXP;
	public Text totalXP;
	public Text xpPanel;
	public Text levelIndicator;
	public Slider xpSlider;
	
	[Header("Avatars")]
	public UIEndGameAvatar[] avatars;
	public Sprite defaultAvatar;
	
	[Header("Others")]
	public UIThreeButtons buttons;
	public UIGameMessages messages;
	
	[Range(1, 10)]
	public int growSliderSpeed = 1;
	/// <summary>
	/// Ranking of the finished match, with index 0 as first place; set in Start and again by Setup.
	/// </summary>
	private List<PlayerStats> players;
	/// <summary>
	/// Local player's entry in players; all position and prize checks compare entries against it by
	/// reference.
	/// </summary>
	private PlayerStats     locPlayer;
	private Experience      experience;

	/// <summary>
	/// XP value currently shown by the slider; Update raises it step by step toward the real total.
	/// </summary>
	private int tempExperience;
	private bool isXPgrowing;
	
	//Languages
	private string completedMatch;
	private string firstPrize;
	private string secondPrize;
	private string thirdPrize;
	private string shortGame;
	private string mediumGame;
	private string longGame;

	//Facebook Share
	private string shareTitle;
	private string shareContent;

	//Playfab
	private PlayfabLeaderboards playfabLeaderboards;
	private PlayfabEconomy playfabEconomy;

	#region initialization
	//---------- INITIALIZATION ----------
	private void Awake()
	{
		isXPgrowing = false;
		// Both Playfab helpers are built here so that OnEnable, which runs after Awake, can
		// subscribe to their events.
		playfabLeaderboards = new PlayfabLeaderboards(true);
		playfabEconomy = new PlayfabEconomy(true);
	}
	private void OnEnable()
	{
		playfabLeaderboards.OnUpdateStatisticsSuccess += HandleUpdateStatisticsSuccess;
		playfabLeaderboards.OnUpdateStatisticsFail += HandleUpdateStatisticsFail;
				
		playfabEconomy.OnVirtualCurrencyOperationSuccess += HandleVirtualCurrencyOperationSuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail += HandleVirtualCurrencyOperationFail;

		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareSuccess += HandleShareOnFacebookSuccess;
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareFail += HandleShareOnFacebookFail;
	}
	private void OnDisable()
	{
		playfabLeaderboards.OnUpdateStatisticsSuccess -= HandleUpdateStatisticsSuccess;
		playfabLeaderboards.OnUpdateStatisticsFail -= HandleUpdateStatisticsFail;
		
		playfabEconomy.OnVirtualCurrencyOperationSuccess -= HandleVirtualCurrencyOperationSuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail -= HandleVirtualCurrencyOperationFail;
		
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareSuccess -= HandleShareOnFacebookSuccess;
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareFail -= HandleShareOnFacebookFail;
	}
	private void Start()
	{
		//Start Languages
		LanguageManager languageManager = LanguageManager.Instance;
		// Subscribed before ChangeLanguage is called so that a change event raised by that call
		// reaches OnChangeLanguage and fills the localized strings used later by GetXPpanelMessage
		// and ShareScore.
		languageManager.OnChangeLanguage += OnChangeLanguage;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		players = TFMonoBehaviourSingleton<GlobalState>.Instance.LastGamePlayerRanking;
		PlayerStats player = null;
		// No break, so if several entries are flagged LocalPlayer, the last one wins.
		foreach( PlayerStats stats in players )
		{
			if( stats != null && stats.LocalPlayer )
			{
				player = stats;
			}
		}
		Setup( players, player );

		int localPlayerPos = GetLocalPlayerPosition( players );
		// GetLocalPlayerPosition is 1-based and returns int.MaxValue when the player is absent, so
		// only real podium places turn on sharing.
		bool localPlayerHasPodiumPos = (localPlayerPos == 1) || (localPlayerPos == 2) || (localPlayerPos == 3);
		buttons.activeFacebookShare(localPlayerHasPodiumPos);

		SetupExperience();

		// Must follow SetupExperience, because UpdateStatistics sends the experience total that
		// EndMatch has already updated.
		UpdateStatistics();
		UpdateEconomy(false);

		//Checking achievements
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.Rookie );
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame())
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.CloseEncounter );
		else if( TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePrivateGame() )
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.Exclusive );

		// Counts stored games that did not end in the top 3; a gap of 10 or more earns the
		// achievement.
		if( ( TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.TotalGames - TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Top3Games ) >= 10 )
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.IKnowThatFeelBro );
	}
	private void OnDestroy()
	{
		if(LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}
	#endregion

	/// <summary>
	/// Animates the slider one step per frame. Example: slider at 90, total 130, max 100, speed 5
	/// gives 90, 95, 100. At 100 LevelUp reloads the bounds for the new level, and the climb then
	/// goes on to 130, where it is clamped and stops.
	/// </summary>
	private void Update()
	{
		// Refills experience if Update runs before SetupExperience has set it.
		if (experience == null)
			experience = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Experience;
		
		int totalXPvalue = experience.ExperiencePoints;
		
		if (isXPgrowing && tempExperience < totalXPvalue)
		{
			// Hitting the top of the current level's range means the animation has crossed a level
			// boundary.
			if (tempExperience >= xpSlider.maxValue)
				LevelUp();
			
			xpSlider.value = tempExperience;
			tempExperience += growSliderSpeed;
			
			// Clamps the last step so a large growSliderSpeed never shows more XP than the real
			// total.
			if (tempExperience >= totalXPvalue)
			{
				tempExperience = totalXPvalue;
				isXPgrowing = false;
				xpSlider.value = tempExperience;
			}
			
			totalXP.text = tempExperience + " / " + xpSlider.maxValue;
		}
	}
	


	/// <summary>
	/// Fills one avatar slot per ranked player, up to whichever is shorter, the avatars array or
	/// the list. Each slot gets the avatar sprite, or defaultAvatar when it has none, plus
	/// nickname, level, score and coin prize. Places 1 to 3 get the first, second and third
	/// rewards, and every later place shows "0". The rewarded-video button is turned on only when
	/// the local player is in the top 3 of an online public game.
	/// </summary>
	public void Setup( List<PlayerStats> playerTierList, PlayerStats localPlayer )
	{
		locPlayer = localPlayer;
		
		bool localPlayerIsInTop3 = false;
		
		if(playerTierList != null)
		{
			players = playerTierList;
			
			//Load avatars
			int playerIndex = 0;
			foreach(UIEndGameAvatar uiAvatar in avatars)
			{
				if(playerIndex >= players.Count)
					break;
				try
				{
					Sprite sprite = players[playerIndex].Avatar;
					if(sprite != null)
						uiAvatar.avatar.sprite = sprite;
					else				
						uiAvatar.avatar.sprite = defaultAvatar;
					
					uiAvatar.nickname.text = players[playerIndex].Nickname;
					uiAvatar.level.text = players[playerIndex].Level.ToString();
					uiAvatar.points.text = players[playerIndex].Score.ToString();
					
					int playersCount = playerTierList.Count;
					int first, second, third;
					// The reward split depends on the amount paid and on the size of this ranking
					// list, and it is recomputed for each slot.
					Rewards.CalculateReward(TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount, playersCount, out first, out second, out third);

					switch(playerIndex)
					{
					case 0:
						uiAvatar.coins.text = first.ToString();
						break;
					case 1:
						uiAvatar.coins.text = second.ToString();
						break;
					case 2:
						uiAvatar.coins.text = third.ToString();
						break;
					default:
						uiAvatar.coins.text = "0";
						break;
					}
					
					if(playerIndex < 3 && players[playerIndex] == localPlayer)
					{
						localPlayerIsInTop3 = true;
					}
				}
				catch(System.NullReferenceException e)
				{
					TFUtils.TFLogWarning("NON LOADED PLAYERS");
					TFUtils.TFLogWarning("Exeption: " + e);
				}
				
				playerIndex++;
			}
		}
		else
		{
			TFUtils.TFLogError("playerTierList is null");
		}
		
		if(buttons != null)
		{
			bool gameHasRewardedAd = TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePublicGame();
			buttons.activeVideoMultiplier( localPlayerIsInTop3 && gameHasRewardedAd );
		}
		else
		{
			TFUtils.TFLogError("Three buttons is null");
		}
	}
	
	
	/// <summary>
	/// Returns the coins won by locPlayer, or 0 when it is not in the top 3 or the ranking has
	/// fewer than 3 entries. Here the split uses GlobalState.NumberOfPlayers rather than the list
	/// length.
	/// </summary>
	private int GetLocalPlayerPrize( List<PlayerStats> ranking)
	{
		if( ranking != null && ranking.Count >= 3)
		{
			int first, second, third;
			Rewards.CalculateReward(TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount, TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers, out first, out second, out third);

			if( ranking[0] == locPlayer )
			{
				TFUtils.TFLog("LocalPlayer 1st");
				return first;
			}
			else if( ranking[1] == locPlayer )
			{
				TFUtils.TFLog("LocalPlayer 2nd");
				return second;
			}
			else if( ranking[2] == locPlayer )
			{
				TFUtils.TFLog("LocalPlayer 3rd");
				return third;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the 1-based place of locPlayer. The index is incremented after the match, so a hit
	/// at index 1 returns 2. A null or empty ranking, or a missing player, returns int.MaxValue.
	/// </summary>
	private int GetLocalPlayerPosition(List<PlayerStats> ranking)
	{
		bool found = false;
		int index = 0;

		if( ranking != null && ranking.Count >= 1)
		{
			while( !found && index < ranking.Count )
			{
				if( ranking[index] == locPlayer )
				{
					TFUtils.TFLog("LocalPlayer position: " + (index+1) );
					found = true;
				}
				index++;
			}
		}

		if( found )
			return index;
		else
			return int.MaxValue; //Helps us return a not-0 number that also is not 1,2 or 3
	}

	/// <summary>
	/// Reads the XP total before EndMatch so the slider starts at the previous value, then lets
	/// EndMatch apply this match and saves the user. Update later animates from the old total to
	/// the new one.
	/// </summary>
	public void SetupExperience()
	{
		experience = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Experience;
		tempExperience = experience.ExperiencePoints;
		xpSlider.value = tempExperience;
		
		SetupSlider();
		
		// Without a titleId, a fixed second-place-of-five short game is recorded instead of the
		// real result.
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.titleId != null)
		{
			experience.EndMatch(players.IndexOf(locPlayer), TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers, TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength, false, false);
		}
		else
		{
			TFUtils.TFLogWarning("ATENTION: Experience data is faked");
			experience.EndMatch(1, 5, Game.EGameLength.Short, false, false);
		}
		
		PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
		
		newXP.text = experience.NewExperiencePoints + " XP";
		xpPanel.text = GetXPpanelMessage();
		
		levelIndicator.text = experience.Level.ToString();
	}
	/// <summary>
	/// Sets the slider range to the XP bounds of the current level and restarts the growth
	/// animation, which Update stops once it reaches the total.
	/// </summary>
	private void SetupSlider()
	{
		int ExperienceCurrentLevel, ExperienceNextLevel;
		experience.GetExperiencesForBar(experience.Level, out ExperienceCurrentLevel, out ExperienceNextLevel);
		
		xpSlider.minValue = ExperienceCurrentLevel;
		xpSlider.maxValue = ExperienceNextLevel;
		
		isXPgrowing = true;
	}
	
	/// <summary>
	/// Runs from Update each time the animation reaches the top of a level. It shows the level now
	/// stored in Experience, loads that level's slider range, and grants every level achievement
	/// whose threshold is reached.
	/// </summary>
	private void LevelUp() 
	{
		int level = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Experience.Level;
		levelIndicator.text = level.ToString();
		SetupSlider();
		
		if(level >= 5)
		{
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.GiveMeFive);
		}
		if(level >= 10)
		{
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Bigwig);
		}
		if(level >= 20)
		{
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.IHaveThePower);
		}
		if(level >= 50)
		{
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Torpedo);
		}
		if(level >= 99)
		{
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Demigod);
		}
	}
	
	//Nell'array index: 0 è first, 1 è second, 2 è third
	private string GetXPpanelMessage()
	{
		Experience experience = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Experience;
		string message = string.Empty;
		
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.titleId != null)
		{
			if(players.IndexOf(locPlayer) < 3)
			{
				switch(players.IndexOf(locPlayer))
				{
				case 0:
					message += firstPrize + ": <b>" + experience.FirstExperience * TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers + " XP</b>\n";
					break;
				case 1:
					message += secondPrize + ": <b>" + experience.SecondExperience * TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers + " XP</b>\n";
					break;
				case 2:
					message += thirdPrize + ": <b>" + experience.ThirdExperience * TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers + " XP</b>\n";
					break;
				}
				TFUtils.TFLog("[GetXPpanelMessage] GameLength = " + TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength.ToString());
				switch(TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength)
				{
				case Game.EGameLength.Short:
					message += shortGame + ": <b>" + (int)Experience.GameLenght.SHORT + " XP</b>";
					break;
				case Game.EGameLength.Medium:
					message += mediumGame + ": <b>" + (int)Experience.GameLenght.MEDIUM + " XP</b>";
					break;
				case Game.EGameLength.Long:
					message += longGame + ": <b>" + (int)Experience.GameLenght.LONG + " XP</b>";
					break;
				}
				TFUtils.TFLog("[GetXPpanelMessage] GameLength = " + TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength.ToString());
			}
			else //No win
			{
				message += completedMatch + ": <b>" + experience.NoWinExperience + " XP</b>";
			}
		}
		else //If the game is FAKE (Editor)
		{
			message += "FAKE \n";
			message += "First  prize: " + experience.SecondExperience * 5 + " XP\n";
			message += "Fake game: " + 5 + " XP\n";
		}
		
		return message;
	}
	
	
	#region other things
    //---------- PRIVATE METHODS ----------

	public void OnWatchRewardedVideoClicked()
	{
		// ShowRewardedAd reports at once whether an ad could be started; the result callback comes
		// later.
		bool couldShowAnAd = TFMonoBehaviourSingleton<AdsManager>.Instance.ShowRewardedAd(HandleShowVideoResult);
		if(!couldShowAnAd) //No ad 
		{
			messages.ShowAdUnavailableErrorMessage();
		}
	}
	private void HandleShowVideoResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			TFUtils.TFLog("The ad was successfully shown.");
			// A fully watched video grants the local player's prize a second time, since
			// UpdateEconomy(false) recomputes it from the ranking.
			UpdateEconomy(false);
			buttons.activeVideoMultiplier(false); //Only allow to use it once at the end of the match
			break;
			
		case ShowResult.Skipped:
			TFUtils.TFLog("The ad was skipped before reaching the end.");
			break;
			
		case ShowResult.Failed:
			TFUtils.TFLogError("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// Shared success path for Playfab and for guests. The balance passed in replaces the stored
	/// one rather than being added to it.
	/// </summary>
	private void HandleVirtualCurrencyOperationSuccess(int amount, int balance, bool consumable)
	{
		TFUtils.TFLog("Coins have been added/substracted (amount=" + amount + ")");
		
		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
		user.Inventory.VirtualCurrencyBalance = balance;
		PersistenceManager.SaveLoggedUser(user);

		//Don't send a message if the reward is 0 (e.g. player finished fourth in a 5 player match and therefore doesn't get any reward)
		//Note that the normal reward message is only one, so we don't need to differentiate between different coin amounts
		if(amount > 0) messages.ShowCoinsMessage(amount); 
	}
	private void HandleVirtualCurrencyOperationFail(string msg)
	{
		TFUtils.TFLog("Error adding coins to user");
		
		//Avoid showing "coins added" message and show default error instead
		messages.PlayfabSyncFailMessage();
	}

	/// <summary>
	/// Adds this match to the stored totals (games, wins, podiums, time played, points) and sends
	/// them to Playfab. The per-match achievements are checked along the way.
	/// </summary>
	private void UpdateStatistics()
	{
		bool localPlayerHasWon = LocalPlayerHasWon( players );

		//Checking achievements
		if( localPlayerHasWon && TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers == 8 && ( TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame() || TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePrivateGame() ) )
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.KingOfTheHill );

		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
		//Guests don't have stats, so don't update Playfab nor local in that case
		if(!UserIsGuest() && user != null)
		{
			Statistics stats = user.Statistics;
			
			//TotalTime updated here because gameplayTime (in UIGameplayController) depends on SceneNavigation.currentScene,
			//which in Endgame scene is already set to be menu, so we cannot reuse it here.
			//Maybe it could, but then I'd have to call stats.TotalTime outside of this,
			//So it's just a matter of leaving main things of the matter inside the same method
			int totalTimePlayed = (int)(DateTime.Now - TFMonoBehaviourSingleton<GlobalState>.Instance.GameplayInitialTime).TotalSeconds;
			// Example: 89,000 stored seconds plus 1,000 played gives 90,000, which is 25 whole
			// hours and earns DayOfCards and ConstantPlayer.
			int totalTime = stats.TotalTime + totalTimePlayed;
			
			//Checking achievements
			int hours = totalTime / 3600;
			if( hours > 100 )
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.DoYouPlayAnythingElse );
			if( hours > 24 )
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.DayOfCards );
			if( hours > 5 )
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.ConstantPlayer );
			
			int totalGames = stats.TotalGames + 1;
			int wonGames = stats.WonGames + (localPlayerHasWon ? 1 : 0);
			int top3Games = stats.Top3Games + ( LocalPlayerHasPodium( players ) ? 1 : 0 );

			//Checking achievements
			if( wonGames >= 3)
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.HatTrick );
			if( wonGames >= 10)
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.GreatPlayer );
			if( wonGames >= 50 )
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.MasterOfCards );
			if( wonGames >= 100 )
				TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.TheChosenOne );
	
			TFUtils.TFLog("Won games: " + wonGames );
			TFUtils.TFLog("Previous experience: " + stats.Experience.ExperiencePoints );
			// gameXP is only logged; the value sent is the total that EndMatch has already raised.
			int gameXP = stats.Experience.CalculateWonXP(players.IndexOf(locPlayer), TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers, TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength, false, false);
			int experiencePoints = stats.Experience.ExperiencePoints; //Already updated after "Experience.EndMatch()"
			TFUtils.TFLog("Later experience: " + experiencePoints );
			TFUtils.TFLog("Won points: " + gameXP );
			TFUtils.TFLog("stats.TotalPoints: " + stats.TotalPoints );
			TFUtils.TFLog("locPlayer.Score: " + locPlayer.Score );

			int totalPoints = stats.TotalPoints + locPlayer.Score;
			// TotalPoints is stored locally right away, while the other totals are sent but are
			// changed locally only by GameFinished in the success handler.
			stats.TotalPoints = totalPoints;

			TFUtils.TFLog("totalPoints: " + totalPoints );

			playfabLeaderboards.UpdateStatistics(totalGames, wonGames, totalTime, experiencePoints, totalPoints, top3Games);
		}
		else
		{
			HandleUpdateStatisticsSuccess();
		}
	}
	
	/// <summary>
	/// Uploads economy to Playfab if necessary
	/// </summary>
	/// <param name="sharingScore">Whether we are sharing score via Facebook and only want to upload the coins for that</param>
	public void UpdateEconomy(bool sharingScore)
	{
		// Coin rewards for the match only go to online public games. Local and private games
		// return early, while a Facebook share grants shareScoreCoins in any mode. An amount of 0
		// sends nothing.
		int amount = 0;
		if(sharingScore)
		{
			amount = TFMonoBehaviourSingleton<GlobalState>.Instance.shareScoreCoins;
		}
		else
		{
			if(TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame() || TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePrivateGame())
			{
				return;
			}
		
			amount = GetLocalPlayerPrize(players);
			TFUtils.TFLog("GetLocalPlayerPrize: " + amount);
		}
		
		if(amount > 0)
		{
			if (!UserIsGuest())
			{
				TFUtils.TFLog("sync economy with playfab if necessary: is not guest");
				playfabEconomy.AddUserVirtualCurrency(amount);
			}
			else // Directly add the currency
			{
				TFUtils.TFLog("sync economy with playfab if necessary: is guest");
				
				// Guests have no Playfab account, so the new balance is computed locally and
				// passed straight to the success handler.
				HandleVirtualCurrencyOperationSuccess(
					amount, 
					TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance + amount,
					true);
			}
		}
	}
	
	/// <summary>
	/// A missing LoggedUser also counts as a guest.
	/// </summary>
	private bool UserIsGuest()
	{
		bool isGuest = true;
		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
		if(user != null)
		{
			isGuest = (user.LoginMethod == LoginMethod.Guest);
		}
		return isGuest;
	}

	public void GoToMenu()
	{
		TFMonoBehaviourSingleton<AdsManager>.Instance.ShowNormalAd(false);
		SceneNavigator.LoadScene(SceneNavigator.Scenes.menu);
	}
	
	// Share Score On Facebook
	public void ShareScore()
	{
		// The shared text ends with the player's 1-based place from GetLocalPlayerPosition.
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.ShareContent(shareTitle, shareContent + " " + GetLocalPlayerPosition( players ) + "!" , false, false);
	}
	
	private void HandleShareOnFacebookSuccess()
	{
		TFUtils.TFLog("Content shared on Facebook successfully.");
		UpdateEconomy(true);
	}
	
	private void HandleShareOnFacebookFail()
	{
		TFUtils.TFLog("Content not chared on Facebook.");
	}

	/// <summary>
	/// Called after Playfab accepts the statistics, or directly for guests. It records the match in
	/// the local Statistics using time measured again from GameplayInitialTime, then saves.
	/// </summary>
	private void HandleUpdateStatisticsSuccess()
	{
		TFUtils.TFLog("User stats updated");
		
		//Update locally
		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
		bool localPlayerHasWon = LocalPlayerHasWon( players );
		int totalTimePlayed = (int)(System.DateTime.Now - TFMonoBehaviourSingleton<GlobalState>.Instance.GameplayInitialTime).TotalSeconds;
		user.Statistics.GameFinished(localPlayerHasWon, totalTimePlayed);
		
		PersistenceManager.SaveLoggedUser(user); //Since we have changed quite some things!
	}
	
	private void HandleUpdateStatisticsFail()
	{
		TFUtils.TFLog("Error updating user statistics");
		
		//Avoid showing "coins added" message and show default error instead
		messages.PlayfabSyncFailMessage();
	}
	
	/// <summary>
	/// True only when locPlayer is the first entry; an empty or null ranking gives false.
	/// </summary>
	private bool LocalPlayerHasWon(List<PlayerStats> ranking)
	{
		bool playerHasWon = false;
		if(ranking != null && ranking.Count > 0)
		{
			playerHasWon = ranking[0] == locPlayer;
		}
		return playerHasWon;
	}

	private bool LocalPlayerHasPodium(List<PlayerStats> ranking)
	{
		bool playerHasPodium = false;
		if(ranking != null && ranking.Count >= 3)
		{
			playerHasPodium = ranking[0] == locPlayer || ranking[1] == locPlayer || ranking[2] == locPlayer;
		}
		return playerHasPodium;
	}

	/// <summary>
	/// Refreshes every localized string this screen uses whenever the language changes.
	/// </summary>
	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		completedMatch = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.completedMatch");
		firstPrize = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.firstPrize");
		secondPrize = thisLanguageManager.GetTextValue ("ptg.Endgamecontroller.secondPrize");
		thirdPrize = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.thirdPrize");
		shortGame = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.shortGame");
		mediumGame = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.mediumGame");
		longGame = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.longGame");
		shareTitle = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.shareTitle");
		shareContent = thisLanguageManager.GetTextValue("ptg.Endgamecontroller.shareContent");
	}
	#endregion
}
