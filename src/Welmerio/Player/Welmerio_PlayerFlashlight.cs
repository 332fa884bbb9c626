/*
 * Drives the player's flashlight: the model starts parked on a leg mount and moves to a hand mount
 * on GetFlashLight, and while in use the light is placed at a source point and aimed at the
 * camera's aim target every frame. Energy drains per second of use during the Playing state and is
 * mirrored into the current profile. Low energy arms a flicker that alternates random-length
 * phases of scaled and steady color. Player is only assigned half a second after Start, so Update
 * does nothing before then. On, off and low-battery cues are posted as Wwise events.
 */
namespace Welmerio.Player
{
    using Welmerio.IGUI;
    using UnityEngine;



    public class Welmerio_PlayerFlashlight : MonoBehaviour
    {
        /// <summary>
        /// Assigned from the player singleton in delayedStart; Update returns early while it is
        /// null.
        /// </summary>
        [HideInInspector]
        public Welmerio_PlayerControl Player;

        public Light FLight;
        public GameObject FLightGO;
        public Transform FLightTransform;
        public Transform FLightRootPosition;
        public Transform FLightSourcePosition;
       

        /// <summary>
        /// Value restored by IncreaseFlashLightEnergy and held while CHE_MaximumFlashlight is set.
        /// </summary>
        [RangeAttribute(0.5f, 1.0f)]
        public float MaximumEnergy = 1f;

        [RangeAttribute(0f, 1f)]
        public float CurrentEnergy = 1f;

        public float NormalIntensity = 1.45f;
        /// <summary>
        /// Energy lost per second of use: at 0.01 a full charge of 1 lasts 100 seconds.
        /// </summary>
        public float DecreaseFactor = 0.01f;

        [Header("Parenting")]
        public Transform FLightHandParent;
        public Transform FLightLegParent;

        [Header("Valid Objects Ahead")]
        public Transform SphereCastOrigin;
        public LayerMask CloseClisionsLayers;

        [RangeAttribute(0.0f, 2f)]
        public float SphereCastRadius = 0.4f;
        [RangeAttribute(0.1f, 20f)]
        public float SphereCastMaxDist = 2f;


        /// <summary>
        /// Slope and intercept of the spot-angle line used below 2 units in
        /// SetCookieSizeByDistance.
        /// </summary>
        private const float cookieFactor1 = 22.9f;
        private const float cookieFactor2 = 85.7f;

        #region Noise Variables
        /// <summary>
        /// noiseEvalWave returns NoiseOffset plus NoiseAmplitude times a value in [-1, 1], which
        /// gives 0.35 to 1.35 with these values.
        /// </summary>
        private float NoiseOffset = 0.85f;
        private float NoiseAmplitude = 0.5f;
        private float NoisePhase = 8f;
        private float NoiseFrequency = 7.58f;
        #endregion

        private Transform flghtModelTransform;
        /// <summary>
        /// Makes the low-battery tip show at most once for this component's lifetime.
        /// </summary>
        private bool visualizedLowBatteryTip = false;

        private Transform _amuletLightT;

        #region Flashlight Noise
        /// <summary>
        /// n_active gates updateNoise, and n_originalColor is the color captured on start that
        /// StopLightNoise restores.
        /// </summary>
        private bool n_active = false;
        private Color n_originalColor = new Color(0f, 0f, 0f);
        /// <summary>
        /// noiseTimer counts down the flicker phase and noNoiseTimer the steady phase; each phase
        /// refills the other with a duration picked from noiseTimers.
        /// </summary>
        private float noiseTimer = 0.5f;
        private float noNoiseTimer = 0.0f;
        private float[] noiseTimers = { 0.1f, 0.3f, 0.4f, 0.5f, 0.6f };
        #endregion

        /// <summary>
        /// Cleared in delayedStart for profiles with saves, or once the amulet hint has been
        /// scheduled.
        /// </summary>
        private bool _firstTimeUsingFlashlight = true;

        void Start()
        {
            FLight.enabled = false;

            // The model starts stowed on the leg mount with a zeroed local pose.
            flghtModelTransform = FLightGO.transform;
            flghtModelTransform.parent = FLightLegParent;
            flghtModelTransform.localPosition = Vector3.zero;
            flghtModelTransform.localRotation = Quaternion.identity;

            // Captured before any noise changes the color; exposed through GetOriginalColor and
            // GetOriginalIntensity.
            _originalIntensity = FLight.intensity;
            _originalColor = FLight.color;

            // Player lookup runs half a second later; until then Update returns at its null check.
            Invoke("delayedStart", 0.5f);
        }

