// Stand-in for AkGameObj (Wwise Unity integration, not available here): marks a GameObject as a Wwise game object; it
// carries no state of its own, since posted sounds are recorded by AkSoundEngine.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
}
