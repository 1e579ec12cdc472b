using UnityEngine;
using System.Collections;

public class AB_Deactivate : StateMachineBehaviour 
{
	public float delayTime = 0;

	public string parentName = null;
	
	private GameObject parent = null;
	private GameObject canvas = null;
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		parent = GameObject.Find(parentName);

		if(parent != null)
		{
			// A StateMachineBehaviour cannot run coroutines, so the delay runs on the parent's
			// Empty component.
			MonoBehaviour monoBehaviour = parent.GetComponent<Empty>();
			canvas = GameObject.Find ("CanvasGameplay");

			if(monoBehaviour != null)
			{
				monoBehaviour.StartCoroutine(Deactivate(delayTime));
			}
		}
	}

	private IEnumerator Deactivate(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		// Canvas is captured on state entry; without it nothing is removed.
		if(canvas != null)
		{
			AnimationsLauncher animationsLauncher = canvas.GetComponent<AnimationsLauncher>();
			
			if(animationsLauncher != null)
			{
				animationsLauncher.Remove();
			}
		}
	}
}
