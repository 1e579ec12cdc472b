/*
 * Popup that raises OnExit from its exit click handler, if anyone subscribes.
 */
using UnityEngine;

public class UICloseAppPopup : UIPopup
{
    #region DELEGATES
    public delegate void OnExitDelegate();
    public event OnExitDelegate OnExit;
    #endregion

    public void OnExitClicked()
    {
        if (OnExit != null)
        {
            OnExit();
        }
    }
}
