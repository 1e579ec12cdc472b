/*
 * Runs a curtain transition in which iTween moves a top and a bottom blind between waypoints.
 * Close and Open only record a request in nextState. A coroutine checks that request every 0.2
 * seconds and starts a move only while the blinds rest fully open or fully closed. When closing
 * finishes and Close was given a scene name, that scene loads asynchronously. Once the load is
 * done, the blinds are asked to open again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class UIBlindsController : MonoBehaviour {

	enum BlindsStates
	{ 
		NONE,
		OPEN,OPENING,
		CLOSED,CLOSING,
	}

	[Header("Time")]
	public float openingTime;
	public float closingTime;

    [Header("Blinds")]
	public GameObject topBlind;
	public GameObject bottomBlind;

    [Header("WayPoints")]
    public Transform topInWp;
    public Transform topOutWp;
    public Transform bottomInWp;
    public Transform bottomOutWp;

    [Header("Loading Text")]
    public Text loadingText;

    private string scene;
    private AsyncOperation async;
    private bool isLoading;

    private BlindsStates currentState;
    private BlindsStates nextState;

    void Awake()
    {
        // The blinds begin open, so Start parks them at the out waypoints.
        currentState = BlindsStates.OPEN;
        nextState = BlindsStates.NONE;

        isLoading = false;
    }
	// Use this for initialization

	void Start () {

        if (currentState == BlindsStates.OPEN)
        {
            topBlind.transform.localPosition = topOutWp.localPosition;
            bottomBlind.transform.localPosition = bottomOutWp.localPosition;
        }
		StartCoroutine(myUpdate ());
	}

	IEnumerator myUpdate()
	{
		while (true) {
			// Requests are acted on only in resting states. A request made mid-move waits for the
			// move to end and then starts within 0.2 seconds.
			if (currentState == BlindsStates.CLOSED || currentState == BlindsStates.OPEN) {
				if (nextState == BlindsStates.CLOSING) {
					CloseBlinds();
				}
				if (nextState == BlindsStates.OPENING) {
					OpenBlinds();
				}
			}

            // Loading is polled rather than awaited; once the operation reports done, the blinds
            // are asked to reopen.
            if (isLoading)
            {
                if (async != null)
                {
                    if (async.isDone)
                    {
                        isLoading = false;
                        Open();
                    }
                }
            }
            yield return new WaitForSeconds(0.2f);
		}
	}

	void OpenBlinds(){
		if (currentState == BlindsStates.CLOSED) {
			currentState = BlindsStates.OPENING;
			// Clearing nextState consumes the request, so the next tick does not start the move
			// again.
			nextState = BlindsStates.NONE;
			Hashtable topParameters = new Hashtable();
			topParameters.Add("position", topOutWp.localPosition);
			topParameters.Add("islocal", true);
			topParameters.Add("time", openingTime);
			topParameters.Add("easetype", iTween.EaseType.easeInExpo);
			// Only the top blind's tween reports completion. Both blinds use the same duration, so
			// its end stands for the pair.
			topParameters.Add("oncomplete", "OnOpenBlinds");
			topParameters.Add("oncompletetarget", gameObject);
			iTween.MoveTo(topBlind, topParameters);
			Hashtable bottomParameters = new Hashtable();
			bottomParameters.Add("position", bottomOutWp.localPosition);
			bottomParameters.Add("islocal", true);
			bottomParameters.Add("time", openingTime);
			bottomParameters.Add("easetype", iTween.EaseType.easeInExpo);
			iTween.MoveTo(bottomBlind, bottomParameters);
		}
	}

	void CloseBlinds(){
		if (currentState == BlindsStates.OPEN) {
			currentState = BlindsStates.CLOSING;
			nextState = BlindsStates.NONE;
			Hashtable topParameters = new Hashtable();
			topParameters.Add("position", topInWp.localPosition);
			topParameters.Add("islocal", true);
			topParameters.Add("time", closingTime);
			topParameters.Add("easetype", iTween.EaseType.easeOutExpo);
			topParameters.Add("oncomplete", "OnClosedBlinds");
			topParameters.Add("oncompletetarget", gameObject);
			iTween.MoveTo(topBlind, topParameters);
			Hashtable bottomParameters = new Hashtable();
			bottomParameters.Add("position", bottomInWp.localPosition);
			bottomParameters.Add("islocal", true);
			bottomParameters.Add("time", closingTime);
			bottomParameters.Add("easetype", iTween.EaseType.easeOutExpo);
			iTween.MoveTo(bottomBlind, bottomParameters);
		}
	}

	void OnOpenBlinds(){
		currentState = BlindsStates.OPEN;
	}

	void OnClosedBlinds(){
		currentState = BlindsStates.CLOSED;
        // When Close was passed a scene name, that scene starts loading once the screen is
        // covered, and the operation is kept so the coroutine can watch it.
        if(scene != string.Empty)
        {
            isLoading = true;
            async = SceneManager.LoadSceneAsync(scene);
        }
	}

	public void Open(){
		// The coroutine acts on this only once the blinds are fully closed; until then the request
		// waits.
		nextState = BlindsStates.OPENING;
	}

    public void Close(string nextScene = "")
    {
        // Repeated close requests keep the first scene name, also while the curtain is closing.
        if (currentState != BlindsStates.CLOSED && currentState != BlindsStates.CLOSING && nextState != BlindsStates.CLOSING)
        {
            scene = nextScene;
            nextState = BlindsStates.CLOSING;
        }

    }

	public void SetLoadingText(string text){
		loadingText.text = text;
	}
}
