/*
 * Fades a renderer's material alpha with a coroutine that moves from the current alpha to a target
 * over a given time, starting fully transparent. FadeIn and FadeOut each stop any running fade
 * before starting theirs.
 */
using UnityEngine;
using System.Collections;

public class FadeMaterial : MonoBehaviour{
	
	void Start () {
        Color colorStart = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        this.GetComponent<Renderer>().material.color = colorStart;
	}

	IEnumerator FadeTo(float aValue, float aTime){
        TFUtils.TFLog("FADE with aValue: " + aValue + "and aTime: " + aTime);
		float alpha = this.GetComponent<Renderer>().material.color.a;

		// t grows by each frame's share of aTime: at 0.02 s per frame, aTime 0.5 gives 25 steps;
		// the last alpha written comes from a t below 1. RGB is forced to white every step.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime){
			Color newColor = new Color (1.0f, 1.0f, 1.0f, Mathf.Lerp (alpha, aValue, t));
			this.GetComponent<Renderer> ().material.color = newColor;
			yield return null;
		}
	}

    public void FadeIn()
    {

        // An earlier fade still running is stopped, so it no longer writes the alpha.
        StopAllCoroutines();
        StartCoroutine(FadeTo(1.0f, 0.5f));
    }
    public void FadeOut(){
        StopAllCoroutines();
        StartCoroutine(FadeTo(0f, 1.0f));
	}
}
