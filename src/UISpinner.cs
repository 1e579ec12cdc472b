/*
 * Spins its GameObject about the z axis at speed degrees per second while active; Play resets the
 * rotation and activates, Stop deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpinner : MonoBehaviour
{
	public int speed;
	public bool autoPlay;

	void OnEnable()
	{
		if(autoPlay)
		{
			this.Play();
		}
	}

	public void Play()
	{
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		gameObject.transform.Rotate(0, 0, speed * Time.deltaTime);
	}
}
