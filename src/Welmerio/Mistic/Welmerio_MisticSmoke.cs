/*
 * Handles a dissolving dark-smoke barrier that holds back a door, a scene portal, a pickable
 * object and the statue puzzle. If Init finds the element already unlocked, it releases them at
 * once and destroys itself. Otherwise it blocks the portal and puzzle and resets the dissolve.
 * UnlockElement plays the dissolve sound and animates the material before releasing everything.
 */
using System.Collections;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticSmoke : Welmerio_MisticObject
	{
		public Welmerio_Door Door;
		public Welmerio_ScenePortal Portal;
		public Welmerio_Glyph_Unlocker Glyph;
		public Material DarkMaterial;

		public Welmerio_Puzzle_Activator StatuePuzzle;
		public Welmerio_PickableObject Object;

		WaitForEndOfFrame frm = new WaitForEndOfFrame();

		public Welmerio_MisticSmoke()
		{
		}

		public override void Init()
		{
			AkSoundEngine.PostEvent("play_sx_env_slime", this.gameObject);

			if (IsUnlocked)
			{
				checkStatuePuzle();
				unlockElements();
				Destroy(this.gameObject);
			}
			else
			{
				if (StatuePuzzle != null)
				{
					StatuePuzzle.enabled = false;
				}

				if (Portal != null)
				{
					Portal.CanLoadScene = false;
				}

				DarkMaterial.SetFloat("_DissolveAmount", 0.0f);
			}
		}

		void checkStatuePuzle()
		{
			// The statue puzzle is re-enabled only if the profile does not yet list it as solved.
			if (StatuePuzzle != null)
			{
				if (Welmerio_ProfileManager.Instance.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.StatueOfTheSun))
				{
					StatuePuzzle.enabled = false;
				} else
				{
					StatuePuzzle.enabled = true;
				}
			}
		}

		public override void UnlockElement()
		{
			base.UnlockElement();
			AkSoundEngine.PostEvent("play_sx_env_slime_dissolve", this.gameObject);
			StartCoroutine(waitDestroy());
		}

		void unlockElements()
		{
			if (Object != null)
			{
				Object.IsLocked = false;
			}

			if (Door != null)
			{
				Door.UnlockDoor();
			}

			if (Portal != null)
			{
				Portal.CanLoadScene = true;
			}
		}

		IEnumerator waitDestroy()
		{
			yield return frm;

			float percent = 0.0f;
			// Adding 0.01 per frame takes about 100 frames, roughly 1.7 s at 60 fps; the clamp
			// makes the last value exactly 1.
			while (percent < 1.0f)
			{
				percent += 0.01f;
				if (percent > 1.0f)
				{
					percent = 1.0f;
				}

				DarkMaterial.SetFloat("_DissolveAmount", percent);

				yield return frm;
			}
			yield return frm;

			checkStatuePuzle();
			unlockElements();

			Destroy(this.gameObject);
		}
	}
}
