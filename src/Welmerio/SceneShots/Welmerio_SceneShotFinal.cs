/*
 * Plays the closing cutscene. On start it loads the epilogue sound bank, picks the ending
 * voice-over, plays the shot and posts the epilogue music event. One second after playback starts
 * it may unlock the no-death achievement, and when the shot finishes it unlocks the completion
 * achievements, loads the credits and stops the music. Separately, Update eases the LookAtIK
 * weight toward 1 while LookTarget is active and toward 0 while it is not, at one unit per second.
 */
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.System;

namespace Welmerio.SceneShots
{
    public class Welmerio_SceneShotFinal : Welmerio_SceneShot
    {
        public RootMotion.FinalIK.LookAtIK Look;
        public Transform LookTarget;
        public Cinemachine.CinemachineBrain Brain;
        public C_RHG_SUV Car;

        /// <summary>
        /// Current look-at weight, kept in 0..1 by Update; it starts at 0, so the head turn fades
        /// in rather than snapping.
        /// </summary>
        private float lookW;

        protected override void onStart()
        {
            // The epilogue bank is requested before the epilogue event is posted at the end of
            // this method.
            Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.epilogue);

            voiceOverData = voiceOverManager.GetVoiceOverData().CUTSCENE_3_Ending_I;
            PlayShot();

            AkSoundEngine.PostEvent("play_epilogue_cin", base.gameObject);
        }

        public override void PlayShot()
        {
            base.PlayShot();

            // Invoke finds the method by its string name, so renaming showAchievement silently
            // stops the call; it runs one second after playback begins.
            Invoke("showAchievement", 1);
        }

        private void showAchievement()
        {
            // Unlocks only when the current profile records no deaths (TotalDeath of 0 or less).
            if (Welmerio_Achievements.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath <= 0)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.NEVER_LOSE_CONTROL);
            }
        }

        protected override void onFinish()
        {
            base.onFinish();

            if (Welmerio_Achievements.Instance != null)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.GAME_COMPLETED);
            }

            if (Welmerio_SystemManager.Instance != null)
            {
                Welmerio_SystemManager.Instance.LoadCredits();
            }

            // NO_SKIPPING is granted only when the profile's SkippedCutscene flag is still false
            // at the end of the epilogue.
            if (Welmerio_Achievements.Instance != null && !Welmerio_ProfileManager.Instance.CurrentProfile.SkippedCutscene)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.NO_SKIPPING);
            }

            AkSoundEngine.PostEvent("stop_epilogue_cin", base.gameObject);
        }

        public override void EventOne()
        {
            // Stops the car and its wheel spin for the rest of the shot.
            Car.Active = false;
            Car.RotateWheels = false;
        }

        void Update()
        {
            if (LookTarget.gameObject.activeSelf)
            {
                // At 60 fps deltaTime is about 0.0167, so the weight climbs from 0 to 1 in about
                // one second.
                if (lookW < 1)
                {
                    lookW += Time.deltaTime;
                }
                // Catches overshoot, for example 0.99 + 0.0167 = 1.0067 is clamped back to 1.
                if (lookW > 1)
                {
                    lookW = 1;
                }
            }
            else
            {
                if (lookW > 0)
                {
                    lookW -= Time.deltaTime;
                }

                // Same clamp on the way down, so the weight never goes negative.
                if (lookW < 0)
                {
                    lookW = 0;
                }
            }

            // The target is assigned only when the solver has none, so a target set elsewhere is
            // kept.
            if (Look.solver.target == null)
            {
                Look.solver.target = LookTarget;
            }
            Look.solver.SetLookAtWeight(lookW);
        }
    }
}
