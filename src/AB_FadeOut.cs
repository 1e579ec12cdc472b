using UnityEngine;

public class AB_FadeOut : StateMachineBehaviour 
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject card = null;

		// Mirrors the fade-in mapping with the _Out states; an unmatched state name fades nothing.
		if(stateInfo.IsName("Basto_Out")) card = GameObject.Find ("Basto_Prefab");
		else if(stateInfo.IsName("Moneda_Out")) card = GameObject.Find ("Moneda_Prefab");
		else if(stateInfo.IsName("Copa_Out")) card = GameObject.Find ("Copa_Prefab");
		else if(stateInfo.IsName("Espada_Out")) card = GameObject.Find ("Espada_Prefab");
		
		if(card != null)
		{
			// The fader may be on a child of the card.
			FadeMaterial fadeMaterial = card.GetComponentInChildren<FadeMaterial>();
			if(fadeMaterial != null) fadeMaterial.FadeOut();
		}
	}
}