        void delayedStart()
        {
            if (Welmerio_PlayerControl.Instance != null)
            {
                Player = Welmerio_PlayerControl.Instance;
            }

            SetLightColorAndIntensity(FLight.color, FLight.intensity);
            // Start has already disabled the light, so this returns without arming unless the
            // light was enabled in the meantime.
            StartLightNoise();

            if (Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 0)
            {
                _firstTimeUsingFlashlight = false;
            }
        }

        void Update()
        {
            if (Player == null)
            {
                return;
            }

            // Noise runs before the drain, so a flicker step can happen in the frame where energy
            // hits zero.
            updateNoise();
            decreaseFlashlightEnergy();

            if (Player.PStates.IsUsingFlashLight)
            {
                // Light is moved to the source point first so the aim vector is measured from the
                // new position.
                FLightTransform.position = FLightSourcePosition.position;
                var cameraPointer = Player.PComponents.Camera.AimTarget.position - FLightTransform.position;
                FLightTransform.rotation = Quaternion.LookRotation(cameraPointer);
            }
        }

        Color _originalColor;
        float _originalIntensity;

        public Color GetOriginalColor()
        {
            return _originalColor;
        }

        public float GetOriginalIntensity()
        {
            return _originalIntensity;
        }

        /// <summary>
        /// Below 2 units the angle follows -22.9 * dist + 85.7: dist 0 gives 85.7 and dist 1 gives
        /// 62.8. From 2 on it is fixed at 40.
        /// </summary>
        public void SetCookieSizeByDistance(float dist)
        {
            if (FLight != null)
            {
                if (dist >= 2f)
                {
                    FLight.spotAngle = 40f;
                }
                else
                {
                    FLight.spotAngle = -cookieFactor1 * dist + cookieFactor2;
                }
            }
        }

        public void SetLightColorAndIntensity(Color c, float i)
        {
            FLight.color = c;
            FLight.intensity = i;
        }

        public void SetLightIntensityByDistance(float dist)
        {
        }

        /// <summary>
        /// Moves the model into the hand. The on sound plays when the light is disabled or none was
        /// played yet, and m_playedOnSound lets TurnOffFlashlight play the off sound only after an
        /// on sound.
        /// </summary>
        public void GetFlashLight()
        {
            if (flghtModelTransform != null)
            {
                flghtModelTransform.parent = FLightHandParent;
                flghtModelTransform.localPosition = Vector3.zero;
                flghtModelTransform.localRotation = Quaternion.identity;
            }

            if ((!FLight.enabled) || (!m_playedOnSound))
            {
                m_playedOnSound = true;
                AkSoundEngine.PostEvent("play_sx_player_flashlight_on", FLightGO);
            }
        }

        bool m_playedOnSound = false;

        public void StoreFlashLight()
        {
            if (flghtModelTransform != null)
            {
                flghtModelTransform.parent = FLightLegParent;
                flghtModelTransform.localPosition = Vector3.zero;
                flghtModelTransform.localRotation = Quaternion.identity;
            }
        }

        public void TurnOnFlashLight()
        {
            if (FLight != null)
            {
                FLight.enabled = true;

                // Resyncs the amulet light to the current glyph color while the amulet is in use.
                if ((Player.PStates.IsUsingAmulet) && (Player.PAmulet.AmuletLight.color != Player.PAmulet.GetCurrentGlyphColor()))
                {
                    Player.PAmulet.AmuletLight.color = Player.PAmulet.GetCurrentGlyphColor();
                }
            }

            // The amulet hint is scheduled once, on a first use with no saves, when the amulet is
            // collected but not in use.
            if ((_firstTimeUsingFlashlight) && (Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves == 0))
            {
                if ((!Player.PStates.IsUsingAmulet) && (Welmerio.System.Welmerio_ProfileManager.Instance.CollectedObject(Interaction.Welmerio_Object.Id.OldGodsAmulet)))
                {
                    _firstTimeUsingFlashlight = false;
                    Invoke("showAmuletMessage", 0.5f);
                }
            }

        }

        private void showAmuletMessage()
        {
            Welmerio_HelperMessage.Instance.ShowAmulet(15f);
        }

        public void TurnOffFlashlight()
        {
            // Off sound only pairs with an on sound, so repeated calls stay silent.
            if (m_playedOnSound)
            {
                m_playedOnSound = false;
                AkSoundEngine.PostEvent("play_sx_player_flashlight_off", FLightGO);
            }
            FLight.enabled = false;
        }

