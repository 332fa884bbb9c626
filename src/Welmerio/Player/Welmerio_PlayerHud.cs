/*
 * Shows the player HUD, with flashlight energy, health bars with a string counter and the amulet
 * glyph carousel, only while the game is Playing. The profile manager and player are looked up
 * lazily each LateUpdate until found. The canvas fades in while the player uses the flashlight or
 * amulet, takes damage, heals or changes glyph, and fades out afterwards, after a three-second
 * hold following health or glyph changes. In the final battle it stays shown. Health is drawn by
 * splitting a fixed 350 points evenly across the slot images.
 */
namespace Welmerio.Player
{
    using Welmerio.Interaction;
    using Welmerio.IGUI;
    using Welmerio.System;
    using UnityEngine;
    using UnityEngine.UI;

    public class Welmerio_PlayerHud : MonoBehaviour
    {
        public CanvasGroup Group;

        [Header("Flashlight")]
        public Image FlashLightPower;
        public Image FlashLightShadow;

        [Header("Health")]
        public Image[] HealthSlots;
        public Image[] HealthBars;
        public Text StringsCounter;
        public Color HealingColor;
        public Color DamageColor;
        public Color IdleColor;
        /// <summary>
        /// Speed of the sine pulse on the healing and damage colors' alpha; at 0 both waves stay at
        /// sin(0) and clamp to 0.05.
        /// </summary>
        public float AlphaSpeed = 0.0f;

        [Header("Glyph")]
        public Image PrevGlyph;
        public Image CurrGlyph;
        public Image NextGlyph;

        public Image PrevGlyphShadow;
        public Image NextGlyphShadow;

        public Image PowerCircle;

        private Welmerio_ProfileManager profileM;
        private Welmerio_PlayerControl playerC;

        private Canvas _mainCanvas;
        private CanvasScaler _mainCanvasScaler;

        /// <summary>
        /// Original flashlight gauge color, restored whenever energy is at or above 0.3.
        /// </summary>
        private Color flightPowerOrColor;
        /// <summary>
        /// Fade level kept separately and copied to Group.alpha, so it can briefly pass 1 or 0
        /// before being clamped.
        /// </summary>
        private float _galpha = 0.0f;

        /// <summary>
        /// Zero means not yet computed; updateHealth then calls initiateHP.
        /// </summary>
        private float singleBarHp = 0.0f;
        /// <summary>
        /// Split across HealthSlots.Length in integer math: with 4 slots each bar holds 87 points,
        /// not 87.5.
        /// </summary>
        private int maxHP = 350;
        private int auxHP;
        private int auxSlots;

        private float timerOff = 0.0f;
        private bool _lowHealthSfxActive = false;

        void Start()
        {
            _mainCanvas = gameObject.GetComponent<Canvas>();
            _mainCanvasScaler = gameObject.GetComponent<CanvasScaler>();

            // Hidden until controlGroupAlpha decides to show it.
            _mainCanvas.enabled = false;
            _mainCanvasScaler.enabled = false;
            Group.alpha = 0f;

            flightPowerOrColor = FlashLightPower.color;
        }

        void LateUpdate()
        {
            if (profileM == null && Welmerio_ProfileManager.Instance != null)
            {
                profileM = Welmerio_ProfileManager.Instance;
            }

            if (playerC == null && Welmerio_PlayerControl.Instance != null)
            {
                playerC = Welmerio_PlayerControl.Instance;
            }

            if (profileM == null || profileM.CurrentProfile == null)
            {
                return;
            }

            if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
            {
                // Leaving Playing hides everything at once and resets the fade, so the next show
                // fades in from zero.
                if ((_mainCanvas.enabled) || (Group.alpha > 0f))
                {
                    _mainCanvas.enabled = false;
                    _mainCanvasScaler.enabled = false;
                    Group.alpha = 0f;
                    _galpha = 0f;
                }

                return;
            }

            // Alpha runs first, so it can initialize health before updateHealth needs singleBarHp.
            controlGroupAlpha();
            updateFlashLightPower();
            updateHealth();
            updateGlyphs();
        }

