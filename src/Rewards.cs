
/*
 * Splits a pot of players times stake into shares of 3, 2 and 1 sixths; 4 players at 60 each give
 * 120, 80 and 40.
 */
using UnityEngine;

public static class Rewards
{
	public static void CalculateReward(
		int paidAmount,
		int numPlayers,
		out int bigPrize,
		out int mediumPrize,
		out int smallPrize
	)
	{
		int totalPrize = numPlayers * paidAmount;

		int prizeUnit = totalPrize / 6;

		bigPrize = prizeUnit * 3;

		mediumPrize = prizeUnit * 2;

		smallPrize = prizeUnit;
	}
}
