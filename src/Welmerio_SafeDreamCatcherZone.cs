/*
 * Sets the player's IsInsideDreamCatcher flag while the Player-tagged collider is within this
 * trigger, and clears it on exit.
 */
using UnityEngine;
using Welmerio.Player;

public class Welmerio_SafeDreamCatcherZone : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") {
			Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher = true;
			return;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player") {
			Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher = false;
			return;
		}
	}
}