        void controlGroupAlpha()
        {
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                if (!_mainCanvas.enabled)
                {
                    _mainCanvas.enabled = true;
                    _mainCanvasScaler.enabled = true;
                    initiateHP();
                }

                if (_galpha < 1f) {
                    // Fades in at 3.5 per second, about 0.29 s from 0 to 1.
                    _galpha += Time.deltaTime * 3.5f;
                } else if (_galpha > 1f) {
                    _galpha = 1f;
                }
                Group.alpha = _galpha;
                return;
            }



            if (Welmerio_PlayerControl.Instance.PStates.IsUsingFlashLight || Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet || Welmerio_PlayerControl.Instance.PStates.IsRecivingDamage || Welmerio_PlayerControl.Instance.PStates.IsHealing || Welmerio_PlayerControl.Instance.PStates.IsChangingGlyph)
            {
                // Only health changes, glyph changes and healing refresh the 3-second hold;
                // flashlight or amulet use alone keeps the HUD up without one.
                if( Welmerio_PlayerControl.Instance.PStates.IsSubtractingHealth || Welmerio_PlayerControl.Instance.PStates.IsChangingGlyph || Welmerio_PlayerControl.Instance.PStates.IsHealing)
                {
                    timerOff = 3f;
                }
                 

                if (!_mainCanvas.enabled)
                {
                    _mainCanvas.enabled = true;
                    _mainCanvasScaler.enabled = true;
                    // Bars are recomputed whenever the canvas is re-enabled, so they match health
                    // changes made while it was hidden.
                    initiateHP();
                }

                if (_galpha < 1f)
                {
                    _galpha += Time.deltaTime * 3.5f;
                }
                else if (_galpha > 1f)
                {
                    _galpha = 1f;
                }
            }
            else
            {
                if (timerOff <= 0f)
                {
                    if (_galpha > 0f)
                    {
                        // Fades out at 7 per second, about 0.14 s, once the hold has run out.
                        _galpha -= Time.deltaTime * 7f;
                    }
                    else if (_galpha < 0f)
                    {
                        _galpha = 0f;
                    }

                    if ((_galpha <= 0f) && (_mainCanvas.enabled))
                    {
                        // Bars are refreshed just before hiding so they are current when next
                        // shown.
                        initiateHP();
                        _mainCanvas.enabled = false;
                        _mainCanvasScaler.enabled = false;
                    }
                }
            }

            Group.alpha = _galpha;

            if (timerOff > 0f)
            {
                timerOff -= Time.deltaTime;
            }
        }

        void updateGlyphs()
        {
            // Glyphs stay hidden until the amulet is collected. They are shown while the
            // flashlight is in use, while a glyph is changing, or in the final battle; otherwise
            // their enabled state is left unchanged and the update stops.
            if (!profileM.CollectedObject(Welmerio_Object.Id.OldGodsAmulet))
            {
                enableDisableGlyphs(false);
            }
            else if (playerC.PStates.IsUsingFlashLight || Welmerio_PlayerControl.Instance.PStates.IsChangingGlyph || Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                enableDisableGlyphs(true);
            }

            if (!playerC.PStates.IsUsingFlashLight && !Welmerio_PlayerControl.Instance.PStates.IsChangingGlyph && Welmerio_SystemStates.Instance.CurrentScene != Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                return;
            }

            PrevGlyph.sprite = playerC.PAmulet.GetPrevGlyphSprite();
            PrevGlyphShadow.sprite = PrevGlyph.sprite;

            // The center glyph appears only once Death or Rebirth is owned.
            if ((!profileM.HasGlyph(Glyphs.Death)) && (!profileM.HasGlyph(Glyphs.Rebirth)))
            {
                if (CurrGlyph.enabled)
                {
                    CurrGlyph.enabled = false;
                }
            }
            else
            {
                if (!CurrGlyph.enabled)
                {
                    CurrGlyph.enabled = true;
                }

                CurrGlyph.sprite = playerC.PAmulet.GetCurrentGlyphSprite();
            }

            NextGlyph.sprite = playerC.PAmulet.GetNextGlyphSprite();
            NextGlyphShadow.sprite = NextGlyph.sprite;

            // Fill shows each glyph's power, with the center one drawn on the surrounding power
            // circle.
            PrevGlyph.fillAmount = playerC.PAmulet.GetPrevGlyphPower();
            PowerCircle.fillAmount = playerC.PAmulet.GetCurrentGlyphPower();
            NextGlyph.fillAmount = playerC.PAmulet.GetNextGlyphPower();

            // A null sprite means no glyph in that direction, so the slot and its shadow are
            // hidden.
            if (NextGlyph.sprite == null)
            {
                NextGlyph.enabled = false;
                NextGlyphShadow.enabled = false;
            }

            else
            {
                if (!NextGlyph.enabled)
                {
                    NextGlyph.enabled = true;
                    NextGlyphShadow.enabled = true;
                }
            }

            if (PrevGlyph.sprite == null)
            {
                PrevGlyph.enabled = false;
                PrevGlyphShadow.enabled = false;
            }

            else
            {
                if (!PrevGlyph.enabled)
                {
                    PrevGlyph.enabled = true;
                    PrevGlyphShadow.enabled = true;
                }
            }

        }



