/*
 * Fills the menu header with the logged-in user's avatar, name and virtual currency balance from
 * GlobalState; reload runs in Start and can be called again to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuAvatar : MonoBehaviour
{
    public Image avatar;
    public Text nickname;
    public Text coins;

    // Use this for initialization
    void Start()
    {
        this.reload();
    }

    public void reload()
    {
                avatar.sprite = TFMonoBehaviourSingleton<GlobalState>.Instance.GetLoggedUserAvatar();
        string nick = TFMonoBehaviourSingleton<GlobalState>.Instance.GetLoggedUserName();
        // A null or empty name shows a fixed placeholder.
        if (nick == string.Empty || nick == null) nick = "NO NICKNAME";
        nickname.text = nick;
        coins.text = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance.ToString();
    }
}
