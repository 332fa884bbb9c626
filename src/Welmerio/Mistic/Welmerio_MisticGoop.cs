/*
 * Manages one of up to three goop pieces that together hold a door shut. A missing partner counts
 * as unlocked. For example, if this piece and A are unlocked and B is null, the count is 3, so the
 * door opens. The door also opens if it was already unlocked.
 */
using UnityEngine;
using System.Collections;

using Welmerio.Mistic;
using Welmerio.Interaction;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticGoop : Welmerio_MisticObject
	{

		public Welmerio_MisticGoop GoopPartA;
		public Welmerio_MisticGoop GoopPartB;
		[Header("* Locked Door *")]
		public Welmerio_Door LockedDoor;

		public override void Init()
		{
			checkOthers(true);
		}

		public override void UnlockElement()
		{
			base.UnlockElement();

			checkOthers();
		}

		void checkOthers(bool fromStart = false)
		{
			int i = 0;

			if(IsUnlocked)
			{
				i++;
			}

			if(GoopPartA == null)
			{
				i++;
			}
			else
			{
				if(GoopPartA.IsUnlocked)
				{
					i++;
				}
			}

			if(GoopPartB == null)
			{
				i++;
			}
			else
			{
				if(GoopPartB.IsUnlocked)
				{
					i++;
				}
			}

			if(LockedDoor != null)
			{
				// More than 2 means all three pieces count as unlocked.
				if(i > 2 || !LockedDoor.IsLocked)
				{
					LockedDoor.UnlockDoor();
					StartCoroutine(waitDestroy());
				}
			}

			// A live unlock always removes this piece, even while the door stays locked. At start,
			// only an opened door removes it.
			if(!fromStart)
			{
				StartCoroutine(waitDestroy());
			}
		}

		IEnumerator waitDestroy()
		{
			yield return new WaitForSeconds(0.4f);

			Destroy(gameObject, 0.1f);
		}
	}
}
