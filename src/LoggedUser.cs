/*
 * Holds the local user's profile, statistics, inventory and achievements, and saves them through
 * PersistenceManager. Login fills the object from server data and persists it, Logout clears it
 * unless credentials are to be remembered, and LoadLocalUser restores a saved Facebook or Custom
 * user at startup. The static currentLoginMethod tracks the active method across instances and is
 * reset to None on logout or when nothing can be loaded. Winning an achievement adds it, shows a
 * popup and saves the user held by GlobalState.
 */
using System;
using System.Collections.Generic;


using UnityEngine;


[Serializable]
public class LoggedUser
{
	private LoginMethod loginMethod;

	private bool isUserLogged;

	private bool rememberLogin;

	private UserStatus syncPending;

	private bool isTutorialShowed;

	private bool adFree;

	/// <summary>
	/// Stored as PNG bytes so the serializable object holds no Texture2D; TexturePicture converts
	/// in both directions.
	/// </summary>
	private byte[] picture;

	private Statistics statistics;

	private Inventory inventory;

	private List<AchievementTypes> achievements;

	/// <summary>
	/// New users start at PlayfabRetrocompatibility's target version; Login overwrites it with the
	/// server's value.
	/// </summary>
	private int profileVersion = (
		PlayfabRetrocompatibility.targetProfileVersion
	);

	private string username = string.Empty;

	private string email = string.Empty;

	private string password = string.Empty;

	private string gender = string.Empty;

	private string birthYear = string.Empty;

	private string avatarName = string.Empty;

	private string displayName = string.Empty;

	private string lastLogin = string.Empty;

	public LoggedUser()
	{
		// Picture, statistics, inventory and an empty achievements list are set here so a new user
		// starts with none of them null.
		this.TexturePicture = ResourceLoader.GetDefaultAvatar();

		this.Statistics = new Statistics();

		this.Inventory = new Inventory();

		if (this.Achievements == null)
		{
			this.Achievements = new List<AchievementTypes>();
		}
	}

	public static LoginMethod currentLoginMethod = LoginMethod.None;

	public int ProfileVersion
	{
		get
		{
			return this.profileVersion;
		}

		set
		{
			this.profileVersion = value;
		}
	}

	public LoginMethod LoginMethod
	{
		get
		{
			return this.loginMethod;
		}

		set
		{
			this.loginMethod = value;
		}
	}

	public bool IsUserLogged
	{
		get
		{
			return this.isUserLogged;
		}

		set
		{
			this.isUserLogged = value;
		}
	}

	public bool RememberLogin
	{
		get
		{
			return this.rememberLogin;
		}

		set
		{
			this.rememberLogin = value;
		}
	}

	public UserStatus Status
	{
		get
		{
			return this.syncPending;
		}

		set
		{
			this.syncPending = value;
		}
	}

	public string Username
	{
		get
		{
			return this.username;
		}

		set
		{
			this.username = value;
		}
	}

	public string Email
	{
		get
		{
			return this.email;
		}

		set
		{
			this.email = value;
		}
	}

	public string Password
	{
		get
		{
			return this.password;
		}

		set
		{
			this.password = value;
		}
	}

	public string Gender
	{
		get
		{
			return this.gender;
		}

		set
		{
			this.gender = value;
		}
	}

	public string BirthYear
	{
		get
		{
			return this.birthYear;
		}

		set
		{
			this.birthYear = value;
		}
	}

	public string AvatarName
	{
		get
		{
			// An empty name is replaced with "default" and stored, so readers never get an empty
			// name.
			if (this.avatarName.Equals(string.Empty))
			{
				this.avatarName = "default";
			}

			return this.avatarName;
		}

		set
		{
			this.avatarName = value;
		}
	}

	public string DisplayName
	{
		get
		{
			return this.displayName;
		}

		set
		{
			this.displayName = value;
		}
	}

	public bool IsTutorialShowed
	{
		get
		{
			return this.isTutorialShowed;
		}

		set
		{
			this.isTutorialShowed = value;
		}
	}