        /// <summary>
        /// Only writes flags that differ, covering all six glyph images together.
        /// </summary>
        void enableDisableGlyphs(bool enable)
        {
            if (PrevGlyph.enabled != enable)
            {
                PrevGlyph.enabled = enable;
            }

            if (NextGlyph.enabled != enable)
            {
                NextGlyph.enabled = enable;
            }

            if (NextGlyphShadow.enabled != enable)
            {
                NextGlyphShadow.enabled = enable;
            }

            if (PrevGlyphShadow.enabled != enable)
            {
                PrevGlyphShadow.enabled = enable;
            }

            if (PowerCircle.enabled != enable)
            {
                PowerCircle.enabled = enable;
            }

            if (CurrGlyph.enabled != enable)
            {
                CurrGlyph.enabled = enable;
            }
        }

        void updateFlashLightPower()
        {
            // The gauge and its shadow show only once the flashlight object is collected.
            if (!profileM.CollectedObject(Welmerio_Object.Id.Flashlight))
            {
                enableDisableFlash(false);
            }
            else
            {
                enableDisableFlash(true);
            }

            // Fill mirrors CurrentEnergy directly, since both use the 0 to 1 range.
            if (FlashLightPower.fillAmount != playerC.PFlashLight.CurrentEnergy)
            {
                FlashLightPower.fillAmount = playerC.PFlashLight.CurrentEnergy;
            }

            // Below 0.3 the gauge takes DamageColor, whose alpha pulses from updateHealth.
            if (FlashLightPower.fillAmount >= 0.3f)
            {
                FlashLightPower.color = flightPowerOrColor;
            }
            else
            {
                FlashLightPower.color = DamageColor;
            }
        }

        void enableDisableFlash(bool enable)
        {
            if (FlashLightPower.enabled != enable)
            {
                FlashLightPower.enabled = enable;
            }

            if (FlashLightShadow.enabled != enable)
            {
                FlashLightShadow.enabled = enable;
            }
        }

