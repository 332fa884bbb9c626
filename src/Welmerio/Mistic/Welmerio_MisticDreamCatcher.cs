/*
 * Gives a dream catcher that, once activated, turns on extra effects for EffectDuration seconds.
 * After that, it clears every effect, disables the safe zone and marks the player as outside.
 * After EffectDelay more seconds, it rearms. With the defaults, a full cycle takes 30 seconds.
 */
using UnityEngine;
using System.Collections;

using Welmerio.Mistic;
using Welmerio.Scene;
using Welmerio.Player;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticDreamCatcher : Welmerio_MisticObject
	{
		public GameObject Effect1;
		public GameObject Effect2;
		public GameObject Effect3;
		public Collider DreamCatcherColl;
		public Welmerio_SafeDreamCatcherZone SafeZone;

		private bool activated = false;

		public float EffectDuration = 20f;
		public float EffectDelay = 10f;

		public override void Init()
		{
			Effect1.SetActive(true);
			Effect2.SetActive(false);
			Effect3.SetActive(false);

			SafeZone.enabled = true;
		}

		public override void UnlockElement()
		{
			// Blocks re-triggering until waitToRestart clears the flag. The collider is also off
			// during that time.
			if(activated)
			{
				return;
			}

			activated = true;

			DreamCatcherColl.enabled = false;

			Effect2.SetActive(true);
			Effect3.SetActive(true);

			StartCoroutine(waitToTurnOff());

		}

		private IEnumerator waitToTurnOff()
		{
			yield return new WaitForSeconds(EffectDuration);

			Effect1.SetActive(false);
			Effect2.SetActive(false);
			Effect3.SetActive(false);

			SafeZone.enabled = false;

			// Clears the player flag directly, because the disabled safe zone no longer manages
			// it.
			Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher = false;

			StartCoroutine(waitToRestart());

		}

		private IEnumerator waitToRestart()
		{
			yield return new WaitForSeconds(EffectDelay);

			activated = false;
			Effect1.SetActive(true);
			SafeZone.enabled = true;

			DreamCatcherColl.enabled = true;
		}
	}
}
