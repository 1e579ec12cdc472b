// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour: nothing plays, no callback is called.
namespace UnityEngine
{
	public class Animator : Behaviour { }

	public struct AnimatorStateInfo
	{
		/// <summary>No state ever plays, so none has that name.</summary>
		public bool IsName(string name) { return false; }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
