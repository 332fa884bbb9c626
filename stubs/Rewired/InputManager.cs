// Stand-in for Rewired.InputManager (Rewired input package, not available here): the "Rewired Input Manager" the host puts
// in its first scene; each frame its Update runs the players' input event delegates, as Rewired's manager does before the
// scripts' Update (so it is made before them). It outlives scene loads, and a second one destroys itself.
using UnityEngine;

namespace Rewired
{
	public class InputManager : MonoBehaviour
	{
		static InputManager s_Instance;

		void Awake()
		{
			if (s_Instance != null && s_Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			s_Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (s_Instance != this)
				return;
			ReInput.players.m_Player.RunDelegates(UpdateLoopType.Update);
		}

		void OnDestroy()
		{
			if (s_Instance == this)
				s_Instance = null;
		}
	}
}
