using UnityEngine;

/// <summary>
/// A component with no behaviour of its own: the animation behaviours run their coroutines on it.
/// </summary>
public class Empty : MonoBehaviour
{
}
