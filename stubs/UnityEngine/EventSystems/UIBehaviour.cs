// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the base of the UI components (no pointer events are sent).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
