/*
 * Holds one ranking row (whether it is the local player, avatar, nickname, level and score) as a
 * plain object with settable properties, filled once by the constructor from an APlayer.
 */
using UnityEngine;

/// <summary>
/// Custom object to store a ranking player information 
/// and be able to pass it between scenes and components
/// </summary>
public class PlayerStats 
{
    #region Private members

    private bool localPlayer;
    private Sprite avatar;
    private string nickname;
    private int level;
    private int score;

    #endregion

    #region Constructor

    /// <summary>
    /// LocalPlayer, Level and Score are value copies taken here, so later changes to the player's
    /// level or score do not show in this object.
    /// </summary>
    public PlayerStats(APlayer player)
    {
        LocalPlayer = player.LocalPlayer;
        Avatar = player.Avatar;
        Nickname = player.Nickname;
        Level = player.Level;
        Score = player.Score;
    }

    #endregion

    #region Getters & Setters

    public bool LocalPlayer
    {
        get { return localPlayer; }
        set { localPlayer = value; }
    }

    public Sprite Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }

    public string Nickname
    {
        get { return nickname; }
        set { nickname = value; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public int Score
    {
        get { return score; }
        set { score = value; }
    }

    #endregion
}
