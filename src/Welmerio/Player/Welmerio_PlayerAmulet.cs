/*
 * Drives the player's amulet. It keeps a fixed array of glyphs, lets the player pick one the
 * profile owns, and runs a per-glyph power state machine (Idle, Consuming, WaitingConsume,
 * Restoring) every frame in Update. Each physics step, FixedUpdate casts a ray along the
 * flashlight; when the ray rests on an unlocked-pending mistic object of the selected glyph's
 * type, it feeds it power until the glyph drains and the object is unlocked. The raycast and the
 * state machine share the current target, the selected index and the reaction-sound flag, so they
 * must agree on which glyph is selected. Nothing runs until delayedStart has assigned Player and
 * selected the saved glyph.
 */
using System;
using System.Collections.Generic;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.System;
using UnityEngine;
using Rewired;
using System.Linq;

namespace Welmerio.Player
{
    /// <summary>
    /// Also derives insanity, amulet light, controller vibration and Wwise sounds from the same
    /// selection and power state, and reveals hidden images inside the flashlight cone.
    /// </summary>
    public class Welmerio_PlayerAmulet : MonoBehaviour
    {
        /// <summary>
        /// Filled from the player singleton in delayedStart; Update and FixedUpdate do nothing
        /// while it is null.
        /// </summary>
        [HideInInspector]
        public Welmerio_PlayerControl Player;

        /// <summary>
        /// Root object toggled on and off while the amulet is in use; its Wwise switch and
        /// reveal-mode events are posted on it.
        /// </summary>
        [Header("Amulet")] public GameObject AmuletGO;
        /// <summary>
        /// Shown or hidden only through ShowUnlockGlyphAmulet.
        /// </summary>
        public GameObject AmuletUnlockGlyphGO;
        /// <summary>
        /// Emitter for the reaction, cooldown and shatter sound events.
        /// </summary>
        public GameObject AmuletReactGO;
        public Transform AmuletCutscenePosition;
        
        /// <summary>
        /// Rises while the amulet is in use and falls otherwise; increaseInsanity and
        /// decreaseInsanity keep it between 0 and MaximumInsanity.
        /// </summary>
        [Range(0f, 100)] 
        public float CurrentInsanity;

        /// <summary>
        /// Insanity rises by InsanityDamp per second and falls by half of it; with 0.5, it climbs
        /// 0.5 per second and drops 0.25 per second.
        /// </summary>
        [Header("Insanity ")] [Range(0.1f, 5f)]
        public float InsanityDamp = 0.5f;
        /// <summary>
        /// Overwritten on every increaseInsanity call, so the inspector value only matters until
        /// the amulet is first used.
        /// </summary>
        [Range(50f, 100f)]
        public float MaximumInsanity = 100f;
        
        /// <summary>
        /// Only colliders on these layers are hit by the glyph raycast.
        /// </summary>
        [Header("Glyph detection ")]
        public LayerMask ValidLayers;
        /// <summary>
        /// Update indexes entries 0 to 7 directly, so the array must hold at least eight glyphs.
        /// </summary>
        public Glyph[] Glyphs;

        /// <summary>
        /// These inspector defaults are replaced by ChangeGlyph as soon as delayedStart selects the
        /// saved glyph.
        /// </summary>
        [Header("Glyphs ")]
        public int SelectedGlyphIndex = 2;
        /// <summary>
        /// Nearest owned glyph above the selection, or the selection itself when none is owned
        /// above it.
        /// </summary>
        public int NextGlyphIndex = 3;
        /// <summary>
        /// Nearest owned glyph below the selection, or the selection itself when none is owned
        /// below it.
        /// </summary>
        public int PrevGlyphIndex = 3;
        /// <summary>
        /// While in use, the light intensity is this value times the selected glyph's power; with 4
        /// and power 0.5, the intensity is 2.
        /// </summary>
        public float ALMaxIntensity = 4f;

        [Header("Light")]
        public Light AmuletLight;

        [Header("VFX")]
        public Material AmuletMaterial;
        public GameObject UnlockVFX;
        
        /// <summary>
        /// Same object as Glyphs[SelectedGlyphIndex] once ChangeGlyph has run; null until then, and
        /// most getters fall back on that.
        /// </summary>
        private Glyph selectedGlyph;
        
        /// <summary>
        /// Last object hit by the ray. Comparing instance IDs with it tells a new target from the
        /// same one.
        /// </summary>
        private GameObject _sphereCastTGlyph;
        /// <summary>
        /// Mistic component on the current target, if any. The raycast starts and stops feeding it,
        /// and updatePowerStates unlocks it when consumption finishes.
        /// </summary>
        private Welmerio_MisticObject _misticElement;
        /// <summary>
        /// Set by ChangeGlyph when the index really changes. The next raycast consumes it by
        /// forgetting the hit object.
        /// </summary>
        private bool changedGlyph;
        
        /// <summary>
        /// Set when the ray rests on a mistic object of another glyph type, and cleared when
        /// consumption starts on a matching one.
        /// </summary>
        private bool wrongGlyphSelected;
        /// <summary>
        /// Lets Update re-select the glyph and show the wrong-glyph guide at most once per
        /// component lifetime.
        /// </summary>
        private bool firstTimeUsingAmulet = true;

        private float vibrationPower;
        private bool wasVibrating;

        /// <summary>
        /// True while the reaction loop is playing, so each path that stops it posts the stop
        /// events only once.
        /// </summary>
        private bool isConsumingSFXActive = false;
        
        /// <summary>
        /// Restore duration shared by every glyph in changeState and updatePowerStates. Update
        /// copies it from the selected glyph each frame, or forces 0.25 seconds under the no-delay
        /// flag.
        /// </summary>
        private float _restPDelay = 1f;
        
