using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// UI that represents the game info display when the player is in a game, it also displays the trump
/// </summary>
public class UIGameInfo : MonoBehaviour
{
    /// <summary>
    /// The hand text.
    /// </summary>
    public Text handText;

    /// <summary>
    /// The trumph sprite that represents the current suit of the played hand.
    /// </summary>
    [Header("Trumph")]
    public UICard currentSuit;

    /// <summary>
    /// The double punctuation icon. The icon refers to the UI that appears when the double punctuation is on.
    /// </summary>
    public Image doublePunctuationIcon;

    /// <summary>
    /// The prizes that are displayable by the parent GameObject at game start.
    /// </summary>
    [Header("Prizes")]
    public GameObject prizes;

    /// <summary>
    /// The prize text text label.
    /// </summary>
    public Text bigPrize, mediumPrize, smallPrize;

    [Header("Round Info")]
    public Text roundInfo;
    public Text roundType;

    private int roundNumber; // internal hand counter

    private CardsResources cardsResources;
    public int RoundNumber { get { return roundNumber; } }
    private CardsResources CardsResources
    {
        get
        {
            if(cardsResources == null)
            {
                // The lookup only runs while the cached reference is null, so a scene without this
                // object repeats the search on every access and the property returns null.
                var go = GameObject.Find("CardsResources");
                if(go != null)
                {
                    cardsResources = go.GetComponent<CardsResources>();
                }
            }
            return cardsResources;
        }
    }

    private string cardString = string.Empty;
    private string cardsString = string.Empty;
    private string roundString = string.Empty;
    // Use this for initialization
    void Start()
    {
        // local game and host game should not display the prize
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame() ||
            TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE ||
            TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE ||
            TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.OFFLINE)
        {
            // Prizes are hidden for local, private online and offline games, so SetPrizes has no
            // visible effect there.
            prizes.SetActive(false);
        }

        // Since Awake() of UIGameMessages is called before this script, the initial language is already set and
        // will not trigger OnChangeLanguage delegate
        var languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;
        // Subscribing before calling ChangeLanguage lets the handler fill the card, cards and
        // round strings now; if the order were swapped they would stay empty until the next
        // language change.
        languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

        // Starting at -1 makes the UpdateHand call below show 0; each later call adds one, so
        // after the first deal the counter reads 1.
        roundNumber = -1; // initial game - round will be incremented when UpdateHand is called after cards are given
        UpdateHand();
    }

    /// <summary>
    /// Updates the hand text.
    /// </summary>
    public void UpdateHand()
    {
        roundNumber++;
        handText.text = roundNumber.ToString();
    }

    /// <summary>
    /// Sets the prizes.
    /// </summary>
    public void SetPrizes(int big, int medium, int small)
    {
        bigPrize.text = big.ToString();
        mediumPrize.text = medium.ToString();
        smallPrize.text = small.ToString();    
    }

    /// <summary>
    /// Updates the round info.
    /// </summary>
    /// <param name="numOfCards">Number of cards.</param>
    public void UpdateRoundInfo(int numOfCards, Round.ERoundType type, int roundNum, int maxRounds)
    {
        // Uses the singular word only when exactly one card is dealt, so 1 gives "<round> 1
        // <card>" and 0 or 5 give the plural word.
        roundInfo.text = roundString + " " + numOfCards + (numOfCards == 1 ? " " + cardString : " " + cardsString);

        var roundTypeStr = string.Empty;
        if(type == Round.ERoundType.Normal)
        {
            // Normal rounds show only the type, while every other type also shows its progress,
            // e.g. roundNum 2 and maxRounds 5 give " 2/5".
            roundType.text = UIGameMessages.normal.ToUpper();
        }
        else if(type == Round.ERoundType.Bid)
        {
            roundTypeStr = UIGameMessages.bidded;
            roundType.text = roundTypeStr.ToUpper() + " " + roundNum + "/" + maxRounds;
        }
        else if(type == Round.ERoundType.GoldenHand)
        {
            roundTypeStr = UIGameMessages.golden;
            roundType.text = roundTypeStr.ToUpper() + " " + roundNum + "/" + maxRounds;
        }
        else
        {
            // Any type without its own branch still shows progress, under this fixed label.
            roundTypeStr = "NON PROVIDED ROUNDTYPE";
            roundType.text = roundTypeStr.ToUpper() + " " + roundNum + "/" + maxRounds;
        }
    }

    public void ResetRoundInfo()
    {
        // Clears both labels, so they stay blank until UpdateRoundInfo runs again.
        roundInfo.text = string.Empty;
        roundType.text = string.Empty;
    }

    /// <summary>
    /// Sets the correct suit of the trump based on the last card of the deck (in case a trump is involved - otherwise it would be n/a)
    /// </summary>
    public void SetCurrentSuitCard(Card suitCard)
    {
        var resources = this.CardsResources;
        // Without card resources the trump card is left unchanged instead of failing.
        if(resources != null)
        {
            var sprite = resources.GetCardSprite(suitCard.Suit, suitCard.Number);
            // A card whose suit is none is passed with show set to false.
            var show = suitCard.Suit == ECardSuit.none ? false : true;
            currentSuit.SetSprite(sprite, show);
        }
    }

    /// <summary>
    /// Shows the double punctuation.
    /// </summary>
    /// <param name="isDouble">If set to <c>true</c> is double.</param>
    public void ShowDoublePunctuation(bool isDouble)
    {
        // The icon is optional, so when it is not assigned the call does nothing.
        if (doublePunctuationIcon != null)
        {
            doublePunctuationIcon.gameObject.SetActive(isDouble);
        }
    }

    // language updates
    private void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        cardString = thisLanguageManager.GetTextValue("ptg.UIGameInfo.cardString");
        cardsString = thisLanguageManager.GetTextValue("ptg.UIGameInfo.cardsString");
        roundString = thisLanguageManager.GetTextValue("ptg.UIGameInfo.roundString");
    }
}
