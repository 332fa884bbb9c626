// Stand-in for SteamManager (the sample MonoBehaviour shipped with Steamworks.NET, not available here), written plainly:
// a singleton made on first use if the scene has none, which inits the Steam API when it awakes, survives scene loads,
// runs the Steam callbacks each frame and shuts the API down when it is destroyed.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	static SteamManager s_Instance;
	bool m_Initialized;

	static SteamManager Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new GameObject("SteamManager").AddComponent<SteamManager>();
			return s_Instance;
		}
	}

	public static bool Initialized
	{
		get { return Instance.m_Initialized; }
	}

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		DontDestroyOnLoad(gameObject);
		m_Initialized = SteamAPI.Init();
		if (!m_Initialized)
			Debug.LogError("Steam did not start: no stats or achievements this run.");
	}

	void OnDestroy()
	{
		if (s_Instance != this)
			return;
		s_Instance = null;
		if (m_Initialized)
			SteamAPI.Shutdown();
	}

	void Update()
	{
		if (m_Initialized)
			SteamAPI.RunCallbacks();
	}
}
