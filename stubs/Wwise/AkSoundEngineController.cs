// Stand-in for AkSoundEngineController (Wwise Unity integration, not available here): the singleton that owns the sound
// engine; Terminate stops every sound, after which nothing more is posted, set or loaded until the next reset.
public class AkSoundEngineController
{
	static AkSoundEngineController s_Instance;

	public static AkSoundEngineController Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new AkSoundEngineController();
			return s_Instance;
		}
	}

	public void Terminate()
	{
		AkSoundEngine.Terminate();
	}
}
