/*
 * Runs the arch puzzle: the scene portal stays hidden and unable to load until the player places
 * the SwanHeart, and each arch part shows a lit or unlit glyph material. Starting the puzzle goes
 * one of two ways. With the heart in the inventory, beforeStartPuzzle opens the inventory. Without
 * it, it moves the camera to a close-up, hides the player and offers a back button that calls
 * ExitCamera. AddObject accepts only the heart, reveals it and the portal, and finishArchPuzzle
 * marks the puzzle solved and leaves it.
 */
using System.Collections;
using Welmerio.Interaction;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using UnityEngine;
using System.Collections.Generic;

namespace Welmerio.Puzzles {
	public class Welmerio_PuzzleArch : Welmerio_Puzzle {

		public ArchPart[] ArchParts;

		public Material GlyphOn;
		public Material GlyphOff;
		public GameObject Heart;

		public Transform CameraPos;
		public Welmerio_ScenePortal Portal;
		
		/// <summary>
		/// A solved arch returns right after enabling the portal, so the heart and glyph setup
		/// below runs only for an unsolved arch.
		/// </summary>
		protected override void setupPuzzle () {
			if (Solved) {
				Portal.gameObject.SetActive (true);
				Portal.CanLoadScene = true;
				return;
			} else {
				Portal.gameObject.SetActive (false);
				Portal.CanLoadScene = false;
			}

			setInitialConditions ();
			SetArchGlyphsBright ();
		}

		protected override void beforeStartPuzzle () {
			if (profileManager.IsObjectAtInventory (Interaction.Welmerio_Object.Id.SwanHeart)) {
				
				Welmerio_Inventory.Instance.ShowInventory ();
			} else {
				showEmptySpot ();
				// playedSFX keeps the ponder voice line to one play per instance, however often
				// the empty spot is inspected.
				if (!playedSFX) {
					playedSFX = true;
					AkSoundEngine.PostEvent ("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);
				}
			}
		}

		public override bool AddObject (Interaction.Welmerio_Object.Id id) {
			if (!checkPlayerPuzzleObject (typeof(Welmerio_PuzzleArch)))
				return false;

			if (id != Welmerio_Object.Id.SwanHeart)
				return false;

			Heart.SetActive (true);
			Portal.gameObject.SetActive (true);
			Portal.CanLoadScene = true;
			finishArchPuzzle ();
            AkSoundEngine.PostEvent("play_sx_env_end_portal", Portal.gameObject);
			return true;
		}

		protected override void onUpdatePuzzle () {
			base.onUpdatePuzzle ();
		}

		void setInitialConditions () {
			if (Solved) {
				Portal.enabled = true;
				Heart.SetActive (true);
			} else {
				Portal.enabled = false;
				Heart.SetActive (false);
			}
		}

		void finishArchPuzzle () {
			solvePuzzle ();
            beforeLeavePuzzle();
			CanInteract = false;

            // The tip is keyed by the name "UnTip" in the profile, so it is shown only the first
            // time the arch is finished under that profile.
            if (!Welmerio_ProfileManager.Instance.VisualizedGuide("UnTip")) {
                string subText = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.UnTip;
                Welmerio_HelperMessage.Instance.ShowTipText(subText, 15);
                Welmerio_ProfileManager.Instance.VisualizeGuide("UnTip");
            }
		}

		void showEmptySpot () {
			string subText = "...";
			Welmerio_HelperMessage.Instance.ShowSubtitle (subText, 3);
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			Welmerio_PlayerCamera.Instance.GoToPosition(CameraPos, 0);
			Welmerio_PlayerCamera.Instance.SetDOFSettings(2, 2);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff (false);

			StartCoroutine (showBackButton ());
		}

		IEnumerator showBackButton () {
			yield return new WaitForSeconds (1);
			// The string passed here must match the ExitCamera method name, so renaming either one
			// breaks the back button.
			Welmerio_YesOrNoPrompt.Instance.ShowBackOnly (this.gameObject, "ExitCamera");
		}

		public void ExitCamera () {
			Welmerio_SystemStates.Instance.SetPlayingState ();
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff (true);
			Welmerio_HelperMessage.Instance.KillAllMessages ();
		}

		void SetArchGlyphsBright () {
			// Each part gets GlyphOn if the profile holds that part's glyph, otherwise GlyphOff.
			// The materials are set only during setup.
			foreach (ArchPart arch in ArchParts) {
                if (profileManager.HasGlyph(arch.Glyph))
                    arch.RenderOBj.material = GlyphOn;
                else {
                    arch.RenderOBj.material = GlyphOff;
                }
            }
            	
		}

	}

}
