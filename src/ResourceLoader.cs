/*
 * Loads textures from four Resources folders: avatars, deck thumbnails, background thumbnails and
 * achievements. Each group offers the same set of calls: load every texture in the folder, load
 * one by name, pick one at random from the full list, and load a fixed default. Null or empty
 * names fall back to that group's default name, so each default getter just passes null.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour {

	#region [Paths]
	private const string avatarPath = "Images/avatars";
	private const string deckPath = "Images/decks/Thumbnails";
	private const string backgroundPath = "Images/bgThumbnails/Thumbnails";
	private const string achievementPath = "Images/achievements";
	#endregion

	#region [Avatars]
	public static Texture2D[] GetAvatars()
	{
		return Resources.LoadAll<Texture2D>(avatarPath);
	}
	
	public static Texture2D GetAvatar(string name)
	{
		// Null and empty names both map to the avatar default, so the path becomes
		// Images/avatars/default.
		if (name == null || name.Equals(string.Empty))
		{
			name = "default";
		}
		return Resources.Load<Texture2D>(avatarPath + "/" + name);
	}

	public static Texture2D GetRandomAvatar()
	{
		Texture2D[] avatars = GetAvatars();
		// Random.Range with int arguments excludes the upper bound, so the index lies in
		// 0..Length-1, and the folder must hold at least one texture. Each call reloads the whole
		// folder.
		int randomValue = Random.Range(0, avatars.Length);
		return avatars[randomValue];
	}

	public static Texture2D GetDefaultAvatar()
	{
		return GetAvatar(null);
	}
	#endregion

	#region [Decks]
	public static Texture2D[] GetDecks()
	{
		return Resources.LoadAll<Texture2D>(deckPath);
	}
	
	public static Texture2D GetDeck(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			name = "pocha_standar";
		}
		return Resources.Load<Texture2D>(deckPath + "/" + name);
	}
	
	public static Texture2D GetRandomDeck()
	{
		Texture2D[] decks = GetDecks();
		int randomValue = Random.Range(0, decks.Length);
		return decks[randomValue];
	}

	public static Texture2D GetDefaultDeck()
	{
		return GetDeck(null);
	}
	#endregion

	#region [Backgrounds]
	public static Texture2D[] GetBackgrounds()
	{
		return Resources.LoadAll<Texture2D>(backgroundPath);
	}
	
	public static Texture2D GetBackground(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			name = "Green";
		}
		return Resources.Load<Texture2D>(backgroundPath + "/" + name);
	}
	
	public static Texture2D GetRandomBackground()
	{
		Texture2D[] backgrounds = GetBackgrounds();
		int randomValue = Random.Range(0, backgrounds.Length);
		return backgrounds[randomValue];
	}

	public static Texture2D GetDefaultBackgroundk()
	{
		return GetBackground(null);
	}
	#endregion

	#region [Achievements]
	public static Texture2D[] GetAchievements()
	{
		return Resources.LoadAll<Texture2D>(achievementPath);
	}
	
	/// <summary>
	/// This overload of GetAchievements loads a single texture by name, and a null or empty name
	/// falls back to the file named none.
	/// </summary>
	public static Texture2D GetAchievements(string name)
	{
		if (name == null || name.Equals(string.Empty))
		{
			name = "none";
		}
		return Resources.Load<Texture2D>(achievementPath + "/" + name);
	}
	
	public static Texture2D GetRandomAchievement()
	{
		Texture2D[] achievements = GetAchievements();
		int randomValue = Random.Range(0, achievements.Length);
		return achievements[randomValue];
	}

	public static Texture2D GetDefaultAchievement()
	{
		return GetAchievements(null);
	}
	#endregion
}
