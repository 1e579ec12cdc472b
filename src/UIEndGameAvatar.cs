/*
 * Fills an end-of-game avatar card: on Start it hides the coin display for local, private online
 * and offline lobbies, then shows the single trophy image chosen by currentTrophy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEndGameAvatar : MonoBehaviour
{

    #region MEMBERS

    [Header("Parts")]

    public Text nickname;
    public Text level;
    public Text points;
    public Text coins;
    public Image avatar;
    public Image coinsIcon;

    [Header("Trophies")]
    public Image gold;
    public Image silver;
    public Image bronze;

    public enum TROPHIES
    {
        gold,
        silver,
        bronze
    }

    public TROPHIES currentTrophy;

    #endregion MEMBERS

    #region MonoBehaviour

    void Start()
    {
        
        // Coins stay hidden for a local game or a lobby that is joined or created private online
        // or offline; other lobby types keep them visible.
        if ((TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame())
            || TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE
            || TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE
            || TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.OFFLINE)
        {
            coinsIcon.gameObject.SetActive(false);  
            coins.gameObject.SetActive(false);    
        }

        setTrophyIcon();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion MonoBehaviour

    private void setName(string newName)
    {
        nickname.text = newName;
    }

    private void setTrophyIcon()
    {
        // All three are hidden first so that only the matching one ends up visible; a value
        // outside the enum leaves none shown.
        gold.gameObject.SetActive(false);
        silver.gameObject.SetActive(false);
        bronze.gameObject.SetActive(false);

        switch (currentTrophy)
        {
            case TROPHIES.gold: gold.gameObject.SetActive(true); break;
            case TROPHIES.silver: silver.gameObject.SetActive(true); break;
            case TROPHIES.bronze: bronze.gameObject.SetActive(true); break;
        }

    }

}
