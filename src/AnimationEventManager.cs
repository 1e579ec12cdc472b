/*
 * Forwards an animation-end event to the manager object's IAnimationEventManager component.
 */
using UnityEngine;

public class AnimationEventManager : MonoBehaviour {
    public GameObject manager;

    public void OnAnimationEnd()
    {
        manager.GetComponent<IAnimationEventManager>().OnAnimationEnd();
    }
}
