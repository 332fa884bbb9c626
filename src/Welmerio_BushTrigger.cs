/// <summary>
/// Posts the configurable AudioEvent on this object whenever a Player-tagged collider enters its
/// trigger.
/// </summary>
public class Welmerio_BushTrigger : UnityEngine.MonoBehaviour 
{
    public string AudioEvent = "play_sx_env_bush_rustle";

    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.tag == "Player")
        {
            AkSoundEngine.PostEvent(AudioEvent, this.gameObject);
        }
    }

}
