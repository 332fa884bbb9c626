/*
 * Plays the intro to the Tellurian fight. On start it caches the main camera's post-processing
 * profile and the shake camera's Perlin noise component, then plays the shot. The shot turns on
 * the camera brain and post FX, snaps Tellurian to its marker and starts the fight music. Shot
 * events trigger Tellurian sounds. EventTwo runs two coroutines side by side: one ramps chromatic
 * aberration up to full, and the other shakes the camera for 1.8 seconds and then restarts
 * Tellurian's idle sound. onFinish restores the camera state, returns to playing state, shows a
 * one-time profile tip, resets the field of view and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.IGUI;
using GARVALIX;

namespace Welmerio.SceneShots
{

    public class Welmerio_SceneShotTellurianStart : Welmerio_SceneShot
    {
        [Header("Characters")]
        public GARVALIX.GARVALIX TellurianAI;
        public Transform Tellurian;
        public Transform TellurianPos;

        [Header("Director")]
        public Cinemachine.CinemachineBrain Brain;
        public Cinemachine.PostFX.CinemachinePostFX PostFX;

        [Header("Shake Cam")]
        public Cinemachine.CinemachineVirtualCamera ShakeCam;
        /// <summary>
        /// Filled in onStart; Noise writes to it, so onStart must run before EventTwo starts the
        /// shake.
        /// </summary>
        private Cinemachine.CinemachineBasicMultiChannelPerlin noiseComponent;
        /// <summary>
        /// Filled lazily from Camera.main by both onStart and _aberrationUp.
        /// </summary>
        private PostProcessingProfile _profile;
        /// <summary>
        /// A single instance reused for every yield in _aberrationUp.
        /// </summary>
        private WaitForEndOfFrame frame = new WaitForEndOfFrame();

        protected override void onStart()
        {
            if (_profile == null)
            {
                _profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
            }

            noiseComponent = ShakeCam.GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
            PlayShot();
        }

        public override void PlayShot()
        {
            Brain.enabled = true;
            PostFX.enabled = true;

            Tellurian.SetParent(TellurianPos);
            Tellurian.localPosition = Vector3.zero;
            Tellurian.localRotation = Quaternion.Euler(Vector3.zero);

            base.PlayShot();
            AkSoundEngine.PostEvent("play_mx_finale_amb_tellurian_fight", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
        }

        protected override void onFinish()
        {
            base.onFinish();
            ShotDirector.Stop();

            Brain.enabled = false;
            PostFX.enabled = false;

            if (Welmerio_PlayerControl.Instance != null)
            {
                Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(null);
            }

            Tellurian.SetParent(null);
            systemStates.SetPlayingState();

            // Shown once per profile, because VisualizeGuide records the tip as seen.
            if (!Welmerio_ProfileManager.Instance.VisualizedGuide("ProfileTip"))
            {
                string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.ProfileTip;
                Welmerio_HelperMessage.Instance.ShowTipText(msg, 15);
                Welmerio_ProfileManager.Instance.VisualizeGuide("ProfileTip");
            }

            Welmerio_PlayerControl.Instance.PComponents.Camera.CameraObject.fieldOfView = 45f;
            // Destroyed 0.1 seconds after finishing.
            Destroy(this.gameObject, .1f);
        }

        public override void SfxEventTwo()
        {
            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_fs_walk", Tellurian.gameObject);
        }

        public override void EventOne()
        {
            // The idle loop stopped here is restarted by _ProcessShake when the shake ends.
            AkSoundEngine.PostEvent("stop_sx_npc_enemy_tellurian_idle", Tellurian.gameObject);
            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_scream", Tellurian.gameObject);
        }

        public override void EventTwo()
        {
            // Speed 3 per second takes intensity from 0 to 1 in about 0.33 seconds; both
            // coroutines run at the same time.
            StartCoroutine(_aberrationUp(3));
            // Amplitude 0.1 and frequency 3.5 held for 1.8 seconds.
            StartCoroutine(_ProcessShake(3.5f, 1.8f));
        }

        IEnumerator _aberrationUp(float speed)
        {
            if (_profile == null)
            {
                _profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
            }

            // The settings are copied out, changed, then assigned back so the change reaches the
            // profile.
            ChromaticAberrationModel.Settings chm = _profile.chromaticAberration.settings;
            // Runs until intensity reaches 1; at 60 fps with speed 3 it adds 0.05 per frame, about
            // 20 frames. If intensity is already 1 or more, the loop never runs.
            while (chm.intensity < 1)
            {
                if (chm.intensity < 1)
                {
                    chm.intensity += speed * Time.deltaTime;
                }
                if (chm.intensity > 1)
                {
                    chm.intensity = 1;
                }

                // On the frame where the copy clamps to 1, the profile is still below 1, so the
                // final value is written.
                if (_profile.chromaticAberration.settings.intensity < 1)
                {
                    _profile.chromaticAberration.settings = chm;
                }
                yield return frame;
            }
        }

        IEnumerator _ProcessShake(float shakeIntensity = 5f, float shakeTiming = .5f)
        {
            // Note the argument order: shakeIntensity is passed as the frequency gain, while
            // amplitude is fixed at 0.1.
            Noise(.1f, shakeIntensity);

            yield return new WaitForSeconds(shakeTiming);

            // Zeroing both gains stops the shake.
            Noise(0, 0);

            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_idle", Tellurian.gameObject);

        }

        public void Noise(float amplitudeGain, float frequencyGain)
        {
            noiseComponent.m_AmplitudeGain = amplitudeGain;
            noiseComponent.m_FrequencyGain = frequencyGain;
        }
    }
}
