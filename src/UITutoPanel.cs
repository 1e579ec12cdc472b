using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged tutorial; one panel is visible at a time and the buttons are hidden at each end.
/// </summary>
public class UITutoPanel : UIPanel {
    #region PUBLIC_ATTRIBUTES
    public GameObject [] panels;

    [Header("Control Buttons")]
    public Button nextPage;
    public Button previousPage;
    #endregion

    #region PRIVATE_ATTRIBUTES
    private int currentPageIndex;
    #endregion

    #region MONO_BEHAVIOUR_METHODS
    void Awake()
    {
        // With no panels set, OnEnable still indexes panels[0] and throws.
        if(panels == null)
        {
            panels = new GameObject[0];
        }
    }

    void OnEnable()
    {
        // The tutorial always starts from the first page when it is shown.
        currentPageIndex = 0;
        ShowButtons();
        foreach (GameObject panel in panels)
        {
            if(panel != null)
            {
                panel.SetActive(false);
            }
        }
        panels[currentPageIndex].SetActive(true);
    }
    #endregion

    void ShowButtons()
    {
        if (currentPageIndex == panels.Length - 1)
        {
            nextPage.gameObject.SetActive(false);                       
        }
        else
        {
            nextPage.gameObject.SetActive(true);
        }

        if (currentPageIndex == 0)
        {
            previousPage.gameObject.SetActive(false);
        }
        else
        {
            previousPage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// It is called when the user wants to show the next tutorial page.
    /// </summary>
    public void ShowNextPage()
    {
        // The buttons stop at the last page, and so does this check.
        if (panels.Length != 0 && currentPageIndex < panels.Length - 1)
        {
            panels[currentPageIndex].SetActive(false);
            currentPageIndex++;
            panels[currentPageIndex].SetActive(true);
            ShowButtons();
        }
    }

    /// <summary>
    /// It is called when the user wants to show the previous tutorial page.
    /// </summary>
    public void ShowPreviousPage()
    {
        if (panels.Length != 0 && currentPageIndex > 0)
        {
            panels[currentPageIndex].SetActive(false);
            currentPageIndex--;
            panels[currentPageIndex].SetActive(true);
            ShowButtons();
        }
    }
}