	public bool AdFree
	{
		get
		{
			return this.adFree;
		}

		set
		{
			this.adFree = value;
		}
	}

	/// <summary>
	/// Each read decodes the PNG into a new texture (LoadImage resizes the 2x2 start) named after
	/// the avatar; setting null keeps the old picture.
	/// </summary>
	public Texture2D TexturePicture
	{
		get
		{
			if (this.picture == null)
			{
				return(null);
			}

			Texture2D tex = (new Texture2D(2, 2));

			tex.LoadImage(this.picture);

			tex.name = this.AvatarName;

			return(tex);
		}
		set
		{
			if (value != null)
			{
				this.picture = value.EncodeToPNG();
			}
		}
	}

	public Sprite SpritePicture
	{
		get
		{
			return(ImageHelper.ConvertTexture2DToSprite(this.TexturePicture));
		}

		set
		{
			if (value != null)
			{
				this.TexturePicture = value.texture;
			}
		}
	}

	public DateTime LastLogin
	{
		get
		{
			DateTime value = DateTime.Today;

			DateTime.TryParse(this.lastLogin, out value);

			return (value);
		}

		set
		{
			this.lastLogin = value.ToString();
		}
	}

	public Statistics Statistics
	{
		get
		{
			// A missing object is replaced by a fresh one that is not stored, so changes made to
			// it are lost.
			return (
				(this.statistics == null) ?
				(new Statistics()) :
				(this.statistics)
			);
		}

		set
		{
			this.statistics = value;
		}
	}

	public Inventory Inventory
	{
		get
		{
			return (
				(this.inventory == null) ?
				(new Inventory()) :
				(this.inventory)
			);
		}

		set
		{
			this.inventory = value;
		}
	}

	public List<AchievementTypes> Achievements
	{
		get
		{
			return this.achievements;
		}
		set
		{
			this.achievements = value;
		}
	}

	/// <summary>
	/// Overwrites the profile with server data and saves it. The balance goes through the Inventory
	/// setter, so coin achievements are checked (outside the splash screen) before Statistics are
	/// filled; statistics are left as they are when the incoming profile version is 2. Facebook and
	/// Custom accounts then have their server profile version moved to the target.
	/// </summary>
	public void Login(
		int profileVersion,

		string username,

		string email,

		string gender,

		string birthYear,

		string avatarName,

		string displayName,

		bool isTutorialShowed,

		bool adFree,

		string lastLogin,

		int balance,

		List<InventoryItem> inventory,

		int totalGames,

		int wonGames,

		int totalTime,

		int experience,

		int totalPoints,

		int totalWonCoins,

		int totalSpentCoins,

		int top3Games,

		List<AchievementTypes> achievements
	)
	{
		// Removes any previously saved record for the current non-guest method before the new data
		// is written.
		if (this.LoginMethod != LoginMethod.Guest)
		{
			PersistenceManager.DeleteLoggedUser(this.LoginMethod);
		}

		this.ProfileVersion = profileVersion;

		this.IsUserLogged = true;

		this.Username = username;

		this.Email = email;

		this.Gender = gender;

		this.BirthYear = birthYear;

		this.AvatarName = avatarName;

		this.DisplayName = displayName;

		this.IsTutorialShowed = isTutorialShowed;

		this.AdFree = adFree;

		// Written to the field directly, so the string is stored as given rather than re-formatted
		// by the LastLogin setter.
		this.lastLogin = lastLogin;

		this.TexturePicture = ResourceLoader.GetAvatar(this.AvatarName);

		if (this.Inventory == null)
		{
			this.Inventory = new Inventory();
		}

		this.Inventory.VirtualCurrencyBalance = balance;

		this.Inventory.InventoryItems = inventory;

		if (this.Statistics == null)
		{
			this.Statistics = new Statistics();
		}

		if (profileVersion != 2)
		{
			this.Statistics.Init(
				totalGames,

				wonGames,

				totalTime,

				experience,

				totalPoints,

				totalWonCoins,

				totalSpentCoins,

				top3Games
			);
		}

		this.Achievements = achievements;

		LoggedUser.currentLoginMethod = this.LoginMethod;

		PersistenceManager.SaveLoggedUser(this);

		Debug.Log(
			"Logged User: login done (Current login method=" +
			LoggedUser.currentLoginMethod + ")->\n" + this
		);

		if (this.IsPremiumAccount())
		{
			PlayfabRetrocompatibility playfab = (new PlayfabRetrocompatibility());

			playfab.UpdateProfileVersion(
				profileVersion,
				PlayfabRetrocompatibility.targetProfileVersion
			);
		}
	}

