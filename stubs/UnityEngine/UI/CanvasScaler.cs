// Stand-in for UnityEngine.UI.CanvasScaler and GraphicRaycaster (Unity UI, not available here): the scaler only switches on and off;
// an enabled raycaster lets clicks reach its canvas (see EventSystem.Click).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
