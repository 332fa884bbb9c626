// Stand-in for Cinemachine 2.x (Cinemachine package, not available here): the brain, the virtual camera with its pipeline
// of components (looked up among the camera's own object and children) and the noise gains the game sets; nothing moves a
// camera.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineBrain : MonoBehaviour
	{
	}

	public abstract class CinemachineVirtualCameraBase : MonoBehaviour
	{
	}

	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
	{
		public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
		{
			return GetComponentInChildren<T>(true);
		}
	}

	public abstract class CinemachineComponentBase : MonoBehaviour
	{
	}

	public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
	{
		public float m_AmplitudeGain = 1f;
		public float m_FrequencyGain = 1f;
	}
}
