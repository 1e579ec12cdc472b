using UnityEngine;

/// <summary>
/// Unity-side singleton base; subclasses overriding Awake must call base.Awake first.
/// </summary>
public class TFMonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	// private static reference to the singleton instance
	private static T _instance;
	
	// used for thread locking when initializing
	private static object _lock = new object();
	
	// public static reference to the singleton instance
	public static T Instance
	{
		get
		{
			// lock thread - ensures singleton maintenance
			lock (_lock) {
				
				// if it hasn't been assigned yet...
				if (_instance == null) {
					
					// retrieve an array of all active instances of the type
					T[] instances = FindObjectsOfType<T>();
					
					// if there were none, add one to the scene
					if (instances.Length == 0) {
						
						// create a new GameObject
						GameObject singleton = new GameObject(string.Format("{0} singleton", typeof(T).Name));

						// add the component to the gameobject
						_instance = singleton.AddComponent<T>();
					}
					// if there was one instance, assign it
					else if (instances.Length == 1) {
						_instance = instances[0];
                    }
					// log an error
					else {
						// With several copies, _instance stays null and null is returned.
						TFUtils.TFLog(string.Format("There are several instances of {0} singleton class present in the scene.", typeof(T).Name));
					}
				}
			}
			
			return _instance;
		}
	}
	
	protected virtual void Awake() {
        // Reading Instance here lets a copy placed in the scene claim the instance when it wakes
        // first.
        T instance = Instance;
        if (this == instance)
        {
            // make this object persistent across all scenes
			DontDestroyOnLoad (gameObject);
        }
        else
        {
            // Later copies are destroyed, so only one persists across scene loads.
            Destroy(gameObject);
        }
	}
}