        /// <summary>
        /// Makes the cooldown sound play once per stay in Restoring. It is cleared as soon as the
        /// selected glyph leaves that state.
        /// </summary>
        private bool playedSFXAMuletInCooldown;

        /// <summary>
        /// Set only while the amulet is in use and the ray hits something on ValidLayers.
        /// </summary>
        private bool _rayCastHitted;
        public bool IsRayCastHit => _rayCastHitted;

        /// <summary>
        /// Vector3.zero whenever there is no hit or the amulet is not in use.
        /// </summary>
        public Vector3 RayCastHitPosition { get; private set; }
        
        /// <summary>
        /// Unlock VFX transform, detached from its parent so it can stay at the world hit point.
        /// </summary>
        private Transform _unlockVFXT;

        /// <summary>
        /// Images that findHiddenImages has shown and that must be hidden again when they leave the
        /// cone or the amulet is put away.
        /// </summary>
        private readonly List<Welmerio_HiddenImage> _shownImages = new List<Welmerio_HiddenImage>();

        private void Start()
        {
            // Delays setup by 0.6 seconds. Update and FixedUpdate stay inert while Player is null.
            Invoke("delayedStart", 0.6f);
        }

        /// <summary>
        /// Binds the player, turns on the material's emission, restores the profile's saved glyph
        /// silently, and detaches the unlock VFX.
        /// </summary>
        private void delayedStart()
        {
            // When no player instance exists, Player keeps whatever value it had.
            if (Welmerio_PlayerControl.Instance != null)
            {
                Player = Welmerio_PlayerControl.Instance;
            }

            // Emission must be enabled for the _EmissionColor that ChangeGlyph writes to show.
            AmuletMaterial.EnableKeyword("_EMISSION");
            // If the saved index is out of range or not owned, ChangeGlyph returns early and
            // selectedGlyph stays null.
            ChangeGlyph(Welmerio_ProfileManager.Instance.CurrentProfile.SelectedGlyph, false);

            _unlockVFXT = UnlockVFX.GetComponent<Transform>();
            
            // Unparents the VFX so it stays where the ray hit, instead of following the amulet's
            // hierarchy.
            _unlockVFXT.SetParent(null);
        }
        
        /// <summary>
        /// Each frame, shows or hides the amulet, updates insanity, advances every glyph's power
        /// state, and then derives the light, vibration and charging flag from the result.
        /// </summary>
        private void Update()
        {
            if (Player == null)
            {
                return;
            }
            
            // _restPDelay must be set before updatePowerStates runs below, because restoration
            // reads it.
            if (selectedGlyph != null)
            {
                _restPDelay = selectedGlyph.RestorePowerDelay;
            }
            if (Player.PStates.CHE_NoAmuletDelay)
            {
                _restPDelay = 0.25f;
            }

            // Shows the amulet on the first frame of use only; afterwards activeSelf is already
            // true.
            if (Player.PStates.IsUsingAmulet)
            {
                if (AmuletGO != null && !AmuletGO.activeSelf)
                {
                    ActivateAmulet(true);
                    ActivateVFX(true);
                }
                
                increaseInsanity();
            }
            else
            {
                _rayCastHitted = false;
                RayCastHitPosition = Vector3.zero;
                
                // Hides the amulet once use has ended, except while the glyph picker is open.
                if (!Player.PStates.IsSelectingGlyph && AmuletGO != null && AmuletGO.activeSelf)
                {
                    // The first time the player puts the amulet away after aiming a mismatched
                    // glyph at a mistic object, the current glyph is re-selected and the guide is
                    // shown once per profile.
                    if (firstTimeUsingAmulet && wrongGlyphSelected)
                    {
                        // Same index as the current one, so no swap sound plays and changedGlyph
                        // stays false. The emission and VFX are only refreshed.
                        ChangeGlyph(selectedGlyph.GlyphType);
                        
                        string guideName = "WRONGGLYPH";
                        if (!Welmerio_ProfileManager.Instance.VisualizedGuide(guideName))
                        {
                            Welmerio_ProfileManager.Instance.VisualizeGuide(guideName);
                            Invoke("showGlyphUsage", 0.5f);
                        }

                        firstTimeUsingAmulet = false;
                    }
                    
                    ActivateVFX(false);
                    ActivateAmulet(false);
                }
                
                decreaseInsanity();
            }

            // Every glyph is advanced, not just the selected one, so unselected glyphs finish
            // restoring in the background.
            updatePowerStates(Glyphs[0]);
            updatePowerStates(Glyphs[1]);
            updatePowerStates(Glyphs[2]);
            updatePowerStates(Glyphs[3]);
            updatePowerStates(Glyphs[4]);
            updatePowerStates(Glyphs[5]);
            updatePowerStates(Glyphs[6]);
            updatePowerStates(Glyphs[7]);
            // Runs after the power update, so light and vibration use this frame's GlyphPower.
            updateAmuletLight();
            handleVibration();

            // The player's charging flag follows the selected glyph only: it is true exactly while
            // that glyph is Restoring.
            if (Glyphs[SelectedGlyphIndex].PowerState == PowerStates.Restoring)
            {
                Welmerio_PlayerControl.Instance.PStates.IsAmuletCharging = true;
            }
            else
            {
                Welmerio_PlayerControl.Instance.PStates.IsAmuletCharging = false;
            }
        }

        /// <summary>
        /// Targeting and hidden-image checks use physics, so they run at the fixed step. They read
        /// state that Update changed on the previous frame.
        /// </summary>
        private void FixedUpdate()
        {
            if (Player == null)
            {
                return;
            }
            
            castRayToFindGlyphs();

            if (Player.PStates.IsUsingAmulet)
            {
                findHiddenImages();
            }
            else
            {
                hideHiddenImage();
            }
        }

