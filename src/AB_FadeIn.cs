using UnityEngine;

public class AB_FadeIn : StateMachineBehaviour 
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject card = null;

		// State names must match these four exactly; any other state finds no card and nothing
		// fades.
		if(stateInfo.IsName("Basto_In")) card = GameObject.Find ("Basto_Prefab");
		else if(stateInfo.IsName("Moneda_In")) card = GameObject.Find ("Moneda_Prefab");
		else if(stateInfo.IsName("Copa_In")) card = GameObject.Find ("Copa_Prefab");
		else if(stateInfo.IsName("Espada_In")) card = GameObject.Find ("Espada_Prefab");

		if(card != null)
		{
			FadeMaterial fadeMaterial = card.GetComponentInChildren<FadeMaterial>();
			if(fadeMaterial != null) fadeMaterial.FadeIn();
		}
	}
}
