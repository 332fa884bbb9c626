/*
 * Handles a sarcophagus that accepts only the Sword object. Until the sword has been collected,
 * interacting shows a subtitle, moves the camera to CameraPos, hides the player and offers a
 * back-only prompt that calls ExitCamera by name. Once the sword is held in the inventory,
 * interacting opens the inventory instead. AddObject accepts the sword, and a second later the
 * sword appears and beforeLeavePuzzle marks the puzzle solved and sets MoonchildAlive to false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Welmerio.System;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.Mistic;
using IGUI = Welmerio.IGUI;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_Sarcophagus : Welmerio_Puzzle
    {
        public GameObject Sword;
        public Transform CameraPos;

        /// <summary>
        /// Restores the scene from the saved state: solved shows the sword and keeps MoonchildAlive
        /// false; unsolved hides the sword and starts the sarcophagus loop sound, which
        /// waitToShowPlayer stops once solved.
        /// </summary>
        protected override void setupPuzzle()
        {
            if (Solved)
            {
                // If we have the Sarcopagus, the moon child dies
                profileManager.CurrentProfile.MoonchildAlive = false;
                Sword.SetActive(true);
            }
            else
            {
                Sword.SetActive(false);
                AkSoundEngine.PostEvent("play_sx_env_moonchild_sarcophagus", this.gameObject);
            }
        }

        protected override void beforeStartPuzzle()
        {
            // Entered only while the sword has never been collected; this view is separate from
            // the puzzle proper and ends through ExitCamera.
            if (!profileManager.CollectedObject(Welmerio_Object.Id.Sword))
            {
                Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);

                string message = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleSarcophagus;
                IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(message, 4);

                Welmerio_PlayerCamera.Instance.GoToPosition(CameraPos, 0);
                player.PComponents.Camera.SetDOFSettings(4f, 4f);

                Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);

                StartCoroutine(showBackButton());

                // Play voice
                if (!playedSFX)
                {
                    playedSFX = true;
                    AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);
                }
            }
            else
            {
                // If the sword was collected but is no longer in the inventory, interacting does
                // nothing.
                if (profileManager.IsObjectAtInventory(Welmerio_Object.Id.Sword))
                    IGUI.Welmerio_Inventory.Instance.ShowInventory();
            }
        }

        /// <summary>
        /// Returns false for any other object; for the sword it returns true and hides the player
        /// while the insert coroutine runs.
        /// </summary>
        public override bool AddObject(Welmerio_Object.Id id)
        {
            if (id != Welmerio_Object.Id.Sword)
                return false;

            StartCoroutine(waitToInsertSword());
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
            return true;
        }

        /// <summary>
        /// The one-second wait runs before the sword is shown and the puzzle is solved.
        /// </summary>
        IEnumerator waitToInsertSword()
        {
            yield return new WaitForSeconds(1f);
            Sword.SetActive(true);
            beforeLeavePuzzle();

            AkSoundEngine.PostEvent("play_mx_subterrain_sti_lightsword_insert", this.gameObject);
            AkSoundEngine.PostEvent("play_sx_env_moonchild_sarcophagus_die_by_sword", this.gameObject);
            AkSoundEngine.PostEvent("stop_mx_subterrain_amb_drone", player.PComponents.Camera.gameObject);

            string tip = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.MoonchildBanished;
            IGUI.Welmerio_HelperMessage.Instance.ShowTipText(tip, 15);
        }

        protected override void beforeLeavePuzzle()
        {
            solvePuzzle(); // If this function is call is because we solved the puzzle
            // LeavePuzzle runs right away, while the player model returns one second later in
            // waitToShowPlayer.
            LeavePuzzle();
            StartCoroutine(waitToShowPlayer());
            profileManager.CurrentProfile.MoonchildAlive = false;
        }

        /// <summary>
        /// After showing the player, a solved puzzle stops the sarcophagus loop and removes this
        /// component.
        /// </summary>
        IEnumerator waitToShowPlayer()
        {
            yield return new WaitForSeconds(1f);
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);

            if (Solved)
            {
                AkSoundEngine.PostEvent("stop_sx_env_moonchild_sarcophagus", this.gameObject);
                Destroy(this);
            }
        }
        IEnumerator showBackButton()
        {
            yield return new WaitForSeconds(1f);
            IGUI.Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject, "ExitCamera");
        }

        /// <summary>
        /// Called by name from the back-only prompt; it restores the playing state, shows the
        /// player and clears any subtitle.
        /// </summary>
        public void ExitCamera()
        {
            Welmerio_SystemStates.Instance.SetPlayingState();
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
            IGUI.Welmerio_HelperMessage.Instance.KillAllMessages();
        }
    }
}
