/*
 * Each frame, this sprite mirrors a target's visibility, copies its sibling index into hierarchy
 * order and sorting order, and glides toward the target's position.
 */
using UnityEngine;

public class _TestCard : MonoBehaviour
{
    public GameObject target;
    public SpriteRenderer cardImage;
    int z;
    public float speed = 5;

    // Use this for initialization
    void Start()
    {
        z = target.transform.parent.GetSiblingIndex();
    }

    // Update is called once per frame
    void Update()
    {
        cardImage.color = target.activeSelf ? Color.white : new Color(1, 1, 1, 0);
        z = target.transform.GetSiblingIndex();
        transform.SetSiblingIndex(z);
        cardImage.sortingOrder = z;
        Follow();
    }

    void Follow()
    {
        // Speed is in units per second, so at speed 5 and 60 fps each frame moves at most about
        // 0.083 units.
        var maxDistance = speed * Time.deltaTime;
        if (target != null)
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, maxDistance);
    }
}
