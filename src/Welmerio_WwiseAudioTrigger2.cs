/*
 * Posts Play on this object one second after Start. It posts Stop once, when the first collider
 * tagged "Player" enters.
 */
using UnityEngine;
using Welmerio.System;
using Welmerio.IGUI;

public class Welmerio_WwiseAudioTrigger2 : MonoBehaviour
{

	public string Play;
	public string Stop;
	private bool executed;

	void Start ()
	{
		Invoke("playDelayed", 1f);
	}

	void playDelayed ()
	{
		AkSoundEngine.PostEvent(Play, gameObject);
	}

	void OnTriggerEnter (Collider col)
	{		
		if (executed) {
			return;
		}

		if (col.tag == "Player") {
			// executed is never reset, so later entries do nothing.
			executed = true;
			AkSoundEngine.PostEvent(Stop, gameObject);
		}
	}
}
