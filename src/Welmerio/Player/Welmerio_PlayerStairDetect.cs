/*
 * Keeps the player's IsInStairs flag true while a collider tagged Player is inside this trigger,
 * and false after it leaves.
 */
using UnityEngine;

using Welmerio.System;

namespace Welmerio.Player
{
	public class Welmerio_PlayerStairDetect : MonoBehaviour 
	{
		void OnTriggerEnter(Collider col)
		{
			if (col.tag == "Player")
			{
				Welmerio_PlayerControl.Instance.PStates.IsInStairs = true;
			}
		}
		
		void OnTriggerStay(Collider col)
		{
			if (col.tag == "Player")
			{
				// Setting the flag on every step restores it after leaving an overlapping stair
				// trigger.
				Welmerio_PlayerControl.Instance.PStates.IsInStairs = true;
			}
		}
		
		void OnTriggerExit(Collider col)
		{
			if (col.tag == "Player")
			{
				Welmerio_PlayerControl.Instance.PStates.IsInStairs = false;
			}
		}
	}
}