        public void IncreaseFlashLightEnergy()
        {
            CurrentEnergy = MaximumEnergy;
        }

        private void decreaseFlashlightEnergy()
        {
            // The final battle scene pins energy at full and skips the drain and the profile
            // write.
            if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentScene == Welmerio.System.Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                CurrentEnergy = 1.0f;
                return;
            }

            // At zero the noise is stopped and the light forced off every frame, even when the
            // flashlight isn't in use.
            if (CurrentEnergy == 0f)
            {
                StopLightNoise();
                FLight.enabled = false;
            }

            if ((Player.PStates.IsUsingFlashLight) && (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing))
            {
                if ((CurrentEnergy > 0.25f) || (CurrentEnergy >= MaximumEnergy))
                {
                    StopLightNoise();
                }
                // Narrow window that arms the flicker once on the way down: at 60 fps and a factor
                // of 0.01 each frame drains about 0.000167, so energy stays inside this 0.002 band
                // for about 12 frames. Between 0.05 and 0.248 nothing starts or stops the noise.
                if ((CurrentEnergy < 0.25f) && (CurrentEnergy > 0.248f))
                {
                    StartLightNoise();
                }
                if (CurrentEnergy <= 0.05f)
                {
                    StartLightNoise();
                }

                if (CurrentEnergy <= 0.1f)
                {
                    showLowBatteryTip();
                }

                if (Player.PStates.CHE_MaximumFlashlight)
                {
                    CurrentEnergy = MaximumEnergy;
                }
                else
                {
                    // A step can take energy slightly below zero; the next frame clamps it to 0,
                    // and the zero check turns the light off the frame after that.
                    if (CurrentEnergy > 0f)
                    {
                        CurrentEnergy -= Time.deltaTime * DecreaseFactor;
                    }
                    else
                    {
                        CurrentEnergy = 0f;
                    }
                }
            }

            if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing)
            {
                // Profile copy is only refreshed during Playing.
                Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.FlahsLightCurrentEnergy = CurrentEnergy;
            }
        }

        private void showLowBatteryTip()
        {
            if (!visualizedLowBatteryTip)
            {
                visualizedLowBatteryTip = true;
                Welmerio_HelperMessage.Instance.ShowTip(15f, Welmerio_HelperMessage.TipType.Batteries);
            }
        }

        public bool IsNoiseActive()
        {
            return n_active;
        }

        /// <summary>
        /// Does nothing while already active or while the light is off. Otherwise it posts the
        /// low-battery sound and records the current color as the base for flicker.
        /// </summary>
        public void StartLightNoise()
        {
            if (n_active)
            {
                return;
            }

            if (!FLight.enabled)
            {
                return;
            }

            AkSoundEngine.PostEvent("play_sx_env_flashlight_lowbat", FLightGO);

            n_originalColor = FLight.color;
            n_active = true;
        }

        /// <summary>
        /// Restores the color recorded by StartLightNoise.
        /// </summary>
        public void StopLightNoise()
        {
            if (!n_active)
            {
                return;
            }

            if (FLight.color != n_originalColor)
            {
                FLight.color = n_originalColor;
            }

            n_active = false;
        }

        private void updateNoise()
        {
            if (n_active && FLight.enabled && (CurrentEnergy > 0f))
            {
                var oc = FLight.color;

                // Flicker phase: the color is scaled every frame, and the steady phase length is
                // picked up front if none is pending.
                if (noiseTimer > 0f)
                {
                    FLight.color = n_originalColor * noiseEvalWave();
                    noiseTimer -= Time.deltaTime;

                    if (noNoiseTimer <= 0f)
                    {
                        noNoiseTimer = noiseTimers[Random.Range(0, noiseTimers.Length)];
                    }
                }
                else if (noNoiseTimer > 0f)
                {
                    FLight.color = n_originalColor;
                    noNoiseTimer -= Time.deltaTime;

                    if (noNoiseTimer <= 0f)
                    {
                        noiseTimer = noiseTimers[Random.Range(0, noiseTimers.Length)];
                    }
                }
            }
        }

        /// <summary>
        /// The result depends only on Random.value, giving a factor between 0.35 and 1.35 per call.
        /// </summary>
        private float noiseEvalWave()
        {
            float phase = (Time.time + NoisePhase) * NoiseFrequency;
            phase -= Mathf.Floor(phase);
            float v = 1.0f - Random.value * 2f;
            return (v * NoiseAmplitude) + NoiseOffset;
        }
    }
}
