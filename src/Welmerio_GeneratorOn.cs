/*
 * Plays a generator sound on this object and activates Smoke one second after each sound call.
 * With PlayOnStart, OnEnable runs before Start, schedules the running sound one second ahead and
 * sets played, so Start skips it and a re-enable never replays it. PlayStartSfx is the public
 * variant that posts the start event instead.
 */
using UnityEngine;
using Welmerio;
using Welmerio.System;

public class Welmerio_GeneratorOn : MonoBehaviour
{
    public GameObject Smoke;
    public bool PlayOnStart = true;
    private bool played;

    void Start()
    {
        if (PlayOnStart && !played)
        {
            played = true;
            Invoke("PlaySfx", 1f);
        }
    }

    public void PlayStartSfx()
    {
        Invoke("enableSmoke", 1f);
        AkSoundEngine.PostEvent("play_sx_env_generator_start", this.gameObject);
    }
    public void PlaySfx()
    {
        Invoke("enableSmoke", 1f);
        AkSoundEngine.PostEvent("play_sx_env_generator", this.gameObject);
    }

    private void enableSmoke()
    {
        Smoke.SetActive(true);
    }

    private void OnEnable()
    {
        if (PlayOnStart && !played)
        {
            played = true;
            Invoke("PlaySfx", 1f);
        }
    }

    void OnDestroy()
    {
        if(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
        {
            AkSoundEngine.PostEvent("stop_sx_env_generator", this.gameObject);
        }
    }
}
