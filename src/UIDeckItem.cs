using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry in the deck shop: artwork, title, price, buy button, and a toggle that joins the given
/// group.
/// </summary>
public class UIDeckItem : MonoBehaviour
{

    #region MEMBERS
    [Header("Parts")]
    public Image thumbnail;
    public Toggle toggle;
    public Text titleLabel;

    [Header("Button")]
    public Button buyButton;
    public Text priceLabel;


    #endregion

    public delegate void SelectingDeck(UIDeckItem deck);
    public event SelectingDeck OnSelectingDeck;

    private string id;
    public string Id { get { return id; } }


    private int price;
    public int Price { get { return price; } }
    private string title;
    public string Tittle { get { return title; } }
    
    public bool isOnSale = true;

    /// <summary>
    /// Fills the UI item's field
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="title">Title.</param>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    /// <param name="sprite">Artwork.</param>
    /// <param name="amount">Price.</param>
    /// <param name="isOnSale">If set to <c>true</c> the buy button is shown.</param>
    /// <param name="toggleGroup">Toggle group.</param>
    public void Init( string id, string title, bool isEnabled, Sprite sprite, int amount, bool isOnSale, ToggleGroup toggleGroup)
    {
        this.id = id;

        // toggle is used here before the null check further down, so that check never keeps a
        // missing toggle from failing.
        toggle.interactable = isEnabled;

        // A null sprite keeps whatever artwork the prefab already had.
        if(sprite != null){
            thumbnail.sprite = sprite;
        }

        this.price = amount;
        priceLabel.text = amount.ToString();
        this.isOnSale = isOnSale;
        // Decks not on sale hide the buy button, but they can still be selected through the
        // toggle.
        buyButton.gameObject.SetActive(isOnSale);

        if (toggle != null) toggle.group = toggleGroup;

        this.title = title;
        titleLabel.text = title;

    }


    public void OnSelect()
    {
        // Passes this item so one listener can handle every deck in the list.
        if (OnSelectingDeck != null) OnSelectingDeck(this);
    }

}
