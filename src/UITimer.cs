/*
 * Advances a clock each frame from initialTime toward finalTime, up or down, and raises
 * onTimerFinishes when the end is reached. Reset must run before Play to load currentTime and
 * choose the direction; Play and Pause only switch state.
 */
using UnityEngine;

public class UITimer : MonoBehaviour {

	public delegate void StateChangeHandler();
	public event StateChangeHandler onTimerFinishes;
	
	public enum ETimerState { None, Playing, Paused, Finished };
	public ETimerState state;
	
	public float initialTime = 20.0f;
	public float finalTime = 0.0f;
	private float currentTime = 0.0f; 

	private bool isCountdown;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (state == ETimerState.Playing)
		{
			UpdateCounter();

			if (TimeIsOver())
			{
				// Leaving Playing first stops later frames from ticking, so the event fires once.
				state = ETimerState.Finished;
				if (onTimerFinishes != null) onTimerFinishes();
			}
		}
	}

	public void Play() {
		state = ETimerState.Playing;
	}

	public void Pause() {
		state = ETimerState.Paused;
	}

	public void Reset() {
		state = ETimerState.None;
		currentTime = initialTime;
		isCountdown = initialTime > finalTime;
	}

	public bool IsPlaying() {
		return state == ETimerState.Playing;
	}

	void UpdateCounter() {
		if (isCountdown)
			currentTime -= Time.deltaTime;
		else
			currentTime += Time.deltaTime;
	}

	public float GetValueUnit() {
		// Progress from 0 at start to 1 at end: with 20 to 0 and currentTime 5, (5-20)/(0-20)
		// gives 0.75.
		return (currentTime - initialTime) / (finalTime - initialTime);
	}

	bool TimeIsOver() {
		return isCountdown ? (currentTime <= finalTime) : (currentTime >= finalTime);
	}

	public void EnsureMinimumDelay(float seconds) {
		float timeToEnd = finalTime - currentTime;
		if (timeToEnd < seconds) {
			// Pushes the end out so at least seconds remain: final 10, current 8, seconds 5 makes
			// final 13.
			finalTime += seconds - timeToEnd;
		}
	}
}
