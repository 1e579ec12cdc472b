/*
 * Holds a player's accumulated game statistics as a serializable record of counters plus an
 * Experience object. Init overwrites every counter at once, GameFinished adds one finished game
 * and its length, and ToString gives a tab-indented summary of part of the record.
 */
using UnityEngine;

[System.Serializable]
public class Statistics{

	/**
	 * Total number of games played.
	 */
	private int totalGames;

	/**
	 * Games won.
	 */
	private int wonGames;

	/**
	 * Total time spent in games (seconds).
	 */
	private int totalTime;

	/**
	 * Experience gained.
	 */
	private Experience experience;

	/**
	 * Points accumulated.
	 */
	private int totalPoints;

	/// <summary>
	/// Starts at the global initial deposit, read from GlobalState when an instance is constructed.
	/// </summary>
	private int totalWonCoins = GlobalState.Instance.initialDeposit;

	/**
	 * Coins spent throughout all games.
	 */
	private int totalSpentCoins;

	private int top3Games;
	
	public Statistics() {
		// Set through the property so every new instance has an Experience to write into.
		this.Experience = new Experience ();
	}
	
	public int TotalGames {
		get {
			return totalGames;
		}
		set {
			totalGames = value;
		}
	}

	public int WonGames {
		get {
			return wonGames;
		}
		set {
			wonGames = value;
		}
	}
	
	public int TotalTime {
		get {
			return totalTime;
		}
		set {
			totalTime = value;
		}
	}
	
	public Experience Experience {
		get {
			// A null field yields a fresh object that is not stored, so changes made through it
			// are not kept.
			return experience == null ? new Experience() : experience;
		}
		set {
			experience = value;
		}
	}

	public int TotalPoints {
		get {
			return totalPoints;
		}
		set {
			totalPoints = value;
		}
	}

	public int TotalWonCoins {
		get {
			return totalWonCoins;
		}
		set {
			totalWonCoins = value;
		}
	}

	public int TotalSpentCoins {
		get {
			return totalSpentCoins;
		}
		set {
			totalSpentCoins = value;
		}
	}

	public int Top3Games {
		get {
			return top3Games;
		}
		set {
			top3Games = value;
		}
	}

	public void Init(int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games) {
		this.TotalGames = totalGames;
		this.WonGames = wonGames;
		this.TotalTime = totalTime;
		// Goes through the Experience getter, so the points land in the stored object only when
		// the field is not null.
		this.Experience.ExperiencePoints = experience;
		this.TotalPoints = totalPoints;
		this.TotalWonCoins = totalWonCoins;
		this.TotalSpentCoins = totalSpentCoins;
		this.Top3Games = top3Games;
	}

	/// <summary>
	/// Only games, wins and time change here; points and coins are left to the caller.
	/// </summary>
	public void GameFinished(bool hasWon, int gameTime) {
		this.TotalGames++;
		if (hasWon) {
			this.WonGames++;
		}
		this.TotalTime += gameTime;
	}

	public override string ToString() {
		// Points, coins and top-3 games are left out of the text.
		return "\tTotalGames=" + this.TotalGames.ToString() + "\n\tWonGames=" + this.WonGames.ToString() + "\n\tTotalTime=" + this.TotalTime.ToString() + "\n\tExperience=" + this.Experience.ToString();
	}
}