	public void Logout()
	{
		this.IsUserLogged = false;

		// With RememberLogin set, name, email and password stay on the saved user.
		if (!this.RememberLogin)
		{
			this.Email = string.Empty;

			this.Username = string.Empty;

			this.Password = string.Empty;

			this.DisplayName = string.Empty;
		}

		PersistenceManager.SaveLoggedUser(this);

		LoggedUser.currentLoginMethod = LoginMethod.None;

		// Persisting None means the next LoadLocalUser returns null.
		PersistenceManager.SetLastLoginMethod(
			LoggedUser.currentLoginMethod
		);

		Debug.Log(
			"Logged User: logout done (Current login method=" +
			LoggedUser.currentLoginMethod + ")->\n" + this
		);
	}

	public static LoggedUser LoadLocalUser()
	{
		LoggedUser user;

		LoggedUser.currentLoginMethod = (
			PersistenceManager.GetLastLoginMethod()
		);

		// Only Facebook and Custom users are reloaded; any other saved method yields null and
		// None.
		if (
			(LoggedUser.currentLoginMethod == LoginMethod.Facebook) ||
			(LoggedUser.currentLoginMethod == LoginMethod.Custom)
		)
		{
			user = PersistenceManager.LoadLoggedUser(
				LoggedUser.currentLoginMethod
			);

			Debug.Log(
				"Logged User: load done (Current login method=" +
				LoggedUser.currentLoginMethod + ")->\n" + user
			);
		}
		else
		{
			user = null;

			LoggedUser.currentLoginMethod = LoginMethod.None;

			Debug.Log("Logged User: load not done");
		}

		return (user);
	}

	/// <summary>
	/// Premium here means a Facebook or Custom login; guests and None are not.
	/// </summary>
	public bool IsPremiumAccount()
	{
		return(
			(this.LoginMethod == LoginMethod.Facebook) ||
			(this.LoginMethod == LoginMethod.Custom)
		);
	}

	public override string ToString()
	{
		string logged = this.IsUserLogged ? "logged" : "not logged";

		return(
			string.Format(
				"" +
				"User {0} with method {1}\n" +
				"Username={2}\n" +
				"Email={3}\n" +
				"Gender={4}\n" +
				"Birth={5}\n" +
				"Avatar={6}\n" +
				"Display={7}\n" +
				"RememberLogin={8}\n" +
				"Statistics=(\n{9}\n)\n" +
				"Inventory=(\n{10}\n)",
				logged,
				this.LoginMethod.ToString(),
				this.Username,
				this.Email,
				this.Gender,
				this.BirthYear.ToString(),
				this.AvatarName,
				this.DisplayName,
				this.RememberLogin.ToString(),
				this.Statistics,
				this.Inventory
			)
		);
	}

	public bool HaveAchievement(AchievementTypes achievement)
	{
		// Linear search of the list, which must not be null.
		int index = achievements.IndexOf(achievement);

		return (index == -1 ? false : true);
	}

	public bool WinAchievement(AchievementTypes achievement)
	{
		if (!this.HaveAchievement(achievement))
		{
			achievements.Add(achievement);

			AchievementNotificator.ShowAchievement(achievement);

			PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);

			// When the list reaches two fewer entries than the enum has names, DiogenesSyndrome is
			// awarded too; with 20 names that happens at 18, and the recursive call raises the
			// count to 19, so it does not fire again.
			if(achievements.Count == (Enum.GetNames(typeof(AchievementTypes)).Length - 2))
				WinAchievement(AchievementTypes.DiogenesSyndrome);

			return true;
		}

		return false;
	}
}
