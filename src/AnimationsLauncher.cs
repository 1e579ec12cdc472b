/*
 * Plays one of four suit animations with its sound at a shared waypoint, and hides them again.
 * LaunchAnimation picks the animation object and clip by suit, moves the object to the waypoint's
 * local x and y at a fixed depth, activates it and plays the clip once on aSource. Remove
 * deactivates whichever animation objects are assigned. The show methods take no arguments and
 * each call LaunchAnimation with one fixed suit.
 */
using UnityEngine;

public class AnimationsLauncher : MonoBehaviour {

    public Transform animationWP;

    public GameObject goldAnimation;
    public GameObject swordsAnimation;
    public GameObject clubsAnimation;
    public GameObject cupsAnimation;

    [Header("Audio")]
    public AudioSource aSource;
    public AudioClip cupClip;
    public AudioClip goldClip;
    public AudioClip clubClip;
    public AudioClip swordClip;

    /// <summary>
    /// Local z given to every launched animation in place of the waypoint's own z.
    /// </summary>
    public float fixedZ = 170;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// A suit whose animation slot is unassigned is skipped entirely, sound included, so a missing
    /// object never plays its clip alone.
    /// </summary>
    public void LaunchAnimation(ECardSuit suit) 
    {
        TFUtils.TFLog("Launch anmiation "+suit.ToString());
        switch (suit) {
        case ECardSuit.clubs:
            
            if (clubsAnimation != null)
            {
                // Placement reads the waypoint's local coordinates, not its world position, and is
                // set again on every launch.
                clubsAnimation.transform.localPosition = new Vector3(animationWP.localPosition.x, animationWP.localPosition.y, fixedZ);
                clubsAnimation.SetActive(true);
                aSource.PlayOneShot(clubClip);
            }
            break;

        case ECardSuit.swords:

            if (swordsAnimation != null)
            {
                swordsAnimation.transform.localPosition = new Vector3(animationWP.localPosition.x, animationWP.localPosition.y, fixedZ);
                swordsAnimation.SetActive(true);
                aSource.PlayOneShot(swordClip);
            }
            break;

        case ECardSuit.gold:

            if (goldAnimation != null)
            {
                    goldAnimation.transform.localPosition = new Vector3(animationWP.localPosition.x, animationWP.localPosition.y, fixedZ);
                    goldAnimation.SetActive(true);
                    aSource.PlayOneShot(goldClip);
            }
            break;

        case ECardSuit.cups:
            
            if (cupsAnimation != null)
            {
                cupsAnimation.transform.localPosition = new Vector3(animationWP.localPosition.x, animationWP.localPosition.y, fixedZ);
                cupsAnimation.SetActive(true);
                aSource.PlayOneShot(cupClip);
            }
            break;
            // none and any value not listed launch nothing and play no sound.
            case ECardSuit.none:
            default:
            break;
        }        
    }

    /// <summary>
    /// Only deactivates; positions stay as LaunchAnimation left them until the next launch sets
    /// them again.
    /// </summary>
    public void Remove() 
    {
        if (clubsAnimation != null)
        {
            clubsAnimation.SetActive(false);
        }
        if (swordsAnimation != null)
        {
            swordsAnimation.SetActive(false);
        }
        if (goldAnimation != null)
        {
            goldAnimation.SetActive(false);
        }
        if (cupsAnimation != null)
        {
            cupsAnimation.SetActive(false);
        }
    }

    /// <summary>
    /// Each is a one-line wrapper that fixes the suit, so the caller needs no ECardSuit argument.
    /// </summary>
    public void showCups() {
        this.LaunchAnimation(ECardSuit.cups);
    }
    public void showclub() {
        this.LaunchAnimation (ECardSuit.clubs);
    }

    public void showSwords() {
        this.LaunchAnimation (ECardSuit.swords);
    }

    public void showGold() {
        this.LaunchAnimation (ECardSuit.gold);
    }
}