        /// <summary>
        /// Called through Invoke from Update, half a second after the wrong-glyph guide is marked
        /// as seen.
        /// </summary>
        private void showGlyphUsage()
        {
            Welmerio_HelperMessage.Instance.ShowSymbols(15f);
        }

        /// <summary>
        /// Selects the lowest-index glyph the profile owns. If it owns none, index 0 is passed and
        /// ChangeGlyph rejects it, so the selection is unchanged.
        /// </summary>
        public void SelectRandomGlyph()
        {
            int enabledGlyph = 0;
            for (int i = 0; i < Glyphs.Length; i++)
            {
                if (HasGlyph(Glyphs[i].GlyphType))
                {
                    enabledGlyph = i;
                    break;
                }
            }
            
            ChangeGlyph(enabledGlyph);
        }

        /// <summary>
        /// Uses the neighbour index cached by the last ChangeGlyph. When nothing higher is owned,
        /// the index equals the selection and nothing changes.
        /// </summary>
        public void ForwardGlyph()
        {
            ChangeGlyph(NextGlyphIndex);
        }

        public void BackwardGlyph()
        {
            ChangeGlyph(PrevGlyphIndex);
        }

        /// <summary>
        /// Selects the first entry of the given type. A type missing from the array leaves the
        /// selection unchanged.
        /// </summary>
        public void ChangeGlyph(Glyphs t)
        {
            for (int i = 0; i < Glyphs.Length; i++)
            {
                if (Glyphs[i].GlyphType == t)
                {
                    ChangeGlyph(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Turns off the amulet, beam and target effects of every glyph except the selected one;
        /// null slots are skipped.
        /// </summary>
        public void deactivateOtherVFX()
        {
            for (int i = 0; i < Glyphs.Length; i++)
            {
                if (i != SelectedGlyphIndex)
                {
                    if (Glyphs[i].VFXAmulet != null)
                    {
                        Glyphs[i].VFXAmulet.SetActive(false);
                    }
                    if (Glyphs[i].VFXBeam != null)
                    {
                        Glyphs[i].VFXBeam.SetActive(false);
                    }
                    if (Glyphs[i].VFXTarget != null)
                    {
                        Glyphs[i].VFXTarget.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Selects a glyph by array index. It persists the index to the profile, recomputes the
        /// neighbours, recolours the light and emission, and swaps the VFX. The index must be
        /// non-negative; indices past the end and unowned glyphs are ignored.
        /// </summary>
        public void ChangeGlyph(int index, bool playSound = true)
        {
            // Ensure that we have such number of glyphs
            if (Glyphs.Length <= index)
            {
                return;
            }
            // Ensure that the user has that glyph 
            if (!HasGlyph(Glyphs[index].GlyphType))
            {
                return;
            }

            // Re-selecting the current index neither flags a change nor plays the swap sound.
            if (index != SelectedGlyphIndex)
            {
                changedGlyph = true;
                if (playSound)
                {
                    AkSoundEngine.PostEvent("play_sx_ui_glyph_quickswap", Player.PComponents.PlayerGO);
                }
            }
            
            
            // These three assignments keep selectedGlyph, SelectedGlyphIndex and the profile's
            // saved glyph in step.
            selectedGlyph = Glyphs[index];
            SelectedGlyphIndex = index;
            Welmerio_ProfileManager.Instance.CurrentProfile.SelectedGlyph = SelectedGlyphIndex;
            
            // Neighbours are recomputed after every selection, because ownership or the index may
            // have changed.
            PrevGlyphIndex = findPrevGlyph(SelectedGlyphIndex);
            NextGlyphIndex = findNextGlyph(SelectedGlyphIndex);

            // The light is only recoloured while in use. ActivateAmulet sets it again when the
            // amulet is shown.
            if (AmuletLight != null && Player.PStates.IsUsingAmulet)
            {
                AmuletLight.color = selectedGlyph.LightColor;
                AmuletLight.intensity = selectedGlyph.LightIntensity;
            }
            // Emission is updated even when the amulet is hidden, scaled by a fixed intensity of
            // 12 converted to gamma space.
            float intensity = 12f;
            Color final = selectedGlyph.LightColor * Mathf.LinearToGammaSpace(intensity);
            AmuletMaterial.SetColor("_EmissionColor", final);
            
            // Hides the old glyph's effects first, then shows the amulet VFX of the new one.
            deactivateOtherVFX();
            ActivateVFX(true);
        }

        /// <summary>
        /// Compares by glyph type. Single throws unless exactly one array entry has that type.
        /// </summary>
        public bool IsGlyphSelected(Glyphs t)
        {
            var glyph = Glyphs.Where(s => s.GlyphType == t).Single();
            if(glyph != null && glyph.GlyphType == selectedGlyph.GlyphType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ownership comes from the active profile. Without a profile manager, no glyph counts as
        /// owned.
        /// </summary>
        public bool HasGlyph(Glyphs t)
        {
            if (Welmerio_ProfileManager.Instance == null)
            {
                return false;
            }
            return Welmerio_ProfileManager.Instance.HasGlyph(t);
        }

        /// <summary>
        /// A negative index falls back to the Death glyph type.
        /// </summary>
        public Glyphs GetSelectedGlyphId()
        {
            if (SelectedGlyphIndex > -1)
            {
                return Glyphs[SelectedGlyphIndex].GlyphType;
            }

            return Welmerio.System.Glyphs.Death;
        }

        /// <summary>
        /// Red is returned only before any glyph has been selected.
        /// </summary>
        public Color GetCurrentGlyphColor()
        {
            if (selectedGlyph != null)
            {
                return selectedGlyph.LightColor;
            }

            return Color.red;
        }

        public Sprite GetCurrentGlyphSprite()
        {
            if (selectedGlyph != null)
            {
                return Glyphs[SelectedGlyphIndex].GlyphSprite;
            }
            return null;
        }

        public Sprite GetGlyphSprite(Glyphs t)
        {
            for (int i = 0; i < Glyphs.Length; i++)
            {
                if (Glyphs[i].GlyphType == t)
                {
                    return Glyphs[i].GlyphSprite;
                }
            }
            return null;
        }
        
        /// <summary>
        /// When nothing lower is owned, PrevGlyphIndex equals the selection, so this returns the
        /// selected glyph's own sprite rather than null.
        /// </summary>
        public Sprite GetPrevGlyphSprite()
        {
            if (selectedGlyph != null && HasGlyph(Glyphs[PrevGlyphIndex].GlyphType))
            {
                return Glyphs[PrevGlyphIndex].GlyphSprite;
            }
            return null;
        }
        
        public Sprite GetNextGlyphSprite()
        {
            if (selectedGlyph != null && HasGlyph(Glyphs[NextGlyphIndex].GlyphType))
            {
                return Glyphs[NextGlyphIndex].GlyphSprite;
            }
            return null;
        }

        /// <summary>
        /// GlyphPower lies between 0 and 1: 1 is full, and 0 is fully drained by consumption.
        /// </summary>
        public float GetCurrentGlyphPower()
        {
            if (selectedGlyph != null)
            {
                return Glyphs[SelectedGlyphIndex].GlyphPower;
            }

            return 0f;
        }
        
        public float GetPrevGlyphPower()
        {
            if (selectedGlyph != null)
            {
                return Glyphs[PrevGlyphIndex].GlyphPower;
            }

            return 0f;
        }
        
        public float GetNextGlyphPower()
        {
            if (selectedGlyph != null)
            {
                return Glyphs[NextGlyphIndex].GlyphPower;
            }

            return 0f;
        }

        /// <summary>
        /// Turns the selected glyph's target VFX on or off. The extra target effect is only ever
        /// turned off here; the raycast turns it on when consumption begins.
        /// </summary>
        private void activateGlyphTarget(bool b)
        {
            if (Glyphs[SelectedGlyphIndex].VFXTarget != null && Glyphs[SelectedGlyphIndex].VFXTarget.activeSelf != b)
            {
                Glyphs[SelectedGlyphIndex].VFXTarget.SetActive(b);
            }
            if (Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && !b && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf != b)
            {
                Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(b);
            }
        }
        
        /// <summary>
        /// Each physics step, decides what the flashlight beam targets: it starts or stops feeding
        /// power to a matching mistic object, moves the target VFX, and keeps the reaction sound in
        /// step. Early returns handle no selection, cooldown, and the amulet not being in use.
        /// </summary>
        private void castRayToFindGlyphs()
        {
            // Runs before delayedStart succeeds or when the saved glyph is not owned.
            if (selectedGlyph == null)
            {
                activateGlyphTarget(false);
                return;
            }

            // During cooldown the target is dropped outright, and the cooldown sound plays once.
            if (Glyphs[SelectedGlyphIndex].PowerState == PowerStates.Restoring)
            {
                _sphereCastTGlyph = null;
                _misticElement = null;
                if (isConsumingSFXActive)
                {
                    isConsumingSFXActive = false;
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                }
                
                if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTarget != null && Glyphs[SelectedGlyphIndex].VFXTarget.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTarget.SetActive(false);
                }
                if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(false);
                }
                
                if (!playedSFXAMuletInCooldown)
                {
                    playedSFXAMuletInCooldown = true;
                    AkSoundEngine.PostEvent("play_sx_ui_glyph_cannot_use_cooldown", AmuletReactGO);
                }
                
                return;
            }

            // Reached only when not Restoring, so the next cooldown will play its sound again.
            playedSFXAMuletInCooldown = false;
            
            // Putting the amulet away stops feeding the current element and forgets it.
            if (!Player.PStates.IsUsingAmulet)
            {
                activateGlyphTarget(false);
              
                if (_misticElement != null)
                {
                    _misticElement.StopReceivingPower();

                    _sphereCastTGlyph = null;
                    _misticElement = null;
                }

                if (isConsumingSFXActive)
                {
                    isConsumingSFXActive = false;
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                }

                return;
            }
            
            // From here on, the amulet is in use and the selected glyph is not restoring.
            activateGlyphTarget(true);
            
            // After a glyph swap, the hit object is forgotten so the next hit is treated as new,
            // and the matching check runs again against the new glyph type.
            if (changedGlyph)
            {
                changedGlyph = false;
                _sphereCastTGlyph = null;
                if (isConsumingSFXActive)
                {
                    isConsumingSFXActive = false;
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                }
            }
             
            RaycastHit hit;
            Ray ray;
            {
                ray = new Ray();
            }

            // The ray follows the flashlight's position and facing.
            ray.origin = Player.PFlashLight.FLightTransform.position;
            ray.direction = Player.PFlashLight.FLightTransform.forward;
            
            Debug.DrawRay(ray.origin, ray.direction, Color.red);

            // The ray's range is 100 units, or 500 in the final battle scene.
            float dist = 100f;
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                dist = 500f;
            }

            if (Physics.Raycast(ray, out hit, dist, ValidLayers))
            {
                Collider col = hit.collider;
                GameObject go = col.gameObject;

                // A new object, or the first hit since the target was cleared, only replaces the
                // remembered object. The mistic check happens on the next step, when the same
                // object hits again.
                if (_sphereCastTGlyph == null || go.GetInstanceID() != _sphereCastTGlyph.GetInstanceID())
                {
                    _sphereCastTGlyph = go;
                    // Leaving an element that was being fed stops it. The glyph pauses in
                    // WaitingConsume if it was draining, and the step ends before the hit position
                    // is updated.
                    if (_misticElement != null)
                    {
                        _misticElement.StopReceivingPower();

                        if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                        {
                            Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(false);
                        }
                        if (Glyphs[SelectedGlyphIndex].PowerState != PowerStates.Restoring && Glyphs[SelectedGlyphIndex].PowerState != PowerStates.Idle)
                        {    
                            changeState(Glyphs[SelectedGlyphIndex], PowerStates.WaitingConsume);
                        }
                        if (isConsumingSFXActive)
                        {
                            isConsumingSFXActive = false;
                            AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                            AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                        }                           
                        
                        return;                        
                    }
                }
                else
                {
                    if (Glyphs[SelectedGlyphIndex].PowerState == PowerStates.Restoring || !Player.PStates.IsUsingAmulet)
                    {
                        activateGlyphTarget(false);
                        
                        if (_misticElement != null)
                        {
                            _misticElement.StopReceivingPower();
                        }
                        if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                        {
                            Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(false);
                        }
                        
                        _sphereCastTGlyph = null;
                        _misticElement = null;
                        if (isConsumingSFXActive)
                        {
                            isConsumingSFXActive = false;
                            AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                            AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                        }
                    }
                    else
                    {
                        // Same object as the previous step: look for a mistic component on it.
                        _misticElement = go.GetComponent<Welmerio_MisticObject>();

                        // Power flows only into a matching type that is still locked.
                        // IsReceivingPower stops it from restarting on each step the ray stays on
                        // it.
                        if (_misticElement != null && _misticElement.Type == selectedGlyph.GlyphType && !_misticElement.IsUnlocked)
                        {
                            if (!_misticElement.IsReceivingPower)
                            {
                                _misticElement.StartReceivingPower();

                                if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && !Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                                {
                                    Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(true);
                                }
                                
                                changeState(Glyphs[SelectedGlyphIndex], PowerStates.Consuming);
                                
                                AkSoundEngine.PostEvent("play_sx_int_symbol_react", AmuletReactGO);
                            
                                wrongGlyphSelected = false;

                                isConsumingSFXActive = true;
                            }
                        }
                        else if (_misticElement != null && _misticElement.Type != selectedGlyph.GlyphType)
                        {
                            // Recorded so Update can show the wrong-glyph guide when the amulet is
                            // put away.
                            wrongGlyphSelected = true;
                        }
                    }

                }
                
                // Hit data and the target effects follow the hit point on every step that reaches
                // here.
                _rayCastHitted = true;
                RayCastHitPosition = hit.point;

                if (Glyphs[SelectedGlyphIndex].VFXTarget != null && Glyphs[SelectedGlyphIndex].VFXTarget.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTargetTransform.position = RayCastHitPosition;
                }
                if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTargetExtraTransform.position = RayCastHitPosition;
                }
                  
                // The unlock effect is kept at the hit point so it appears where the element
                // shatters.
                _unlockVFXT.position = RayCastHitPosition;
                
            }
            else
            {
                // Miss: clears the hit data, stops any element being fed, pauses a draining glyph
                // in WaitingConsume, and hides the extra effect.
                _rayCastHitted = false;
                RayCastHitPosition = Vector3.zero;
                
                if (isConsumingSFXActive)
                {
                    isConsumingSFXActive = false;
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                    AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                }
                
                // Only an element that was actually being fed is told to stop and moves the glyph
                // out of Consuming.
                if (_misticElement != null)
                {
                    _misticElement.StopReceivingPower();

                    if (Glyphs[SelectedGlyphIndex].PowerState != PowerStates.Restoring && Glyphs[SelectedGlyphIndex].PowerState != PowerStates.Idle)
                    {
                        changeState(Glyphs[SelectedGlyphIndex], PowerStates.WaitingConsume);
                    }
                }

                _sphereCastTGlyph = null;
                _misticElement = null;

                if (Glyphs[SelectedGlyphIndex] != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra != null && Glyphs[SelectedGlyphIndex].VFXTargetExtra.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTargetExtra.SetActive(false);
                }
                if (Glyphs[SelectedGlyphIndex].VFXTarget != null && Glyphs[SelectedGlyphIndex].VFXTarget.activeSelf)
                {
                    Glyphs[SelectedGlyphIndex].VFXTargetTransform.position = Player.PFlashLight.FLightTransform.forward * dist;
                }
                
            }
        }

        /// <summary>
        /// Shows the hidden images that lie inside the flashlight's beam, within its range and
        /// half its spot angle, and hides the ones shown before that have left it.
        /// </summary>
        private void findHiddenImages()
        {
            Transform beam = Player.PFlashLight.FLightTransform;
            Light fLight = Player.PFlashLight.FLight;

            // Scans every active hidden image in the scene on each physics step while the amulet
            // is in use.
            foreach (Welmerio_HiddenImage image in FindObjectsOfType<Welmerio_HiddenImage>())
            {
                Vector3 toImage = image.transform.position - beam.position;
                // Inside the cone means within the light's range and within half its spot angle of
                // the beam axis; with a 60° spot, that is within 30°.
                if (toImage.magnitude <= fLight.range && Vector3.Angle(beam.forward, toImage) <= fLight.spotAngle * 0.5f)
                {
                    // Show is called on every step while the image is inside, and the list
                    // prevents duplicate entries.
                    image.Show();
                    if (!_shownImages.Contains(image))
                    {
                        _shownImages.Add(image);
                    }
                }
                else if (_shownImages.Remove(image))
                {
                    // Remove returns true only for an image shown earlier, so Hide runs once when
                    // it leaves the cone.
                    image.Hide();
                }
            }
        }

        /// <summary>
        /// Hides everything findHiddenImages showed and empties the list. It runs on each step the
        /// amulet is not in use.
        /// </summary>
        private void hideHiddenImage()
        {
            for (int i = 0; i < _shownImages.Count; i++)
            {
                // Skips images destroyed since they were shown; Unity's null comparison is true
                // for destroyed objects.
                if (_shownImages[i] != null)
                {
                    _shownImages[i].Hide();
                }
            }
            _shownImages.Clear();
        }

        /// <summary>
        /// Searches upward only, with no wrap-around. With owned indices 1, 3 and 5 and current 5,
        /// it returns 5.
        /// </summary>
        private int findNextGlyph(int current)
        {
            for (int i = current+1; i < Glyphs.Length; i++)
            {
                if(HasGlyph(Glyphs[i].GlyphType))
                {
                    return i;
                }
            }
            
            return current;
        }

        /// <summary>
        /// Walks down from the top and skips indices at or above current, so the first owned hit is
        /// the nearest lower one. With owned 1, 3 and 5 and current 5, it returns 3; with current
        /// 1, it returns 1.
        /// </summary>
        private int findPrevGlyph(int current)
        {
            for (int i = Glyphs.Length-1; i > -1; i--)
            {
                if (i >= current)
                {
                    continue;
                }
                if (HasGlyph(Glyphs[i].GlyphType))
                {
                    return i;
                }
            }

            return current;
        }

        public void ShowUnlockGlyphAmulet(bool val)
        {
            AmuletUnlockGlyphGO.SetActive(val);
        }

        /// <summary>
        /// Switches the light on while in use and scales it by the selected glyph's power, so it
        /// dims as power drains.
        /// </summary>
        private void updateAmuletLight()
        {
            if (Player.PStates.IsUsingAmulet)
            {
                AmuletLight.enabled = true;
                AmuletLight.intensity = ALMaxIntensity * Glyphs[SelectedGlyphIndex].GlyphPower;
            }
            else
            {
                AmuletLight.enabled = false;
            }
        }

        /// <summary>
        /// Computes a vibration strength that grows as the selected glyph drains, and stops
        /// vibration when use ends or cooldown begins.
        /// </summary>
        private void handleVibration()
        {
            if (Player.PStates.IsUsingAmulet)
            {
                if (selectedGlyph.PowerState != PowerStates.Restoring)
                {
                    wasVibrating = true;
                    // Clamped to 0.15 to 0.9. Power 0.95 gives 0.05, raised to 0.15; power 0.3
                    // gives 0.7; power 0 gives 1, lowered to 0.9.
                    vibrationPower = (1f - selectedGlyph.GlyphPower);
                    
                    if (vibrationPower <= 0.15f)
                    {
                        vibrationPower = 0.15f;    
                    }
                    
                    else if (vibrationPower > 0.9f)
                    {
                        vibrationPower = 0.9f;    
                    }
                }
                else if (wasVibrating)
                {
                    // Cooldown reached while in use: vibration is stopped once, and only if the
                    // glyph still has power left.
                    wasVibrating = false;
                    if (selectedGlyph.GlyphPower>0f)
                    {
                        Player.PComponents.PInput.StopVibration();    
                    }
                    
                }
            }
            else if (wasVibrating)
            {
                wasVibrating = false;
                vibrationPower = 0f;
                if (selectedGlyph.GlyphPower>0f)
                {
                    Player.PComponents.PInput.StopVibration();    
                }
            }
        }
        
        /// <summary>
        /// Per-glyph settings, plus the runtime state that changeState and updatePowerStates keep.
        /// </summary>
        [Serializable]
        public class Glyph
        {
            public Glyphs GlyphType;
            public Sprite GlyphSprite;

            [Header("Power")] 
            [HideInInspector]
            public PowerStates PowerState = PowerStates.Idle;
            /// <summary>
            /// Light colour, also used for the amulet's emission and as the UI colour.
            /// </summary>
            public Color LightColor = new Color(0.88f, 0.88f, 0.88f);
            public float LightIntensity = 2f;
            [Range(0, 1f)] 
            public float GlyphPower = 1f;
            /// <summary>
            /// Seconds a full drain takes in Consuming.
            /// </summary>
            public float ConsumePowerDelay = 1f;
            /// <summary>
            /// Copied into _restPDelay while this glyph is selected, and then used as the restore
            /// time for all glyphs.
            /// </summary>
            public float RestorePowerDelay = 2f;
            /// <summary>
            /// Seconds the glyph waits in WaitingConsume before it gives up and starts restoring.
            /// </summary>
            public float WaitConsumeTime = 2f;

            [Header("VFX")] 
            public GameObject VFXAmulet;
            public GameObject VFXBeam;
            public GameObject VFXTarget;
            public Transform VFXTargetTransform;
            public GameObject VFXTargetExtra;
            public Transform VFXTargetExtraTransform;

            /// <summary>
            /// State before the last changeState; the transition rules compare it with the new
            /// state.
            /// </summary>
            [HideInInspector]
            public PowerStates oldPowerState;
            /// <summary>
            /// Power saved when draining pauses. Restoring adds it to the restored amount, so the
            /// refill starts from that level.
            /// </summary>
            [HideInInspector]
            public float oldAmuletPower = 0f;
            /// <summary>
            /// Consume time left when draining paused. It is put back if consumption resumes before
            /// the wait ends.
            /// </summary>
            [HideInInspector]
            public float OldPowerTimer = 0f;
            /// <summary>
            /// Countdown for the current state: remaining consume time, remaining wait, or
            /// remaining restore time.
            /// </summary>
            [HideInInspector]
            public float PowerTimer = 0f;
        }

        /// <summary>
        /// Idle is full and at rest, Consuming drains into a target, WaitingConsume pauses after
        /// the ray leaves the target, and Restoring refills.
        /// </summary>
        public enum PowerStates
        {
            Idle,
            Consuming,
            Restoring,
            WaitingConsume
        }

        /// <summary>
        /// Moves a glyph to a new state and sets its timers and saved values for that transition.
        /// Several rules below can each apply, in order, to one call.
        /// </summary>
        private void changeState(Glyph glyph, PowerStates st)
        {
            // In the final battle, states do not change outside the glyph aura; updatePowerStates
            // forces Restoring there instead.
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                if (!Player.PStates.IsInsideGlyphAura)
                {
                    return; 
                }
            }
            
            // Any change other than into Restoring silences the cooldown sound.
            if (st != PowerStates.Restoring)
            {
                AkSoundEngine.PostEvent("stop_sx_ui_glyph_cooldown", AmuletReactGO);
            }
            
            glyph.oldPowerState = glyph.PowerState;
            glyph.PowerState = st;

            // Entering Idle caps power at 1, clears the timers, and clears the old state so the
            // next Consuming starts a full drain.
            if (glyph.PowerState == PowerStates.Idle)
            {
                if (glyph.GlyphPower > 1)
                {
                    glyph.GlyphPower = 1f;
                }

                glyph.PowerTimer = 0f;
                glyph.OldPowerTimer = 0f;
                glyph.oldPowerState = PowerStates.Idle;
            }

            // A fresh drain starts from the full consume time.
            if (glyph.oldPowerState == PowerStates.Idle && glyph.PowerState == PowerStates.Consuming)
            {
                glyph.PowerTimer = glyph.ConsumePowerDelay;
            }

            // A drain that ran to zero restores from 0 with no saved power. The restore countdown
            // always restarts at _restPDelay.
            if (glyph.PowerState==PowerStates.Restoring)
            {
                if (glyph.PowerTimer <= 0f && glyph.oldPowerState==PowerStates.Consuming)
                {
                    glyph.oldAmuletPower = 0f;
                }
                
                glyph.OldPowerTimer = 0f;
                glyph.PowerTimer = _restPDelay;
            }
            
            // Pausing keeps the current power and the remaining consume time, then starts the wait
            // countdown.
            if (glyph.oldPowerState==PowerStates.Consuming && glyph.PowerState==PowerStates.WaitingConsume)
            {
                glyph.oldAmuletPower = glyph.GlyphPower;
                glyph.OldPowerTimer = glyph.PowerTimer;
                glyph.PowerTimer = glyph.WaitConsumeTime;
            }
            
            // Resuming during the wait restores the paused consume timer. If the wait had already
            // run out, the glyph goes to Restoring instead of Consuming.
            if (glyph.oldPowerState==PowerStates.WaitingConsume && glyph.PowerState==PowerStates.Consuming)
            {
                if (glyph.PowerTimer > 0f)
                {
                    glyph.PowerTimer = glyph.OldPowerTimer;
                }
                else
                {
                    glyph.PowerTimer = _restPDelay;
                    glyph.PowerState = PowerStates.Restoring;
                }    
            }
        }

        /// <summary>
        /// Advances one glyph's timers each frame and derives GlyphPower from them. When a timer
        /// runs out, it moves to the next state through changeState.
        /// </summary>
        private void updatePowerStates(Glyph glyph)
        {
            // Outside the aura in the final battle, power and saved power drain by one unit per
            // second down to 0. The restore timer is reset each frame, so restoring never advances
            // until the player re-enters the aura.
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                if (!Player.PStates.IsInsideGlyphAura)
                {
                    if (glyph.GlyphPower > 0)
                    {
                        glyph.GlyphPower -= Time.deltaTime;
                    }
                    
                    if (glyph.oldAmuletPower > 0)
                    {
                        glyph.oldAmuletPower -= Time.deltaTime;
                    }
                    if (glyph.GlyphPower < 0)
                    {
                        glyph.GlyphPower = 0;
                    }
                    if (glyph.oldAmuletPower < 0)
                    {
                        glyph.oldAmuletPower = 0;
                    }

                    glyph.PowerTimer = _restPDelay;
                    glyph.oldPowerState = PowerStates.Consuming;
                    glyph.PowerState = PowerStates.Restoring;
                    return;
                }
            }
            
            // An idle glyph is full and has nothing to update.
            if (glyph.PowerState == PowerStates.Idle)
            {
                return;
            }

            // These checks are separate ifs, so a glyph that leaves WaitingConsume for Restoring
            // is also advanced by the Restoring block in the same frame.
            if (glyph.PowerState == PowerStates.WaitingConsume)
            {
                glyph.PowerTimer -= Time.deltaTime;
             
                if (glyph.PowerTimer <= 0f)
                {
                    changeState(glyph, PowerStates.Restoring);
                }
            }
            
            if (glyph.PowerState == PowerStates.Restoring)
            {
                glyph.PowerTimer -= Time.deltaTime;

                // Power rises linearly from the saved level. With _restPDelay 2 and saved power
                // 0.4, power is 0.4 at timer 2; at timer 0.8 it is 1 − 0.4 + 0.4 = 1, which ends
                // the restore early.
                glyph.GlyphPower = 1f-(1f/_restPDelay*glyph.PowerTimer) + glyph.oldAmuletPower;
                
                if (glyph.PowerTimer <= 0f || glyph.GlyphPower >= 1f)
                {
                    changeState(glyph, PowerStates.Idle);
                }
            }
             
            // Power falls linearly with the timer. With ConsumePowerDelay 1 and 0.25 seconds left,
            // power is 0.25.
            if (glyph.PowerState == PowerStates.Consuming)
            {
                glyph.PowerTimer -= Time.deltaTime;

                glyph.GlyphPower = glyph.PowerTimer/glyph.ConsumePowerDelay;
                 
                if (glyph.PowerTimer <= 0f)
                {
                    if (isConsumingSFXActive)
                    {
                        isConsumingSFXActive = false;
                        AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                        AkSoundEngine.PostEvent("stop_sx_int_symbol_react", AmuletReactGO);
                    }
                    
                    // A drain that reached zero unlocks the element under the ray, plays the
                    // shatter sound, and shows the unlock effect for two seconds.
                    if (_misticElement != null && glyph.GlyphPower <= 0f)
                    {
                        _misticElement.UnlockElement();
                        AkSoundEngine.PostEvent("play_sx_int_glyph_activate_shatter", AmuletReactGO);


                        UnlockVFX.SetActive(true);    
                        
                        Invoke("disableUnlockVFX", 2f);
                    }
                    
                    // Every completed drain starts a cooldown, whether or not an element was
                    // unlocked.
                    changeState(glyph, PowerStates.Restoring);
                    
                    AkSoundEngine.PostEvent("play_sx_ui_glyph_cooldown", AmuletReactGO);
                }
            }
        }

        /// <summary>
        /// Called through Invoke two seconds after an unlock.
        /// </summary>
        private void disableUnlockVFX()
        {
            UnlockVFX.SetActive(false);
        }

        /// <summary>
        /// The value can dip just below 0 for one frame; the else branch pins it to 0 on the next
        /// call.
        /// </summary>
        private void decreaseInsanity()
        {
            if (CurrentInsanity > 0f)
            {
                CurrentInsanity -= Time.deltaTime * (InsanityDamp/2f);
            }
            else
            {
                CurrentInsanity = 0f;
            }
        }

        private void increaseInsanity()
        {
            // The ceiling is re-read on every call, so CurrentInsanity is pinned to whatever it
            // returns once it reaches it.
            MaximumInsanity = getMaxInsanityPerSymbol();
            if (CurrentInsanity < MaximumInsanity)
            {
                CurrentInsanity += Time.deltaTime * InsanityDamp;
            }
            else
            {
                CurrentInsanity = MaximumInsanity;
            }
        }

        private float getMaxInsanityPerSymbol()
        {
            if (Welmerio_ProfileManager.Instance == null)
            {
                return 0f;
            }

            int m = 0;

            if (m == 1)
            {
                return 20f;
            }
            else if (m == 2)
            {
                return 40f;
            }
            else if (m == 3)
            {
                return 60f;
            }
            else if (m == 4)
            {
                return 80f;
            }
            else if (m == 5)
            {
                return 90f;
            }
            else if (m == 6)
            {
                return 95f;
            }
            else if (m >= 7)
            {
                return 100f;
            }

            return 0f;
        }

        /// <summary>
        /// Shows or hides the amulet. When showing, it re-applies the selected glyph. It sets the
        /// light, and when sfx is true, starts or stops the reveal-mode sound with the glyph's
        /// Wwise switch.
        /// </summary>
        public void ActivateAmulet(bool b, bool sfx=true)
        {
            if (AmuletGO != null)
            {
                AmuletGO.SetActive(b);
            }

            // Re-selecting the same glyph refreshes the emission and VFX and, while in use, the
            // light; it plays no sound.
            if (b)
            {
                if(selectedGlyph!=null)
                {
                    ChangeGlyph(selectedGlyph.GlyphType);
                }
            }

            // Applied only when a glyph is selected, even when the amulet is being hidden.
            if (selectedGlyph != null)
            {
                AmuletLight.color = selectedGlyph.LightColor;
                AmuletLight.intensity = selectedGlyph.LightIntensity;
            }

            // The switch is set before the event is posted, so the reveal sound plays the variant
            // of the selected glyph. A type with no case keeps the previous switch value.
            if (sfx)
            {
                if (b)
                {
                    switch (Glyphs[SelectedGlyphIndex].GlyphType)
                    {
                        case Welmerio.System.Glyphs.Light:
                            AkSoundEngine.SetSwitch("selected_glyph", "light", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Life:
                            AkSoundEngine.SetSwitch("selected_glyph", "life", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Death:
                            AkSoundEngine.SetSwitch("selected_glyph", "death", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Gate:
                            AkSoundEngine.SetSwitch("selected_glyph", "gate", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Blood:
                            AkSoundEngine.SetSwitch("selected_glyph", "blood", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Sun:
                            AkSoundEngine.SetSwitch("selected_glyph", "sun", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Moon:
                            AkSoundEngine.SetSwitch("selected_glyph", "moon", AmuletGO);
                            break;
                        case Welmerio.System.Glyphs.Rebirth:
                            AkSoundEngine.SetSwitch("selected_glyph", "rebirth", AmuletGO);
                            break;
                    }
                
                    AkSoundEngine.PostEvent("play_sx_player_flashlight_reveal_mode", AmuletGO);    
                }
                else
                {
                    AkSoundEngine.PostEvent("stop_sx_player_flashlight_reveal_mode", AmuletGO);
                }
            }
 
        }

        /// <summary>
        /// Only the selected glyph's amulet effect is toggled; the others are hidden by
        /// deactivateOtherVFX.
        /// </summary>
        public void ActivateVFX(bool b)
        {
            if (Glyphs[SelectedGlyphIndex].VFXAmulet != null)
            {
                Glyphs[SelectedGlyphIndex].VFXAmulet.SetActive(b);
            }
        }
    }
}
