/*
 * Holds the user's coin balance and item list. Setting the balance also checks coin-related
 * achievements for GlobalState's logged user, except while the splash screen scene is active. The
 * starting balance is read from GlobalState when an Inventory is created, so that singleton must
 * exist by then.
 */
using System;
using System.Collections.Generic;


using UnityEngine.SceneManagement;

[Serializable]
public class Inventory
{
	private List<InventoryItem> inventoryItems;

	private int virtualCurrencyBalance = TFMonoBehaviourSingleton<
		GlobalState
	>.Instance.initialDeposit;

	public int VirtualCurrencyBalance
	{
		get
		{
			return this.virtualCurrencyBalance;
		}

		set
		{
		    // The checks run before the new value is stored; only the saved-coins check uses the
		    // new value, and the others read totals from the user's statistics.
		    this.CheckSavedCoins(value);
		    this.CheckWonCoins();
		    this.CheckSpentCoins();
				this.virtualCurrencyBalance = value;
		}
	}

	/// <summary>
	/// When the list is unset the getter returns a new empty list without storing it, so items
	/// added to that list are not kept.
	/// </summary>
	public List<InventoryItem> InventoryItems
	{
		get
		{
			return(
				(this.inventoryItems == null) ?
				(new List<InventoryItem>()) :
				(this.inventoryItems)
			);
		}

		set
		{
			this.inventoryItems = value;
		}
	}

	public override string ToString()
	{
		string inventoryString = string.Empty;

		if (this.inventoryItems != null)
		{
			foreach (
				InventoryItem inventoryItem in this.inventoryItems
			)
			{
				inventoryString += ("\t\t" + inventoryItem + "\n");
			}
		}

		return(
			string.Format(
				"" +
				"\tVirtualCurrencyBalance={0}\n" +
				"\tItems=(\n{1})",
				this.VirtualCurrencyBalance.ToString(),
				inventoryString
			)
		);
	}

  private void CheckSavedCoins(int value)
 	{
 		//We don't want to get incorrect achievements during rebuilding progress
		  if (SceneManager.GetActiveScene().Equals(SceneManager.GetSceneByName("splashscreen")))
			return;

 		// Thresholds are checked independently, so one update to 12000 awards all three;
 		// already-won achievements are ignored by WinAchievement.
 		if (value >= 1000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Squirrel);
 		if (value >= 5000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.PiggyBank);
 		if (value >= 10000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.UncleScrooge);
 	}

  private void CheckWonCoins()
 	{
 		// The total is read before the splash-scene check, so GlobalState's logged user must be
 		// set even then.
 		int totalWonCoins = TFMonoBehaviourSingleton<
 			GlobalState
 		>.Instance.LoggedUser.Statistics.TotalWonCoins;

 		//We don't want to get incorrect achievements during rebuilding progress
		if (SceneManager.GetActiveScene().Equals(SceneManager.GetSceneByName("splashscreen")))
			return;

 		if (totalWonCoins >= 5000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.MyPrecious);
 		if (totalWonCoins >= 10000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.ShowMeTheMoney);
 		if (totalWonCoins >= 100000)
 			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Rockefeller);
	}

	private void CheckSpentCoins()
	{
		int totalSpentCoins = TFMonoBehaviourSingleton<
			GlobalState
		>.Instance.LoggedUser.Statistics.TotalSpentCoins;

		if (!SceneManager.GetActiveScene().Equals(SceneManager.GetSceneByName("splashscreen")) &&(totalSpentCoins >= 1000))
			TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.SoGenerous);
	}
}
