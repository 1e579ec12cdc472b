/*
 * Builds the achievements panel: one button per achievement type, each showing its description
 * through the message system when highlighted. Awake creates the economy helper, OnEnable finds or
 * creates the shared spinner, and Start then either fills the empty container or refreshes the
 * existing buttons. Highlight handlers are added while the panel is enabled and removed when it is
 * disabled. A coroutine keeps the container's horizontal position pinned at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using SmartLocalization;


/// <summary>
/// Achievements panel script.
/// </summary>
public class UIPanelAchievements : UIPanel
{
    [Header("Achievements")]
    public GameObject achievementContainer;
    public GameObject achievementPrefab;

    [Header("Message system")]
    public UIMenuMessages messageSystem;

    /// <summary>
    /// Holds the buttons created by Populate, so that AddDelegates and RemoveDelegates can reach
    /// them.
    /// </summary>
    private List<UIAchievement> achievements = new List<UIAchievement>();
    private PlayfabEconomy playfabEconomy;
    private GameObject spinnerObject;
    private UISpinner spinner;

    private void Awake()
    {
        playfabEconomy = new PlayfabEconomy(false);
    }

    private void OnEnable()
    {
        AddDelegates();

        // On the first enable the container is still empty, so Start populates it instead; later
        // enables only reread each achievement's state.
        if (achievementContainer.transform.childCount != 0)
            Refresh();
        // This runs before Start, so spinner is already set when Populate calls spinner.Stop().
        spinnerObject = GameObject.FindGameObjectWithTag("Spinner");
        if (spinnerObject == null)
        {
            GameObject spinnerPrefab = Resources.Load<GameObject>("Prefabs/Others/Spinner");
            spinnerObject = Instantiate(spinnerPrefab);
        }
        if(spinnerObject != null)
        {
            // The UISpinner component is on the spinner object's first child, not on its root.
            spinner = spinnerObject.transform.GetChild(0).gameObject.GetComponent<UISpinner>();
        }
    }

    private void OnDisable()
    {
        RemoveDelegates();
    }

    private void Start()
    {
        // Start runs only once, so a container that already has children is refreshed rather than
        // filled a second time.
        if (achievementContainer.transform.childCount == 0)
            Populate();
        else
            Refresh();
        
        StartCoroutine(myUpdate());
    }

    IEnumerator myUpdate()
    {
        while (true)
        {
            // Every 0.2 seconds the world x position is reset to 0, while y is left free.
            if(achievementContainer.transform.position.x!=0)
            {
                achievementContainer.transform.position = new Vector2(0, achievementContainer.transform.position.y);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    #region PlayfabLogin

    private void HandleOnLoginFail(string msg)
    {
        Debug.Log("Login fail (guest): " + msg);

        // A failed guest login shows the catalog error message instead of the achievements.
        messageSystem.ShowCatalogErrorMessage();
    }

    private void HandleOnLoginSuccess(bool retrieveUserInfo)
    {
        Debug.Log("Login success (guest)");

        // After a successful guest login, the catalog items are requested from the economy helper.
        playfabEconomy.GetCatalogItems();
    }

    #endregion

    /// <summary>
    /// Event raised when an achievement is highlighted.
    /// </summary>
    /// <param name="achievement"></param>
    public void OnSelectingAchievement(UIAchievement achievement)
    {
        messageSystem.ShowCustomMessage(achievement.GetDescription());
    }

    /// <summary>
    /// Populates the achievement container.
    /// </summary>
    private void Populate()
    {
        if (achievementContainer == null || achievementPrefab == null)
            return;

        // Make sure the cointainer is active.
        achievementContainer.SetActive(true);

        // Create all buttons.
        for (int i = 1; i < Enum.GetNames(typeof(AchievementTypes)).Length; i++) // All achievements
        {
            GameObject newAchievementObj = Instantiate(achievementPrefab); // Instantiate new prefab.
            UIAchievement newAchievement = newAchievementObj.GetComponent<UIAchievement>();

            // Verify it is an achievement object
            if (newAchievement != null)
            {
                Achievement achievement = new Achievement((AchievementTypes)i);
                if (achievement.Type == AchievementTypes.TheCreation)
                    TFUtils.TFLog(string.Empty);
                // Initialize.
                newAchievement.Init(achievement);

                // Set delegate
                newAchievement.OnSelectingAchievement += OnSelectingAchievement;

                // Add to our list.
                achievements.Add(newAchievement);
            }

            // Parent it to the container.
            newAchievementObj.transform.SetParent(achievementContainer.transform);
            // Default scale.
            newAchievementObj.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }

       spinner.Stop();
    }

    public void Refresh()
    {
        if (achievementContainer == null)
            return;

        // Make sure the cointainer is active.
        achievementContainer.SetActive(true);

        // Update all achievements.
        for (int i = 0; i < achievementContainer.transform.childCount; i++) // All achievements
        {
            Transform child = achievementContainer.transform.GetChild(i);
            UIAchievement achivement = child.GetComponent<UIAchievement>();

            // Verify it is an achievement object
            if (achivement != null)
            {
                // A new Achievement of the same type is built so the button picks up current
                // progress without being recreated.
                achivement.Init(new Achievement(achivement.Achievement.Type)); // Update the scriptable object achievement
            }
        }
    }

    /// <summary>
    /// Add all delegates.
    /// </summary>
    private void AddDelegates()
    {
        // OnDisable removes these handlers, so re-enabling adds them back; on the first enable the
        // list is empty, and Populate subscribes each new button itself.
        foreach (UIAchievement achievement in achievements)
        {
            // Set delegate for achievement highlight.
            achievement.OnSelectingAchievement += OnSelectingAchievement;
        }
    }

    /// <summary>
    /// Remove all delegates.
    /// </summary>
    private void RemoveDelegates()
    {
        foreach (UIAchievement achievement in achievements)
        {
            // Remove delegate for achievement highlight.
            achievement.OnSelectingAchievement -= OnSelectingAchievement;
        }
    }
}
