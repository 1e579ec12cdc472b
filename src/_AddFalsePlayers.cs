/*
 * In a public lobby, joins Player 1 at once and then adds one fake player per period until
 * NumberOfPlayers is reached.
 */
using UnityEngine;

public class _AddFalsePlayers : MonoBehaviour {

    public UILoadingGameController loadingGameController;

    private int ticks;

	// Use this for initialization
	void Start () {
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.PUBLIC)
        {
            loadingGameController.JoinPlayer("Player 1", "Player 1", true);
            ticks = 0;
            // For example, a maxJoinTime of 20 with 4 players gives a 5 second period, adding
            // Player 2, 3 and 4 at 5, 10 and 15 seconds.
            float time = loadingGameController.maxJoinTime / TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers;
            InvokeRepeating("AddFake", time, time);
        }
	}

    void AddFake()
    {
        // The names start at "Player 2" because "Player 1" is already joined.
        if (ticks < TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers - 1)
        {
            string name = "Player " + (ticks + 2);
            loadingGameController.JoinPlayer(name, name, false);
        }
        ticks++;
    }
}
