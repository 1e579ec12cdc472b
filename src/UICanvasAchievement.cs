/*
 * Queues achievement messages and shows them one at a time by sliding a bubble between two
 * waypoints with iTween. AddMessage appends to the queue and schedules ShowNext. For premium users
 * it also probes the network and records the achievement through PlayfabUser. ShowNext takes the
 * first message and slides the bubble in, then StartCountdown waits stayTime, Hide slides it out,
 * and OnIsHidden shows the next one. A ShowNext call on an empty queue destroys the game object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;

public class UICanvasAchievement : MonoBehaviour {
	[Header("Parts")]
	public GameObject outWP;
	public GameObject inWP;
	public GameObject bubble;
	public Text label;
	[Header("Values")]
	public float animationTime;
	public float stayTime;
	[Header("Sound")]
	public AudioSource audioSource;
	public AudioClip audioClip;

	/// <summary>
	/// While a message is on screen this is false, so extra ShowNext calls scheduled by AddMessage
	/// return at once and the queue drains through OnIsHidden instead.
	/// </summary>
	private bool isHidden = true;

	/// <summary>
	/// Waiting messages, oldest first, created on first use in AddMessage.
	/// </summary>
	private List<string> pile;
	private PlayfabUser playfabUser;

	void Awake () {
		this.isHidden = true;
		this.playfabUser = new PlayfabUser(false);
	}

	void Start() {
		// Parks the bubble at the outer waypoint so the first slide starts from there.
		this.bubble.transform.localPosition = this.outWP.transform.localPosition;
	}

	void OnEnable() {
		// Handlers are attached here only if Awake has already created the user.
		if (playfabUser != null) {
			this.playfabUser.OnUserDataFail += HandleOnUserDataFail;
			this.playfabUser.OnUserDataSuccess += HandleOnUserDataSuccess;
		}
	}
	void OnDisable() {
		if (playfabUser != null) {
			this.playfabUser.OnUserDataFail -= HandleOnUserDataFail;
			this.playfabUser.OnUserDataSuccess -= HandleOnUserDataSuccess;
		}
	}

	public void AddMessage(string msg, AchievementTypes type) {
		if (pile == null)
			pile = new List<string>();

		pile.Add(msg);

        // Playfab
        if (playfabUser == null)
        {
            // AddMessage can run before Awake has created the user (on an object not yet active),
            // so the user is created and the handlers attached here.
            playfabUser = new PlayfabUser(false);
            this.playfabUser.OnUserDataFail += HandleOnUserDataFail;
            this.playfabUser.OnUserDataSuccess += HandleOnUserDataSuccess;
        }
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
        {
            TestConnectionAndSave(type);           
        }
		// Each call schedules its own ShowNext, and only one that finds isHidden true starts a
		// display.
		this.Invoke("ShowNext", 0.2f);
	}

	private void ShowNext() {
		if (this.isHidden) {
			this.isHidden = false;
			// After the last message hides, OnIsHidden calls ShowNext once more and this branch
			// removes the whole object.
			if (this.pile.Count == 0) {
				Destroy();
			} else {
				Playsound();
				this.label.text = this.pile[0];

				// Animation in
				Hashtable hash = new Hashtable();
				hash.Add("position", inWP.transform.localPosition);
				hash.Add("islocal", true);
				hash.Add("time", animationTime);
				hash.Add("easetype", iTween.EaseType.easeOutExpo);
				// iTween calls StartCountdown on this object when the slide in ends, which starts
				// the stay timer.
				hash.Add("oncomplete", "StartCountdown");
				hash.Add("oncompletetarget", gameObject);
				iTween.MoveTo(bubble, hash);

				// Removed only after its text has been copied into the label.
				this.pile.RemoveAt(0);
			}
		}
	}

	public void Hide() {
		// Animation out
		Hashtable hash = new Hashtable();
		hash.Add("position", outWP.transform.localPosition);
		hash.Add("islocal", true);
		hash.Add("time", animationTime);
		hash.Add("easetype", iTween.EaseType.easeInExpo);
		// OnIsHidden runs after the slide out and chains to the next message.
		hash.Add("oncomplete", "OnIsHidden");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveTo(bubble, hash);
	}

	private void StartCountdown() {
		this.Invoke("Hide", this.stayTime);
	}

	private void Destroy() {
		Destroy(this.gameObject);
	}

	private void OnIsHidden() {
		this.isHidden = true;
		this.ShowNext();
	}

	// Playfab
	void HandleOnUserDataFail(string msg) {
		TFUtils.TFLog("User data failed", GetType());
	}
	void HandleOnUserDataSuccess() {
		TFUtils.TFLog("User data succeeded", GetType());
	}

	private void Playsound() {
		if (this.audioSource != null && this.audioClip != null)
		this.audioSource.PlayOneShot(this.audioClip);
	}

	private void TestConnectionAndSave(AchievementTypes type)
	{
		// An empty string means no connection, because GetHtmlFromUri returns empty on any
		// exception or on a status outside its range.
		string result = GetHtmlFromUri("http://google.com");
		if (result == string.Empty)
		{
			// No connection
			return;
		}
		// A connection counts only if the first 80 characters read contain this marker;
		// FailedAchievement is set before the update is sent.
		if (result.Contains("schema.org/WebPage"))
		{
			// Connection
			TFMonoBehaviourSingleton<GlobalState>.Instance.playfabSync.FailedAchievement = type;	
			playfabUser.UpdateUserAchievement(type.ToString(), DateTime.Today.ToShortDateString());
		}
	}

	public string GetHtmlFromUri(string resource)
	{
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        // Milliseconds; GetResponse is synchronous, so the calling thread waits up to this long.
        req.Timeout = 5000; // 5 second timeout
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts 200 through 298: a 204 passes, while a 301 leaves html empty.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document
                        char[] cs = new char[80];
                        // ReadBlock fills fewer than 80 slots only if the page ends first. The
                        // rest stay '\0' and are still appended below.
                        sr.ReadBlock(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                        sr.Close();
                    }

                }
            }
        }
        catch 
        {
            // Any exception from the request, response or read, including the timeout, gives an
            // empty string.
            return string.Empty;
        }
        
        return html;
	}
}
