/*
 * A popup that passes bet limits to its UIBet and reads back the chosen bet.
 */
using UnityEngine;

public class UIGamePopup : UIPopup {

	public UIBet bet;

	public void SetGameConfig(int minBet, int maxBet){
		bet.InitBet (minBet, maxBet);
	}
	public int GetCurrentBet(){
		return bet.GetCurrentBet ();
	} 
	
}
