/*
 * Runs the credits screen. It fades the canvas in, starts the credits music, and then lets the
 * cancel or accept button fade it out and return to the main menu. The canQuit flag links the two
 * fades. It turns true only four seconds after the fade-in ends, and Update clears it on the first
 * quit press.
 */
using UnityEngine.UI;
using System.Collections;
using Welmerio.System;
using Rewired;
using UnityEngine;

public class Welmerio_Credits : MonoBehaviour
{
    public CanvasGroup Canv;
    private bool canQuit;
    private Rewired.Player rw_Player;
    void Start ()
    {
        // Replaces any inspector value with the CanvasGroup on this same object.
        Canv = gameObject.GetComponent<CanvasGroup>();
        // If Rewired reports no players, rw_Player stays null and Update ignores all input, so the
        // screen cannot be left.
        if (ReInput.players != null)
            rw_Player = ReInput.players.GetPlayer(0);

        StartCoroutine(FadeObject(0f, 1f, 1f, Canv));
    }

    private void Update()
    {
        if (rw_Player != null && (rw_Player.GetButtonDown("UI-CANCEL") || rw_Player.GetButtonDown("UI-ACCEPT")))
        {            
            // Clearing canQuit before the fade-out stops repeated presses from starting a second
            // fade and a second menu load.
            if (canQuit)
            {
                canQuit = false;
                AkSoundEngine.PostEvent("stop_mx_menu_credits", gameObject);
                StartCoroutine(FadeObject(1f, 0f, 1f, Canv, true));
            }
        }
    }

    IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false)
    {
        yield return new WaitForSeconds(0.5f);
        // Re-activates the canvas so a fade started on a hidden or non-interactive panel still
        // becomes visible and clickable.
        if (!obj.gameObject.activeSelf || !obj.interactable)
        {
            obj.gameObject.SetActive(true);
            obj.interactable = true;
            obj.blocksRaycasts = true;
        }
        // i advances by deltaTime/length per frame, so a length of 1 gives about one second. The
        // loop can stop short of 1, which is why alpha is set to end afterwards.
        for (float i = 0f; i <= 1f; i += Time.deltaTime * (1 / length))
        {
            obj.alpha = Mathf.Lerp(start, end, i);
            yield return new WaitForEndOfFrame();
        }
        obj.alpha = end;
        // DisableAfter marks the fade-out path, which loads the menu. The fade-in path starts the
        // music and unlocks quitting.
        if (DisableAfter)
        {
            yield return new WaitForSeconds(0.1f);
            Welmerio_SystemManager.Instance.LoadMainMenu();
        }
        else
        {
            AkSoundEngine.PostEvent("play_mx_menu_credits", this.gameObject);
            yield return new WaitForSeconds(4f);
            canQuit = true;
        }
    }
}
