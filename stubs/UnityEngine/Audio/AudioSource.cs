// Stand-ins for UnityEngine.AudioSource and AudioClip (Unity engine, not available here): the game only finds and holds them (its sound goes through Wwise); nothing is heard.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
		AudioClip()
		{
		}
	}
}