        void updateHealth()
        {
            if ((!Welmerio_PlayerControl.Instance.PStates.IsHealing) || (!Welmerio_PlayerControl.Instance.PStates.IsSubtractingHealth))
            {
                // Pulse for the healing and damage colors: the healing wave runs 1.8 times faster,
                // and both are clamped to at least 0.05 so bars never fully vanish. New alphas
                // affect colors assigned afterwards.
                float wave1 = Mathf.Sin(AlphaSpeed * Time.time);
                float wave2 = Mathf.Sin(AlphaSpeed * 1.8f * Time.time);

                if (wave1 <= 0.05f)
                {
                    wave1 = 0.05f;
                }
                if (wave2 <= 0.05f)
                {
                    wave2 = 0.05f;
                }

                HealingColor.a = wave2;
                DamageColor.a = wave1;
            }

            if (singleBarHp == 0f)
            {
                initiateHP();
            }
            // Counter of collected health strings; non-positive counts show "0".
            var n = profileM.GetObjectCount(Welmerio_Object.Id.HealthString);
            if (n > 0)
            {
                StringsCounter.text = n.ToString();
            }
            else
            {
                StringsCounter.text = "0";
            }

            // Bars are only redrawn when integer health or the slot count changes.
            if (auxHP != (int)profileM.CurrentProfile.CurrentHealth || auxSlots != profileM.CurrentProfile.HealthSlots)
            {
                setBarsHP();
                auxHP = (int)profileM.CurrentProfile.CurrentHealth;
                auxSlots = profileM.CurrentProfile.HealthSlots;
            }

            if (!Welmerio_PlayerControl.Instance.PStates.IsHealing && !Welmerio_PlayerControl.Instance.PStates.IsSubtractingHealth)
            {
                // At 50 health or less the first bar turns DamageColor and the low-health loop
                // starts. Above 50 every slot returns to IdleColor and the loop is stopped;
                // _lowHealthSfxActive keeps the start and stop events paired.
                if (HealthBars[0].color != IdleColor && profileM.CurrentProfile.CurrentHealth > 50f)
                {
                    for (int i = 0; i < profileM.CurrentProfile.HealthSlots; i++)
                    {
                        HealthBars[i].color = IdleColor;
                    }

                    if (_lowHealthSfxActive)
                    {
                        _lowHealthSfxActive = false;
                        AkSoundEngine.PostEvent("stop_sx_player_health_low", Welmerio_PlayerControl.Instance.PComponents.PlayerGO);
                    }
                }
                else if (HealthBars[0].color != DamageColor && profileM.CurrentProfile.CurrentHealth <= 50f)
                {
                    HealthBars[0].color = DamageColor;

                    if (!_lowHealthSfxActive)
                    {
                        _lowHealthSfxActive = true;
                        AkSoundEngine.PostEvent("play_sx_player_health_low", Welmerio_PlayerControl.Instance.PComponents.PlayerGO);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every slot, then fills whole bars and one partial bar. With 87 per bar and 200
        /// health, h is about 2.299 and n is 2: bars 0 and 1 are full and bar 2 is filled to about
        /// 0.299. When n reaches the slot count no partial bar is drawn. Colors only change while
        /// healing or taking damage.
        /// </summary>
        void setBarsHP()
        {
            for (int i = 0; i < profileM.CurrentProfile.HealthSlots; i++)
            {
                HealthBars[i].fillAmount = 0f;
                HealthSlots[i].enabled = true;
                HealthBars[i].enabled = true;
            }
            
            float h = (profileM.CurrentProfile.CurrentHealth / singleBarHp);
            int n = (int)h;

            for (int i = 0; i < n; i++)
            {
                if (Welmerio_PlayerControl.Instance.PStates.IsHealing)
                {
                    HealthBars[i].color = HealingColor;
                }
                else if (Welmerio_PlayerControl.Instance.PStates.IsSubtractingHealth)
                {
                    HealthBars[i].color = DamageColor;
                }

                if (i < (profileM.CurrentProfile.HealthSlots))
                {
                    HealthBars[i].fillAmount = 1f;
                }
            }

            if (n < (profileM.CurrentProfile.HealthSlots))
            {
                if (Welmerio_PlayerControl.Instance.PStates.IsHealing)
                {
                    HealthBars[n].color = HealingColor;
                }
                else if (Welmerio_PlayerControl.Instance.PStates.IsSubtractingHealth)
                {
                    HealthBars[n].color = DamageColor;
                }

                HealthBars[n].fillAmount = h - n;
            }
        }

        void initiateHP()
        {
            // Integer division before assignment, for example 350 / 3 = 116. auxSlots isn't
            // refreshed here, so the next updateHealth redraws once if it differs from the slot
            // count.
            singleBarHp = maxHP/ HealthSlots.Length;
            setBarsHP();
            auxHP = (int)profileM.CurrentProfile.CurrentHealth;
        }
    }
}
