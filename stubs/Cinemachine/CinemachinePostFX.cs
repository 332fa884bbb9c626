// Stand-in for Cinemachine's PostFX extension (Cinemachine.PostFX, not available here): a component the game turns on and
// off with its shots; it applies nothing.
using UnityEngine;

namespace Cinemachine.PostFX
{
	public class CinemachinePostFX : MonoBehaviour
	{
	}
}
