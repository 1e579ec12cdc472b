/*
 * Drives the game-setup panel: player-count toggles, game-length toggles and a bet slider feed the
 * values read through NumPlayers, GameLength and the prize properties. ShowPrivateOptionsPanel
 * chooses which sub-panels appear from the lobby type and connection state, on Start and on every
 * enable. The Bluetooth button sets isBluetooth, which routes the later join and create presses to
 * the Bluetooth callbacks instead of the local ones. Each button ends by invoking one of the
 * public delegate fields, which does nothing when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using LostPolygon.AndroidBluetoothMultiplayer;
public class UIGameConfig : MonoBehaviour
{
    /// <summary>
    /// Plain delegate fields rather than events, so outside code can invoke or overwrite them as
    /// well as add to them.
    /// </summary>
    public delegate void OnJoinPrivateLocalGameDelegate();
    public OnJoinPrivateLocalGameDelegate OnJoinPrivateLocalGame;
    public delegate void OnJoinPrivateBluetoothGameDelegate();
    public OnJoinPrivateBluetoothGameDelegate OnJoinPrivateBluetoothGame;


    public delegate void OnCreatePrivateLocalGameDelegate();
    public OnCreatePrivateLocalGameDelegate OnCreatePrivateLocalGame;
    public delegate void OnCreatePrivateOnlineGameDelegate();
    public OnCreatePrivateOnlineGameDelegate OnCreatePrivateOnlineGame;
    public delegate void OnCreatePrivateBluetoothGameDelegate();
    public OnCreatePrivateBluetoothGameDelegate OnCreatePrivateBluetoothGame;

    #region properties
    [Header("Parts")]
    public Toggle toggleFive;
    public Toggle toggleSix;
    public Toggle toggleEight;
    public Text bigPrizeText;
    public Text mediumPrizeText;
    public Text smallPrizeText;
    public Slider currentBetSlider;
    public Toggle shortToggle;
    public Toggle mediumToggle;
    public Toggle longToggle;

    public GameObject privateTypePanel;
    public GameObject localOptionsPanel;
    public GameObject SelectBet;
    public GameObject OnLocal_txt;
    public GameObject OnOffline_txt;
    public GameObject SelectDifficulty;

    public UIFriendsPanel friendsPanel;

    private Game.EGameLength gameLength;

    /// <summary>
    /// Set by ShowBluetootOptionsPanel once Bluetooth is on and cleared in OnEnable; it decides
    /// which callback the join and create buttons fire.
    /// </summary>
    private bool isBluetooth;

    private int currentBet;
    private int bigPrize;
    private int mediumPrize;
    private int smallPrize;
    private int numPlayers;
    public int CurrentBet { get { return currentBet; } set { currentBet = value; } }
    public int BigPrize { get { return bigPrize; } }
    public int MediumPrize { get { return mediumPrize; } }
    public int SmallPrize { get { return smallPrize; } }
    public int NumPlayers
    {
        get
        {
            // Recomputed from the toggles on every read, first match wins: five, then six, and 8
            // when neither is found on, so a value stored by the setter is replaced on the next
            // read.
            if (toggleFive != null && toggleFive.isOn)
            {
                numPlayers = 5;
            }
            else if (toggleSix != null && toggleSix.isOn)
            {
                numPlayers = 6;
            }
            else
            {
                numPlayers = 8;
            }

            return numPlayers;
        }
        set
        {
            numPlayers = value;
            // calculatePrizes reads NumPlayers back through the getter, so the prizes follow the
            // toggles.
            calculatePrizes();
        }
    }

    /// <summary>
    /// Reading re-derives the length from the toggles, so an assigned value lasts only until the
    /// next read.
    /// </summary>
    public Game.EGameLength GameLength { get { SetGameLenght(); return gameLength; }set { gameLength = value; } }
    #endregion

    #region methods
    public void SetGameLenght()
    {
        // Short wins over medium, and long is the fallback when neither is on.
        if (shortToggle.isOn)
        {
            gameLength = Game.EGameLength.Short;
        }
        else if (mediumToggle.isOn)
        {
            gameLength = Game.EGameLength.Medium;
        }
        else
        {
            gameLength = Game.EGameLength.Long;
        }
    }

    void Start()
    {
        // OnEnable runs before Start on first activation, so the panels are set up twice then.
        ShowPrivateOptionsPanel(TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType);
        calculatePrizes();
    }

    void OnEnable()
    {
        // Undoes Bluetooth mode, which hides the six and eight toggles and forces five players.
        isBluetooth = false;
        toggleEight.gameObject.SetActive(true);
        toggleSix.gameObject.SetActive(true);
        ShowPrivateOptionsPanel(TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType);
    }

    public void calculatePrizes()
    {
        // The slider's float is truncated, e.g. 150.7 bets 150; the three prizes come back as out
        // values, and the labels, currentBet and GlobalState.PaidAmount are all set from the same
        // truncated bet.
        Rewards.CalculateReward((int)currentBetSlider.value, NumPlayers, out bigPrize, out mediumPrize, out smallPrize);

        if (bigPrizeText != null)
        {
            bigPrizeText.text = bigPrize.ToString();
        }
        if (mediumPrizeText != null)
        {
            mediumPrizeText.text = mediumPrize.ToString();
        }
        if (smallPrizeText != null)
        {
            smallPrizeText.text = smallPrize.ToString();
        }
        if (currentBetSlider != null)
        {
            currentBet = (int)currentBetSlider.value;
        }
        TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount = (int)currentBetSlider.value;

    }

    public void ShowPrivateOptionsPanel(GlobalState.LobbyTypes lobbyType)
    {
        // Everything is hidden first, so each branch below only switches on what its mode needs.
        if (privateTypePanel != null)
        {
            privateTypePanel.SetActive(false);
        }

        if (localOptionsPanel != null)
        {
            localOptionsPanel.SetActive(false);
        }

        if (SelectBet != null)
        {
            SelectBet.SetActive(false);
        }

        if (OnLocal_txt != null)
        {
            OnLocal_txt.SetActive(false);
        }
        if (OnOffline_txt != null)
        {
            OnOffline_txt.SetActive(false);
        }
        if (SelectDifficulty != null)
        {
            SelectDifficulty.SetActive(false);
        }

        // Branches are tested in order: an online private lobby other than creating one shows the
        // private-type chooser; creating a private online game shows nothing; any other lobby
        // while offline shows the offline text and difficulty selection; the rest, such as an
        // online public lobby, shows the bet selector. So a public lobby offline gets the offline
        // layout, while creating a private online game gets the empty layout even when offline.
        if (lobbyType != GlobalState.LobbyTypes.PUBLIC &&
            lobbyType != GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE &&
            TFMonoBehaviourSingleton<GlobalState>.Instance.ConnectionState == GlobalState.ConnectionStates.online)
        {
            if (privateTypePanel != null)
            {
                privateTypePanel.SetActive(true);
            }
            // Restores the six and eight choices that the Bluetooth panel hides.
            toggleEight.gameObject.SetActive(true);
            toggleSix.gameObject.SetActive(true);

            if (SelectBet != null)
            {
                SelectBet.SetActive(false);
            }
        }
        else if (lobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE)
        {
            if (privateTypePanel != null)
            {
                privateTypePanel.SetActive(false);
            }
            if (SelectBet != null)
            {
                SelectBet.SetActive(false);
            }
        }
        else if (TFMonoBehaviourSingleton<GlobalState>.Instance.ConnectionState == GlobalState.ConnectionStates.offline)
        {
            if (privateTypePanel != null)
            {
                privateTypePanel.SetActive(false);
            }


            if (localOptionsPanel != null)
            {
                localOptionsPanel.SetActive(false);
            }

            if (SelectBet != null)
            {
                SelectBet.SetActive(false);
            }

            if (OnLocal_txt != null)
            {
                OnLocal_txt.SetActive(false);
            }
            if (OnOffline_txt != null)
            {
                OnOffline_txt.SetActive(true);
            }
            
            if (SelectDifficulty != null)
            {
                SelectDifficulty.SetActive(true);
            }
            
        }
        else
        {
            if (privateTypePanel != null)
            {
                privateTypePanel.SetActive(false);
            }

            if (SelectBet != null)
            {
                SelectBet.SetActive(true);
            }

            if (OnLocal_txt != null)
            {
                OnLocal_txt.SetActive(false);
            }
        }
    }

    public void ShowLocalOptionsPanel()
    {
        if (privateTypePanel != null)
        {
            privateTypePanel.SetActive(false);
        }

        if (localOptionsPanel != null)
        {
            localOptionsPanel.SetActive(true);
        }

        if (OnLocal_txt != null)
        {
            OnLocal_txt.SetActive(true);
        }
    }

    public void ShowBluetootOptionsPanel()
    {
        // With Bluetooth off this only asks the system to enable it and leaves the panels
        // unchanged, so the button must be pressed again afterwards.
        if (!AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
        {
            AndroidBluetoothMultiplayer.RequestEnableBluetooth();
        }
        else
        {
            isBluetooth = true;
            if (privateTypePanel != null)
            {
                privateTypePanel.SetActive(false);
            }

            if (localOptionsPanel != null)
            {
                localOptionsPanel.SetActive(true);
            }

            if (OnLocal_txt != null)
            {
                OnLocal_txt.SetActive(true);
            }

            // Bluetooth games are fixed at five: five is selected and the other two choices are
            // hidden, so NumPlayers returns 5.
            toggleFive.isOn = true;

            toggleEight.gameObject.SetActive(false);
            toggleSix.gameObject.SetActive(false);
        }
    }

    public void OnButtonJoinPressed()
    {
        if (isBluetooth)
        {
            NotifyJoinPrivateBluetoothGame();
        }
        else
        {
            NotifyJoinPrivateLocalGame();
        }
    }

    public void OnButtonCreatePressed()
    {
        // The local options panel closes before the callback runs.
        if (localOptionsPanel != null)
        {
            localOptionsPanel.SetActive(false);
        }

        if (isBluetooth)
        {
            NotifyCreatePrivateBluetoothGame();
        }
        else
        {
            NotifyCreatePrivateLocalGame();
        }
    }

    public void OnButtonOnlinePressed()
    {
        if (OnLocal_txt != null)
        {
            // Shows the same text as the local flow and hides the private-type chooser before
            // asking listeners to create the online game.
            OnLocal_txt.SetActive(true);
        }

        if (privateTypePanel != null)
        {
            privateTypePanel.SetActive(false);
        }
        NotifyCreatePrivateOnlineGame();
    }

    /// <summary>
    /// Each Notify method invokes its delegate only when something is assigned, so an unwired
    /// button does nothing.
    /// </summary>
    private void NotifyJoinPrivateLocalGame()
    {
        if (OnJoinPrivateLocalGame != null)
        {
            OnJoinPrivateLocalGame();
        }
    }

    private void NotifyJoinPrivateBluetoothGame()
    {
        if (OnJoinPrivateBluetoothGame != null)
        {
            OnJoinPrivateBluetoothGame();
        }
    }

    private void NotifyCreatePrivateLocalGame()
    {
        if (OnCreatePrivateLocalGame != null)
        {
            OnCreatePrivateLocalGame();
        }
    }

    private void NotifyCreatePrivateOnlineGame()
    {
        if (OnCreatePrivateOnlineGame != null)
        {
            OnCreatePrivateOnlineGame();
        }
    }

    private void NotifyCreatePrivateBluetoothGame()
    {
        if (OnCreatePrivateBluetoothGame != null)
        {
            OnCreatePrivateBluetoothGame();
        }
    }

    #endregion methods
}
