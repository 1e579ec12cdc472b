using UnityEngine;
using System.Collections;

public class AB_ParticlesLauncher : StateMachineBehaviour 
{
	public string parentName = null;
	/// <summary>
	/// particlesDelays is read by the same index as particlesNames, so it needs at least as many
	/// entries.
	/// </summary>
	public string[] particlesNames = null;
	public float[] particlesDelays = null;

	[Header("Disable Particles")]
	public bool hasNeedManualDisable = true;
	public float disableTime = 0;
	
	private GameObject parent = null;
	private MonoBehaviour monoBehaviour = null;
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		parent = GameObject.Find(parentName);
		
		if(parent != null)
		{
			// Coroutines need a MonoBehaviour host; without Empty, no particles launch or
			// auto-disable.
			monoBehaviour = parent.GetComponent<Empty>();
		}

		for(int i = 0; i < particlesNames.Length; i ++)
		{
			SetParticles(particlesNames[i], particlesDelays[i]);
		}
		
		// When set, particles are hidden disableTime seconds after entry; otherwise they are
		// hidden on state exit.
		if(hasNeedManualDisable && monoBehaviour != null)
		{
			monoBehaviour.StartCoroutine(Disable(disableTime));
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(!hasNeedManualDisable)
		{
			DisableParticles();
		}
	}

	private void SetParticles(string name, float delay)
	{
		if(parent != null)
		{
			Transform currentParticle = parent.transform.FindChild(name);
			
			if(monoBehaviour != null && currentParticle != null)
			{
				monoBehaviour.StartCoroutine(Launch(currentParticle.gameObject, delay));
			}
		}
	}
	
	private IEnumerator Launch(GameObject currentParticle, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		// Unity's null check also catches a particle destroyed during the wait.
		if(currentParticle != null)
		{
			currentParticle.SetActive(true);
		}
	}
	
	private IEnumerator Disable(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		DisableParticles();
	}
	
	private void DisableParticles()
	{
		Transform currentParticle = null;

		for(int i = 0; i < particlesNames.Length; i ++)
		{
			if(parent != null)
			{
				currentParticle = parent.transform.FindChild(particlesNames[i]);
			}
			
			if(currentParticle != null)
			{
				currentParticle.gameObject.SetActive(false);
			}
		}
	}
}
