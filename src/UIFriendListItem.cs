/*
 * One friend row: InitItem stores the friend's id and name, fills the optional level and coin
 * labels and picks invite or remove mode; the remove button passes id and name to the attached
 * delegates, while Remove destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendListItem : MonoBehaviour
{

    #region MEMBERS

    public Text friendNameText;
    public Text friendLevelText;
    public Text friendCoinsText;

    public GameObject toggle;
    public GameObject removeButton;

    public delegate void OnFriendRemoveDelegate(string friendID, string friendName);
    public OnFriendRemoveDelegate OnFriendRemove;

    private string friendID;
    private string friendName;
    private bool isSelected;
    private bool isToogle;
    #endregion MEMBERS

    #region Accessors

    public bool IsToggle
    {
        // The two controls are exclusive: invite mode shows the toggle, otherwise the remove
        // button shows.
        set
        {
            isToogle = value;
            toggle.SetActive(isToogle);
            removeButton.SetActive(!isToogle);

        }
        get { return isToogle; }
    }

    public string FriendID
    {
        get { return friendID; }
    }

    #endregion Accessors


    #region METHODS

    /// <summary>
    /// Inits the item.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="isForInvite">If set to <c>true</c> is for invite.</param>
    /// <param name="onFriendRemoveDelegate">On friend remove delegate.</param>
    public void InitItem(string id, string name, bool isForInvite, OnFriendRemoveDelegate onFriendRemoveDelegate = null)
    {
        // Level and coins default to 0.
        InitItem(id, name, 0, 0, isForInvite, onFriendRemoveDelegate);
    }

    public void InitItem(string id, string name, int level, int coins, bool isForInvite, OnFriendRemoveDelegate onFriendRemoveDelegate = null)
    {
        this.friendID = id;
        this.friendName = name;

        if (friendNameText != null){
            friendNameText.text = name;
        }

        if (friendLevelText != null)
        {
            friendLevelText.text = level.ToString();
        }

        if (friendCoinsText != null)
        {
            friendCoinsText.text = coins.ToString();
        }

        IsToggle = isForInvite;
        // Adds to delegates already attached, so calling InitItem twice with the same listener
        // makes it fire twice per removal; a null argument adds nothing.
        OnFriendRemove += onFriendRemoveDelegate;
    }
    #endregion METHODS

    /// <summary>
    /// Remove this instance.
    /// </summary>
    public void Remove()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Buttons listeners
    /// </summary>
    public void OnRemoveButtonClicked()
    {
        // Only notifies; the row is not destroyed here.
        if (OnFriendRemove != null) OnFriendRemove(friendID, friendName);
    }

}
