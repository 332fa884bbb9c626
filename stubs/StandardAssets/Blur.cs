// Stand-in for UnityStandardAssets.ImageEffects.Blur (Unity's Standard Assets, not available here): the camera's blur
// effect, keeping its iteration count; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : MonoBehaviour
	{
		public int iterations = 3;
	}
}
