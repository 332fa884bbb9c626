/*
 * Plays the cutscene of Tellurian's defeat. PlayShot turns on the Cinemachine brain and post FX
 * and snaps the player and Tellurian onto their marker transforms. It then stops the fight music,
 * calls Die on the AI's brain, runs the base shot and records DEFEAT_TELLURIAN progress. onFinish
 * reverses this: it stops the director, turns off the camera pieces, unparents both characters,
 * returns to playing state, unloads Tellurian's bank, may show a one-time tip and resets the field
 * of view. 2.5 seconds later the glyph is presented and this object is destroyed.
 */
using UnityEngine;
using Welmerio.Mistic;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.IGUI;
using GARVALIX;

namespace Welmerio.SceneShots
{
    public class Welmerio_SceneShotTellurianDeath : Welmerio_SceneShot
    {
        [Header("Characters")]
        public GARVALIX.GARVALIX TellurianAI;
        public Transform Tellurian;
        public Transform TellurianPos, AlexPos;
        public Welmerio_Glyph_Unlocker GlyphUnlocker;

        [Header("Director")]
        public Cinemachine.CinemachineBrain Brain;
        public Cinemachine.PostFX.CinemachinePostFX PostFX;

        protected override void onStart()
        {
            // Gives the AI a reference back to this shot.
            TellurianAI.Shot = this;
        }

        public override void PlayShot()
        {
            Brain.enabled = true;
            PostFX.enabled = true;

            if (Welmerio_PlayerControl.Instance != null)
            {
                // Parenting and then zeroing the local pose puts the player exactly on AlexPos
                // with its rotation; Quaternion.Euler(Vector3.zero) is the identity rotation.
                Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(AlexPos);
                Welmerio_PlayerControl.Instance.PComponents.PTransform.localPosition = Vector3.zero;
                Welmerio_PlayerControl.Instance.PComponents.PTransform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            Tellurian.SetParent(TellurianPos);
            Tellurian.localPosition = Vector3.zero;
            Tellurian.localRotation = Quaternion.Euler(Vector3.zero);

            // Stops the fight music that Welmerio_SceneShotTellurianStart posts on this same
            // camera object.
            AkSoundEngine.PostEvent("stop_mx_finale_amb_tellurian_fight", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
            // Die is called before base.PlayShot.
            TellurianAI.Brain.Die();
            base.PlayShot();

            if (Welmerio_Achievements.Instance != null)
            {
                // Sets the DEFEAT_TELLURIAN stat to 1.
                Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.DEFEAT_TELLURIAN, 1);
            }
        }

        protected override void onFinish()
        {
            base.onFinish();
            ShotDirector.Stop();

            Brain.enabled = false;
            PostFX.enabled = false;

            if (Welmerio_PlayerControl.Instance != null)
            {
                // SetParent(null) keeps the current world position, so the player stays where the
                // cutscene left them.
                Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(null);
            }

            Tellurian.SetParent(null);
            systemStates.SetPlayingState();

            // The destroy happens inside presentGlyp rather than here, so this object has to
            // survive the 2.5 second wait for the invoke to run.
            Invoke("presentGlyp", 2.5f);

            wiseBankLoader.Unload(Welmerio_WiseBankLoader.Banks.npc_tellurian);

            // Shown once per profile, because VisualizeGuide records the tip as seen.
            if (!Welmerio_ProfileManager.Instance.VisualizedGuide("HopeTip"))
            {
                string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.HopeTip;
                Welmerio_HelperMessage.Instance.ShowTipText(msg, 15);
                Welmerio_ProfileManager.Instance.VisualizeGuide("HopeTip");
            }

            // Field of view is put back to 45 after the cutscene camera.
            Welmerio_PlayerControl.Instance.PComponents.Camera.CameraObject.fieldOfView = 45f;
        }

        private void presentGlyp()
        {
            if (GlyphUnlocker != null)
            {
                GlyphUnlocker.PresentGlyph();
            }

            // The 0.1 second delay lets the glyph presentation call return before the object goes
            // away.
            Destroy(this.gameObject, .1f);
        }

        public override void EventOne()
        {
            AkSoundEngine.PostEvent("play_sx_cin_tellurian_defeated", Tellurian.gameObject);
        }

        public override void EventTwo()
        {
            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_die", Tellurian.gameObject);
        }

    }
}
