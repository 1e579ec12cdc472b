/*
 * Plays a game's opening sequence: a set of cards rises and fans out, a logo drops in, and a scene
 * load follows. Start resets the card, logo and door positions to their waypoints and starts the
 * card and logo tweens through iTween. When the logo lands, iTween calls nextScene by name on this
 * object, which waits transitionDelay seconds and then loads Navigator.nextScene. closeDoors is a
 * separate path: it slides both doors in and loads the same scene when the bottom door arrives.
 */
using UnityEngine;
using System.Collections;

public class UIIntroAnimation : MonoBehaviour {

    /// <summary>
    /// Angle step in degrees between neighbouring cards when they fan out in open.
    /// </summary>
    public float cardsSeparationDegrees;
    /// <summary>
    /// Subtracted from every card's fan angle, which turns the whole fan.
    /// </summary>
    public float handInclination;

    public GameObject[] cards;
    public GameObject logo;
    public GameObject doorTop;
    public GameObject doorBottom;

    [Header ("Waypoints")]
    public Transform inWp;
    public Transform outWp;
    public Transform logoInWp;
    public Transform logoOutWp;
    public Transform topDoorOutWp;
    public Transform bottomDoorOutWp;
    public Transform topDoorInWp;
    public Transform bottomDoorinWp;

    [Header ("Times")]
    public float riseTime;
    public float fallTime;

    [Header ("Navigator")]
    public Navigator nav;

    public float transitionDelay;

    // Use this for initialization
    void Start () {
        // rise and fallLogo both set their objects' start positions before tweening, so the
        // delayed tweens begin from the waypoints.
        rise ();
        fallLogo ();
        doorTop.transform.position = topDoorOutWp.position;
        doorBottom.transform.position = bottomDoorOutWp.position;
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void rise () {
        // The rise starts after one second, and the logo starts after two, so the cards begin
        // moving before the logo does.
        up (1.0f);
        open (1.0f);
    }

    private void up (float delay) {
        foreach (GameObject card in cards) {
            if (card != null) {
                // Each card is snapped to outWp and then reaches inWp in half of riseTime, while
                // its rotation in open takes the full riseTime.
                card.transform.position = outWp.position;
                Hashtable hash = new Hashtable ();
                hash.Add ("position", inWp.position);
                hash.Add ("time", riseTime / 2);
                hash.Add ("delay", delay);
                hash.Add ("islocal", false);
                hash.Add ("easetype", iTween.EaseType.easeOutQuad);
                iTween.MoveTo (card, hash);
            }
        }
    }

    private void open (float delay) {
        int i = 1;
        foreach (GameObject card in cards) {
            if (card != null) {
                card.transform.rotation = Quaternion.Euler (Vector3.zero);
                Hashtable hash = new Hashtable ();
                // The fan angle is i times the separation minus the inclination. With a separation
                // of 10, an inclination of 25 and three cards, the angles are -15, -5 and 5
                // degrees.
                hash.Add ("z", (cardsSeparationDegrees * i - handInclination));
                hash.Add ("time", riseTime);
                hash.Add ("delay", delay);
                hash.Add ("easetype", iTween.EaseType.easeOutBack);
                hash.Add ("oncomplete", "SetCollapsedState");
                hash.Add ("oncompletetarget", gameObject);
                iTween.RotateTo (card, hash);
            }
            // i counts every slot, including null ones, so a null card leaves a gap in the fan.
            i++;
        }
    }

    public void fallLogo () {
        logo.transform.position = logoOutWp.position;
        Hashtable hash = new Hashtable ();
        hash.Add ("position", logoInWp.position);
        hash.Add ("time", fallTime);
        hash.Add ("delay", 2);
        hash.Add ("islocal", false);
        hash.Add ("easetype", iTween.EaseType.easeOutBack);
        // iTween calls nextScene by name on this object once the logo reaches logoInWp.
        hash.Add ("oncomplete", "nextScene");
        hash.Add ("oncompletetarget", gameObject);
        iTween.MoveTo (logo, hash);
    }

    public void closeDoors () {
        Hashtable hash = new Hashtable ();
        hash.Add ("position", topDoorInWp.position);
        hash.Add ("time", fallTime);
        hash.Add ("islocal", false);
        hash.Add ("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo (doorTop, hash);

        hash = new Hashtable ();
        hash.Add ("position", bottomDoorinWp.position);
        hash.Add ("time", fallTime);
        hash.Add ("islocal", false);
        hash.Add ("easetype", iTween.EaseType.easeOutQuad);
        // Only the bottom door's tween triggers the scene load. Both doors use fallTime, so they
        // finish together.
        hash.Add ("oncomplete", "LoadLoginScene");
        hash.Add ("oncompletetarget", gameObject);
        iTween.MoveTo (doorBottom, hash);
    }

    void nextScene () {
        // LoadLoginScene runs transitionDelay seconds after the logo lands.
        Invoke ("LoadLoginScene",transitionDelay);
    }

    void LoadLoginScene () {
        SceneNavigator.LoadSceneNoAnimation (Navigator.nextScene);
    }
}
