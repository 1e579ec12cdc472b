/*
 * Runs the profile screen: the left bar shows the logged user's avatar, name, coin balance and
 * level, and the right side switches between statistics, achievements and the avatar, deck and
 * background pickers. EditProfile alternates between opening the pickers and saving through
 * SaveChanges, which writes changed choices to the user and GlobalState, persists them, refreshes
 * the views and, for premium accounts, sends avatar and name to PlayfabUser. OnEnable subscribes
 * to language, balance and PlayFab events and OnDisable removes the same handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIPanelProfile : UIPanel {
	[Header("Left bar")]
	public Image avatarImage;
	public Text nicknameText;
	public Text nicknameButtonText;
	public InputField displayNameField;
	public Text balanceText;
	public GameObject editProfileButton;
	public Text levelIndicator;
	public Button addCoinsbutton;
	public Image addCoinsbuttonIcon;
	public Text toInviteTxt;
	public Text usernameLabel;
	public Toggle statsToggle;
	public Toggle customizeToggle;
	public Toggle	achievementsToggle;
	public UIMenuAvatar menuAvatar;

	[Header("Right bar")]
	public UIPanelStatistics statisticsPanel;
	public UIPanelAvatars avatarsPanel;
	public UIPanelDecks decksPanel;
	public UIPanelBackgrounds backgroundsPanel;
	public UIPanelAchievements achievementsPanel;
	public GameObject experienceContainer;
	public Slider xpSlider;
	public Text currentXP;
	public Text nextLevelXP;
	public GameObject optionsBar;
	public Toggle avatarsToggle;
	public Toggle decksToggle;
	public Toggle backgroundsToggle;

	[Header("Message system")]
	public UIMenuMessages messageSystem;

	bool editingProfile;
	PlayfabUser playfabUser;
	Experience experience;
	string usernameTitle;

	/// <summary>
	/// Subscribing before ChangeLanguage lets a language event raised by it fill usernameTitle,
	/// which the premium branch below puts in front of the username.
	/// </summary>
	void OnEnable () {
		LanguageManager tmpLanguageManager;
		tmpLanguageManager = LanguageManager.Instance;
		tmpLanguageManager.OnChangeLanguage += OnChangeLanguage;
		tmpLanguageManager.ChangeLanguage( TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage );

		// Starting outside edit mode means the first EditProfile call opens the pickers instead of
		// saving.
		editingProfile = false;
		ShowStatisticsPanel();
		InitLeftBar();

		if(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount()) {
			// The PlayfabUser is created once and kept; handlers are added on every enable and
			// removed in OnDisable so they do not pile up.
			if(playfabUser == null) playfabUser = new PlayfabUser(false);
			playfabUser.OnUserDataSuccess += HandleOnUserDataSuccess;
			playfabUser.OnUserDataFail += HandleOnUserDataFail;
			usernameLabel.text = usernameTitle + TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Username;
		} else {
			toInviteTxt.gameObject.SetActive(false);
			usernameLabel.gameObject.SetActive(false);
		}

		experience = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Statistics.Experience;
		SetupXpSlider();
		currentXP.text = experience.ExperiencePoints.ToString();
		// Shows the slider maximum, the upper XP bound of the current level set by SetupXpSlider,
		// which must run first.
		nextLevelXP.text = xpSlider.maxValue.ToString();
		levelIndicator.text = experience.CalculateLevelWithXP(experience.ExperiencePoints).ToString();

		avatarsPanel.OnBalanceChanged += OnBalanceChanged;
		backgroundsPanel.OnBalanceChanged += OnBalanceChanged;
		decksPanel.OnBalanceChanged += OnBalanceChanged;
		addCoinsbutton.interactable = true;
		addCoinsbuttonIcon.gameObject.SetActive(true);
	}

	void OnDisable () {
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;

		// Resets the tabs so the screen reopens on statistics.
		statsToggle.isOn = true;
		achievementsToggle.isOn = false;
		customizeToggle.isOn = false;

		// Mirrors the premium check in OnEnable, where the handlers were added.
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount()) {
			playfabUser.OnUserDataSuccess -= HandleOnUserDataSuccess;
			playfabUser.OnUserDataFail -= HandleOnUserDataFail;
		}

		avatarsPanel.OnBalanceChanged -= OnBalanceChanged;
		backgroundsPanel.OnBalanceChanged -= OnBalanceChanged;
		decksPanel.OnBalanceChanged -= OnBalanceChanged;
	}

	void SetupXpSlider () {
		int minXp, maxXp;
		// The slider spans the XP range of the current level: with minXp 100, maxXp 250 and 175
		// points the handle sits halfway.
		experience.GetExperiencesForBar(experience.Level, out minXp, out maxXp);
		xpSlider.minValue = minXp;
		xpSlider.maxValue = maxXp;
		xpSlider.value = experience.ExperiencePoints;
	}

	void InitLeftBar () {
		LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;

		avatarImage.sprite = user.SpritePicture;
		string name = user.DisplayName;
		nicknameText.text = name;
		nicknameButtonText.text = name;
		displayNameField.gameObject.SetActive(false);
		displayNameField.text = name;
		// SaveChanges reads the choice of all three panels, also of one whose tab is not opened.
		avatarsPanel.CurrentAvatarId = user.AvatarName;
		decksPanel.CurrentDeckId = TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentDeck.ToString();
		backgroundsPanel.CurrentBackgroundId = TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentBackground.ToString();
		// Called directly once to fill the balance; later updates come from the pickers'
		// OnBalanceChanged events.
		OnBalanceChanged();
	}

	void OnBalanceChanged () {
		balanceText.text = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance.ToString();
	}

	public void EditProfile () {
		// The flag is flipped after the branch, so the first call opens the pickers and the second
		// saves and returns to statistics.
		if(editingProfile){
			SaveChanges();
			ShowStatisticsPanel();
		}else{
			ShowCustomizePanels();
		}
		editingProfile = !editingProfile;
	}

	public void ShowStatisticsPanel () {
		statisticsPanel.Show();
		experienceContainer.SetActive(true);
		HideCustomizePanels();
		achievementsPanel.Hide();
	}

	public void ShowAchievementsPanels () {
		achievementsPanel.Show();
		optionsBar.SetActive(false);
		HideCustomizePanels();
		statisticsPanel.Hide();
		experienceContainer.SetActive(false);
	}

	public void ShowCustomizePanels () {
		ShowCurrentCustomizePanel();
		optionsBar.SetActive(true);
		achievementsPanel.Hide();
		statisticsPanel.Hide();
		experienceContainer.SetActive(false);
		editProfileButton.SetActive(true);
	}

	public void HideCustomizePanels () {
		optionsBar.SetActive(false);
		avatarsPanel.Hide();
		decksPanel.Hide();
		backgroundsPanel.Hide();
		editProfileButton.SetActive(false);
		displayNameField.gameObject.SetActive(false);
	}

	public void ShowCurrentCustomizePanel () {
		// Everything is hidden first, then only the pickers whose toggle is on are shown.
		HideCustomizePanels();
		optionsBar.SetActive(true);
		if(avatarsToggle.isOn) avatarsPanel.Show();
		if(decksToggle.isOn) decksPanel.Show();
		if(backgroundsToggle.isOn) backgroundsPanel.Show();
	}

	public void SaveChanges () {
		LoggedUser currentUser = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
		string newAvatarName = avatarsPanel.CurrentAvatarId;
		string newDisplayName = displayNameField.text;
		string newBackground = backgroundsPanel.CurrentBackgroundId;
		string newDeck = decksPanel.CurrentDeckId;

		// If something has changed
		if(	!currentUser.AvatarName.Equals(newAvatarName)
		   	|| !currentUser.DisplayName.Equals(newDisplayName)
		   	|| !TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentBackground.ToString().Equals(newBackground)
		   	|| !TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentDeck.ToString().Equals(newDeck)
		   ) {
			// Once anything differs, all four values are written, including unchanged ones, and
			// the texture is reloaded from the avatar name.
			currentUser.AvatarName = newAvatarName;
			currentUser.TexturePicture = ResourceLoader.GetAvatar(newAvatarName);
			// The WhoAmI achievement is won only when the display name itself changed.
			if(currentUser.DisplayName != newDisplayName) {
				currentUser.WinAchievement(AchievementTypes.WhoAmI);
			}
			currentUser.DisplayName = newDisplayName;
			TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentBackground = GlobalState.GetBackgroundFromString(newBackground);
			TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentDeck = CardsResources.GetDeckFromString(newDeck);
			
			// Persisted only after every field is set; then the left bar, menu avatar and pickers
			// are refreshed from the new values.
			PersistenceManager.SaveLoggedUser(currentUser);

			avatarImage.sprite = currentUser.SpritePicture;
			nicknameText.text = newDisplayName;
			nicknameButtonText.text = newDisplayName;
			menuAvatar.reload();
			avatarsPanel.Refresh();
			decksPanel.Refresh();
			backgroundsPanel.Refresh();

			// Only avatar and display name go to PlayfabUser; its success or failure comes back
			// through the handlers added in OnEnable.
			if(currentUser.IsPremiumAccount()) {
				playfabUser.UpdateUserProfile(newAvatarName, newDisplayName);
			}
		}

		// Runs whether or not anything changed, closing the name editor.
		displayNameField.gameObject.SetActive(false);
	}

	void HandleOnUserDataFail (string msg) {
		TFUtils.TFLog("User data failed");
		messageSystem.ShowProfileErrorMessage();
	}

	void HandleOnUserDataSuccess () {
		TFUtils.TFLog("User data succeeded -> " + TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
		messageSystem.ShowProfileSuccessMessage();
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager) {
		usernameTitle = thisLanguageManager.GetTextValue( "ptg.UIPanelProfile.usernameTitle" ) + ": ";
	}
		
	public void OnEditNickSelected () {
		// The field was filled in InitLeftBar, and SaveChanges reads whatever it holds.
		displayNameField.gameObject.SetActive(true);
		displayNameField.Select();
	}

	public void ShowSpinner () {
		GameObject gambleSpinner;
		// Reuses a spinner tagged Spinner if one exists, otherwise instantiates the prefab from
		// Resources.
		gambleSpinner = GameObject.FindGameObjectWithTag ("Spinner");
		
		if (gambleSpinner == null)
		{
			GameObject prefab;
			prefab = Resources.Load<GameObject> ("Prefabs/Others/Spinner");
			gambleSpinner = Object.Instantiate(prefab);
		}
		
		if (gambleSpinner != null) {
			//Show
			UISpinner gambleSpinnerSpin;
			// Expects the UISpinner on the spinner's first child.
			gambleSpinnerSpin = gambleSpinner.transform.GetChild(0).gameObject.GetComponent<UISpinner>();			
				if (gambleSpinnerSpin != null) {
				gambleSpinnerSpin.Play();
				}
		}
		
		// Invoke finds the method by its name string, so renaming ShowAchievementsPanels breaks
		// this call made after 0.5 seconds.
		Invoke("ShowAchievementsPanels", 0.5f);
	}
}
