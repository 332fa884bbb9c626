// Stand-in for UnityEngine.EventSystems.UIBehaviour and BaseRaycaster (Unity UI, not available here): the MonoBehaviour base
// of the UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	// What lets the pointer reach a canvas's objects; a click reaches only a canvas holding an enabled one.
	public abstract class BaseRaycaster : UIBehaviour
	{
	}
}
