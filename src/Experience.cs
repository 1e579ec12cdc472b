/*
 * Tracks a player's experience points and derives the level from them. EndMatch computes the
 * points won by a finished match with CalculateWonXP, keeps them as the latest gain and adds them
 * to the total. The level and the progress-bar bounds come from two formulas that agree at level
 * boundaries.
 */
using System;

using UnityEngine;

[Serializable]
public class Experience
{
	private const int firstExperience = 100;

	private const int secondExperience = 90;

	private const int thirdExperience = 70;

	private const int noWinExperience = 100;

	private const int moreHandsExperience = 20;

	private const int moreCorrectBetsExperience = 50;

	private int experiencePoints;

	private int newExperiencePoints;

	public int FirstExperience
	{
		get
		{
			return Experience.firstExperience;
		}
	}

	public int SecondExperience
	{
		get
		{
			return Experience.secondExperience;
		}
	}

	public int ThirdExperience
	{
		get
		{
			return Experience.thirdExperience;
		}
	}

	public int NoWinExperience
	{
		get
		{
			return Experience.noWinExperience;
		}
	}

	public int MoreHandsExperience
	{
		get
		{
			return Experience.moreHandsExperience;
		}
	}

	public int MoreCorrectBetsExperience
	{
		get
		{
			return Experience.moreCorrectBetsExperience;
		}
	}

	public int ExperiencePoints
	{
		get
		{
			return this.experiencePoints;
		}

		set
		{
			this.experiencePoints = value;
		}
	}

	public int NewExperiencePoints
	{
		get
		{
			return this.newExperiencePoints;
		}
	}

	/// <summary>
	/// Computed from the total on every read, so it stays in step with ExperiencePoints.
	/// </summary>
	public int Level
	{
		get
		{
			return this.CalculateLevelWithXP(this.ExperiencePoints);
		}
	}

	public void EndMatch(
		int position,
		int numberOfPlayers,
		Game.EGameLength matchLenght,
		bool wonMoreHands,
		bool succeedMoreBets
	)
	{
		this.newExperiencePoints = (
			this.CalculateWonXP(
				position,
				numberOfPlayers,
				matchLenght,
				wonMoreHands,
				succeedMoreBets
			)
		);

		this.experiencePoints = this.ExperiencePoints + this.NewExperiencePoints;
	}

	/// <summary>
	/// Placed players (positions 0 to 2) earn a per-player amount times the player count plus a
	/// length bonus; any other position earns a flat 100 with no length bonus. Example: first of 4
	/// in a long game with both flags set gives 100*4 + 20 + 20 + 50 = 490.
	/// </summary>
	public int CalculateWonXP(
		int position,
		int numberOfPlayers,
		Game.EGameLength matchLenght,
		bool wonMoreHands,
		bool succeedMoreBets
	)
	{
		int result = 0;

		// Game lengths not matched below keep the QUICK bonus of 0.
		GameLenght gameLength = GameLenght.QUICK;

		switch (matchLenght)
		{
			case Game.EGameLength.Long:
			{
				gameLength = GameLenght.LONG;
			}
			break;

			case Game.EGameLength.Medium:
			{
				gameLength = GameLenght.MEDIUM;
			}
			break;

			case Game.EGameLength.Short:
			{
				gameLength = GameLenght.SHORT;
			}
			break;

			default:
			{
			}
			break;
		}

		switch (position)
		{
			case 0:
			{
				result += (
					(Experience.firstExperience * numberOfPlayers) +
					(int)gameLength
				);
			}
			break;

			case 1:
			{
				result += (
					(Experience.secondExperience * numberOfPlayers) +
					(int)gameLength
				);
			}
			break;

			case 2:
			{
				result += (
					(Experience.thirdExperience * numberOfPlayers) +
					(int)gameLength
				);
			}
			break;

			default:
			{
				result += Experience.noWinExperience;
			}
		  break;
		}

		if (wonMoreHands)
		{
			result += Experience.moreHandsExperience;
		}

		if (succeedMoreBets)
		{
			result += Experience.moreCorrectBetsExperience;
		}

		return (result);
	}

	public void GetExperiencesForBar(
		int currentLevel,
		out int minExperience,
		out int maxExperience
	)
	{
		// The formula gives -100 for level 1, so the bar for level 1 starts at 0 instead.
		if (currentLevel != 1)
		{
			minExperience = this.CalculateXPwithLevel(currentLevel);
		}
		else
		{
			minExperience = 0;
		}

		maxExperience = this.CalculateXPwithLevel(currentLevel + 1);
	}

	/// <summary>
	/// Experience needed to reach a level: level 2 needs 500, and level 3 needs 1000 + 100 = 1100.
	/// </summary>
	public int CalculateXPwithLevel(int level)
	{
		return (
			((level - 1) * 100 * 5) +
			((level - 2) * 100)
		);
	}

	public int CalculateLevelWithXP(int xp)
	{
		// The division is integer, so FloorToInt changes nothing. Example: 0 XP
		// gives 700/600 = 1, and 500 XP gives 1200/600 = 2.
		return (
			Mathf.FloorToInt(
				((xp + 200 + 500) / 600)
			)
		);
	}

	public override string ToString()
	{
		return(
			string.Format(
				"(Points={0}, Level={1})",
				this.ExperiencePoints.ToString(),
				this.Level.ToString()
			)
		);
	}

	/// <summary>
	/// Each member's value is the XP bonus added for placing in a match of that length.
	/// </summary>
	public enum GameLenght
	{
		QUICK = 0,

		SHORT = 5,

		MEDIUM = 10,

		LONG = 20
	}
}
