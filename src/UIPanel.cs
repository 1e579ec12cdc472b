/*
 * Shows and hides the panel by toggling its own GameObject; subclasses may override Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : MonoBehaviour {

    //panel elements

    [Header("Common buttons")]
    public Button backButton;

    public void Show() {
        gameObject.SetActive(true);
    }

    public bool IsActive() {
        // activeSelf ignores parents, so this is true even under an inactive parent.
        return gameObject.activeSelf;
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }
}
