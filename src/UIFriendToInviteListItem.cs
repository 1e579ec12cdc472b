using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row in the invite list that raises an event with the friend's id when its button is pressed.
/// </summary>
public class UIFriendToInviteListItem : MonoBehaviour {

    public delegate void OnSendGameInviteToFriendDelegate(string friendID);
    public event OnSendGameInviteToFriendDelegate OnSendGameInviteToFriend;

    public Text userName;
    private string id;


    /// <summary>
    /// Inits the item.
    /// </summary>
    /// <param name="ID">Identifier.</param>
    /// <param name="playerName">Player name.</param>
    /// <param name="onSendGameInviteToFriendDelegate">On send game invite to friend delegate.</param>
    public void InitItem(string ID, string playerName, OnSendGameInviteToFriendDelegate onSendGameInviteToFriendDelegate = null){

        id = ID;
        userName.text = playerName;

        // Handlers pile up if the item is started again; null adds nothing.
        OnSendGameInviteToFriend += onSendGameInviteToFriendDelegate;
    }

	/// <summary>
    /// Determines whether the specified <see cref="UIFriendToInviteListItem"/> is equal to the current ID.
	/// </summary>
	/// <param name="ID"> Item's ID.</param>
	/// <returns> <c>true</c> if the specified <see cref="ID"/> is equal to the
	/// current ID; otherwise, <c>false</c>.</returns>
	public bool EqualsTo(string ID){
        // Throws if ID is null; the comparison is ordinal and case-sensitive.
        return ID.Equals(id);
	}

    /// <summary>
    /// Raises the send invite button clicked event.
    /// </summary>
    public void OnSendInviteButtonClicked() 
    {
        if (OnSendGameInviteToFriend != null) OnSendGameInviteToFriend(id);        
    }

    /// <summary>
    /// Remove this instance.
    /// </summary>
    public void Remove(){
        Destroy(gameObject);
    }

}
