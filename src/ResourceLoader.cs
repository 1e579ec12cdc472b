using UnityEngine;

public class ResourceLoader : MonoBehaviour {

	#region [Paths]
	/// <summary>
	/// Paths are relative to a Resources folder.
	/// </summary>
	private const string avatarPath = "Images/avatars";
	private const string deckPath = "Images/decks/Thumbnails";
	private const string backgroundPath = "Images/bgThumbnails/Thumbnails";
	private const string achievementPath = "Images/achievements";
	#endregion

	#region [Avatars]
	public static Texture2D[] GetAvatars()
	{
		Texture2D[] avatars = Resources.LoadAll<Texture2D>(avatarPath);
		return avatars;
	}
	
	public static Texture2D GetAvatar(string name)
	{
		// A null or empty name falls back to "default". Each Get method returns null when no
		// texture has the name.
		if (name == null || name.Equals(string.Empty))
		{
			name = "default";
		}
		Texture2D avatar = Resources.Load<Texture2D>(avatarPath + "/" + name);
		return avatar;
	}

	public static Texture2D GetRandomAvatar()
	{
		Texture2D[] avatars = GetAvatars();
		// The int Range excludes the maximum, so the index is 0 to Length−1. The folder needs at
		// least one texture, because indexing an empty array throws.
		int randomValue = Random.Range(0, avatars.Length);
		Texture2D avatar = avatars[randomValue];
		return avatar;
	}

	public static Texture2D GetDefaultAvatar()
	{
		return GetAvatar(null);
	}
	#endregion

	#region [Decks]
	public static Texture2D[] GetDecks()
	{
		Texture2D[] decks = Resources.LoadAll<Texture2D>(deckPath);
		return decks;
	}
	
	public static Texture2D GetDeck(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			// A null or empty name falls back to "pocha_standar".
			name = "pocha_standar";
		}
		Texture2D deck = Resources.Load<Texture2D>(deckPath + "/" + name);
		return deck;
	}
	
	public static Texture2D GetRandomDeck()
	{
		Texture2D[] decks = GetDecks();
		int randomValue = Random.Range(0, decks.Length);
		Texture2D deck = decks[randomValue];
		return deck;
	}

	public static Texture2D GetDefaultDeck()
	{
		return GetDeck(null);
	}
	#endregion

	#region [Backgrounds]
	public static Texture2D[] GetBackgrounds()
	{
		Texture2D[] backgrounds = Resources.LoadAll<Texture2D>(backgroundPath);
		return backgrounds;
	}
	
	public static Texture2D GetBackground(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			// A null or empty name falls back to "Green".
			name = "Green";
		}
		Texture2D background = Resources.Load<Texture2D>(backgroundPath + "/" + name);
		return background;
	}
	
	public static Texture2D GetRandomBackground()
	{
		Texture2D[] backgrounds = GetBackgrounds();
		int randomValue = Random.Range(0, backgrounds.Length);
		Texture2D background = backgrounds[randomValue];
		return background;
	}

	public static Texture2D GetDefaultBackgroundk()
	{
		return GetBackground(null);
	}
	#endregion

	#region [Achievements]
	public static Texture2D[] GetAchievements()
	{
		Texture2D[] achievements = Resources.LoadAll<Texture2D>(achievementPath);
		return achievements;
	}
	
	public static Texture2D GetAchievements(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			// A null or empty name falls back to "none".
			name = "none";
		}
		Texture2D achievement = Resources.Load<Texture2D>(achievementPath + "/" + name);
		return achievement;
	}
	
	public static Texture2D GetRandomAchievement()
	{
		Texture2D[] achievements = GetAchievements();
		int randomValue = Random.Range(0, achievements.Length);
		Texture2D achievement = achievements[randomValue];
		return achievement;
	}

	public static Texture2D GetDefaultAchievement()
	{
		return GetAchievements(null);
	}
	#endregion
}
