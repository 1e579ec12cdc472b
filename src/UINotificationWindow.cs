/*
 * Rotates news messages through a text banner. Start either requests news from PlayFab, when none
 * is cached and the user has a premium account, or goes straight to the success handler. That
 * handler starts a cycle in which ShowNotification shows the next cached item and reschedules
 * itself every 10 seconds. Each change stores the text in nextMessage and slides the old text up
 * to topWP. Show then jumps the text to bottomWP, sets the new message and eases it into centerWP.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class UINotificationWindow : MonoBehaviour
{
	[Header("Parts")]
	public Text notificationText;

	[Header("Way Points")]
	public Transform topWP;
	public Transform centerWP;
	public Transform bottomWP;

	private string nextMessage;

	private int currentNotification;

	private PlayfabNews playfabNews;

	[Header("Values")]
	public float animationTime = 0.5f;

	#region MonoBehaviour functions

	void Awake()
	{
		nextMessage = string.Empty;
		playfabNews = new PlayfabNews (false);
	}

	void OnEnable()
	{
		if (playfabNews == null)
		{
			playfabNews = new PlayfabNews (false);
		}
		// Paired with the removals in OnDisable, so a disabled window gets no news callbacks.
		this.playfabNews.OnNewsFail +=  HandleOnNewsFail;
		this.playfabNews.OnNewsSuccess += HandleOnNewsSuccess;
	}

	void OnDisable()
	{
		this.playfabNews.OnNewsFail -= HandleOnNewsFail;
		this.playfabNews.OnNewsSuccess -= HandleOnNewsSuccess;
	}

	// Use this for initialization
	void Start()
	{
		if (TFMonoBehaviourSingleton<GlobalState>.Instance.News == null && TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
			playfabNews.RetrieveNews (10);
		else
			HandleOnNewsSuccess ();
	}

	void HandleOnNewsFail ()
	{
		Debug.Log ("Retrieving news failed");
	}

	void HandleOnNewsSuccess ()
	{
		Debug.Log ("Retrieving news succeeded");
		ShowNotification ();
	}
	#endregion

	public void ClearNotificationsWindow()
	{
		notificationText.text = string.Empty;
	}

	public void ShowNotification(string message)
	{
		WriteNotification (message);

		// Clears pending Invoke calls so the manual message stays up a full 10 seconds before the
		// rotation resumes.
		CancelInvoke ();
		base.Invoke ("ShowNotification", 10.0f);
	}

	public void ShowNotification()
	{
		if (TFMonoBehaviourSingleton<GlobalState>.Instance.News != null && TFMonoBehaviourSingleton<GlobalState>.Instance.News.Count > 0)
		{
			// Wraps the counter over the list: with 3 items and currentNotification at 4, item 1
			// is shown.
			int selectedIndex = currentNotification % (TFMonoBehaviourSingleton<GlobalState>.Instance.News.Count);
			WriteNotification (TFMonoBehaviourSingleton<GlobalState>.Instance.News[selectedIndex].Content);
			currentNotification++;
		}

		base.Invoke ("ShowNotification", 10.0f);
	}

	private void WriteNotification (string msg) 
	{
		nextMessage = msg;
		Hide ();
	}

	private void Hide()
	{
		Hashtable moveParams = new Hashtable ();
		moveParams.Add ("position", topWP.localPosition);
		moveParams.Add ("islocal", true);
		moveParams.Add ("time", animationTime);
		moveParams.Add ("easetype", iTween.EaseType.easeInExpo);
		// iTween calls Show on this GameObject when the slide-out ends, so the new text appears
		// only once the old one has left.
		moveParams.Add ("oncomplete", "Show");
		moveParams.Add ("oncompletetarget", gameObject);

		iTween.MoveTo (notificationText.gameObject, moveParams);
	}

	private void Show() 
	{
		notificationText.gameObject.transform.localPosition = bottomWP.localPosition;
		notificationText.text = nextMessage;

		Hashtable moveParams = new Hashtable ();
		moveParams.Add ("position", centerWP.localPosition);
		moveParams.Add ("islocal", true);
		moveParams.Add ("time", animationTime);
		moveParams.Add ("easetype", iTween.EaseType.easeOutExpo);

		iTween.MoveTo (notificationText.gameObject, moveParams);
	}
}
