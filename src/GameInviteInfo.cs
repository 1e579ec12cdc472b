/// <summary>
/// Pairs a player's ID with their name; two values are equal when both strings match.
/// </summary>
public struct GameInviteInfo {
	public string playerID;
	public string playerName;

	public override bool Equals(object obj)
	{		
		GameInviteInfo other = (GameInviteInfo)obj;
		// String == compares contents, and two null strings count as equal.
		return playerID == other.playerID && playerName == other.playerName;
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode();
	}
}
