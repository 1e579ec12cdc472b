/*
 * Popup confirming a purchase that shows one of three templates, for avatars, decks or
 * backgrounds, chosen by the item type passed to Open.
 */
using UnityEngine;

public class UIConfirmBuyPopup : UIPopup {
    public enum ItemTypes
    {
        Avatars,
        Decks,
        Backgrounds
    }

    #region PUBLIC_ATTRIBUTES
    public GameObject avatarsPopup;
    public GameObject decksPopup;
    public GameObject backgroundsPopup;
    #endregion

    /// <summary>
    /// Opens the popup and loads the correct template.
    /// </summary>
    /// <param name="type"></param>
    public void Open(ItemTypes type)
    {
        // Opens the base popup, then hides all three templates so only the one chosen below ends
        // up active.
        Open();
        avatarsPopup.SetActive(false);
        decksPopup.SetActive(false);
        backgroundsPopup.SetActive(false);

        switch (type)
        {
            case ItemTypes.Avatars:
                avatarsPopup.SetActive(true);
                break;

            case ItemTypes.Decks:
                decksPopup.SetActive(true);
                break;

            case ItemTypes.Backgrounds:
                backgroundsPopup.SetActive(true);
                break;

            // Reached only for values outside the three named members, such as a cast integer;
            // then every template stays hidden.
            default:
                TFUtils.TFLogError("Non seted itemtype at ConfirmBuyPopup");
                break;
        }
    }
}
