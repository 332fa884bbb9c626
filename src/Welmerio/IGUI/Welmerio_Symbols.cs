/*
 * Runs the glyph selection wheel. ShowSymbols enables the canvas and starts a fade-in; at its
 * start the fade refreshes every item from the amulet and highlights the equipped glyph, and at
 * its end it sets CanControll. While CanControll is set, Update turns stick direction into a wheel
 * index. It also moves the SelectedObject marker to that slot, recolours the items, and selects on
 * accept. HideSymbols fades the wheel out and then restores the playing state, or tears it down at
 * once if the player is dead or taking damage. selectedGlyph indexes both Symbols and
 * selecPositions, so the two arrays must line up slot for slot.
 */
using Welmerio.Player;
using Welmerio.System;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Welmerio.IGUI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Welmerio_Symbols : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake only; a later instance does not replace it.
        /// </summary>
        public static Welmerio_Symbols Instance;

        /// <summary>
        /// Set true at the end of the fade-in coroutine and cleared by HideSymbols; Update ignores
        /// all input while it is false.
        /// </summary>
        [HideInInspector]
        public bool CanControll;

        public RectTransform SelectedObject;

        [Header("Selection POS")]
        public Color NormalColor;

        public Color SelectedColor;

        [Header("Glyphs Text")]
        public Text GlyphTitle;

        public Text GlyphText;

        private CanvasGroup SymbolCanvasGroup;

        /// <summary>
        /// True while a fade coroutine is running; a close request in Update is ignored during it.
        /// </summary>
        private bool inTransition;

        public Welmerio_SymbolItem[] Symbols;

        private Rewired.Player rw_Player;

        private Canvas cv;

        private CanvasScaler cvsc;

        /// <summary>
        /// Local marker positions, one per slot. Each lies inside the 45° sector that
        /// symbolControllerSelection maps to that slot: slot 0 at (137.8, 70.1) is about 27°, and
        /// slot 7 at (141.7, -61.2) is about 337°.
        /// </summary>
        private Vector2[] selecPositions;

        /// <summary>
        /// Index currently highlighted. oldSelectedGlyph holds the equipped glyph's index and is
        /// restored when the stick is centred. Both start at slot 2 until a fade-in sets them.
        /// </summary>
        private int selectedGlyph;

        private int oldSelectedGlyph;

        public Welmerio_Symbols()
        {
            selecPositions = new Vector2[] { new Vector2(137.8f, 70.1f), new Vector2(71.5f, 148.1f), new Vector2(-65.8f, 150.7f), new Vector2(-147.5f, 70.9f), new Vector2(-142.4f, -54.9f), new Vector2(-65.8f, -140.4f), new Vector2(65.7f, -144.2f), new Vector2(141.7f, -61.2f) };
            selectedGlyph = 2;
            oldSelectedGlyph = 2;
        }

        private void Awake()
        {
            if ((Instance == null))
            {
                Instance = this;
            }
            rw_Player = Rewired.ReInput.players.GetPlayer(0);
        }

        private void Start()
        {
            SymbolCanvasGroup = base.gameObject.GetComponent<CanvasGroup>();
            cv = base.gameObject.GetComponent<Canvas>();
            cvsc = base.gameObject.GetComponent<CanvasScaler>();
            // Canvas and CanvasScaler must sit on this GameObject; they stay off until
            // ShowSymbols.
            cv.enabled = false;
            cvsc.enabled = false;
        }

        private void Update()
        {
            if (CanControll)
            {
                // Either button closes the wheel, but not while a fade is still running.
                if (rw_Player.GetButtonDown("Symbol") || rw_Player.GetButtonDown("UI-CANCEL"))
                {
                    if (!inTransition)
                    {
                        CanControll = false;
                        HideSymbols();
                        return;
                    }
                }
                else
                {
                    // In joystick mode the stick picks the slot. In other modes the slot comes
                    // from HoverGlyph, which the items call on pointer enter.
                    if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
                    {
                        _x = rw_Player.GetAxis("UI-HORIZONTAL");
                        _y = rw_Player.GetAxis("UI-VERTICAL");
                        symbolControllerSelection();
                    }
                    // Runs in every input mode, so the marker also follows mouse hovers.
                    symbolPositionning();
                    if (rw_Player.GetButtonDown("UI-ACCEPT") || rw_Player.GetButtonDown("Interact"))
                    {
                        SelectSymbol();
                    }
                }
            }
        }

        /// <summary>
        /// Acts on whatever selectedGlyph holds; the item's SelectItem ignores the call unless its
        /// glyph is held.
        /// </summary>
        public void SelectSymbol()
        {
            if (Symbols != null && Symbols.Length > 0)
            {
                int index = this.selectedGlyph;
                if ((Symbols[index] != null))
                {
                    AkSoundEngine.PostEvent("play_sx_ui_glyphwheel_close", Welmerio_PlayerControl.Instance.PAmulet.AmuletGO);
                    Symbols[index].SelectItem();
                }
            }
        }

        public void ShowSymbols()
        {
            // Resetting the marker to the centre makes the next symbolPositionning see a change,
            // so the current item is recoloured on the first controlled frame.
            SelectedObject.localPosition = Vector3.zero;
            cv.enabled = true;
            cvsc.enabled = true;
            // Fades in over 0.3 s, and canControll true makes the coroutine refresh the items and
            // then hand over control.
            StartCoroutine(FadeObject(0f, 1f, 0.3f, SymbolCanvasGroup, false, true));
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Glyphs);
            Welmerio_SystemStates.Instance.UseMouseCursor();
        }

        public void HideSymbols()
        {
            // Cleared first so no input is handled during the fade-out.
            CanControll = false;
            if (!Welmerio_PlayerControl.Instance.PStates.IsDead && !Welmerio_PlayerControl.Instance.PStates.IsRecivingDamage)
            {
                // The coroutine end disables the canvas, restores the playing state and stops
                // glyph selection.
                StartCoroutine(FadeObject(1f, 0f, 0.4f, SymbolCanvasGroup, true, false));
                return;
            }
            else
            {
                // Stops any fade in progress so it cannot later re-enable control or the canvas.
                StopAllCoroutines();
                inTransition = false;
                // When the player is dead, the game state is left as it is and only the wheel is
                // hidden.
                if (!Welmerio_PlayerControl.Instance.PStates.IsDead)
                {
                    Welmerio_PlayerControl.Instance.StopGlyphSelection();
                    Welmerio_SystemStates.Instance.SetPlayingState();
                }
                SymbolCanvasGroup.interactable = false;
                SymbolCanvasGroup.blocksRaycasts = false;
                SymbolCanvasGroup.alpha = 0f;
                cv.enabled = false;
                cvsc.enabled = false;
                return;
            }
        }

        public void UnHoverGlyph()
        {
            selectedGlyph = oldSelectedGlyph;
        }

        /// <summary>
        /// Sets lastGlyphIndex so symbolControllerSelection refreshes the text only when the index
        /// changes. Text appears only if the profile owns the glyph; otherwise the title shows
        /// "...".
        /// </summary>
        public void HoverGlyph(int index)
        {
            selectedGlyph = index;
            lastGlyphIndex = index;
            if ((Symbols[selectedGlyph] != null) && Welmerio_ProfileManager.Instance.HasGlyph(Symbols[selectedGlyph].Type))
            {
                string nf_title = "NOT_FOUND";
                string nf_desc = "NOT_FOUND";
                // The glyph enum value indexes the language table, so Glyph_Names.Glyphs must
                // follow the Glyphs enum order.
                int nt_idx = (int)Symbols[selectedGlyph].Type;
                Welmerio_SystemManager cs = Welmerio_SystemManager.Instance;
                // If the manager or its glyph name table is missing or empty, the NOT_FOUND text
                // is shown.
                if ((cs != null && cs.LanguageDefinition.Glyph_Names != null && cs.LanguageDefinition.Glyph_Names.Glyphs != null && cs.LanguageDefinition.Glyph_Names.Glyphs.Length > 0))
                {
                    nf_title = cs.LanguageDefinition.Glyph_Names.Glyphs[nt_idx].Title;
                    nf_desc = cs.LanguageDefinition.Glyph_Names.Glyphs[nt_idx].Text;
                }
                GlyphTitle.text = nf_title;
                GlyphText.text = nf_desc;
                return;
            }
            GlyphTitle.text = "...";
            GlyphText.text = string.Empty;
        }

        /// <summary>
        /// Returns the item at selectedGlyph, or clears the text and returns null when the array is
        /// empty or that slot is null.
        /// </summary>
        private Welmerio_SymbolItem getSymbolItem()
        {
            if (Symbols != null && Symbols.Length > 0)
            {
                int index = this.selectedGlyph;
                if ((Symbols[index] != null))
                {
                    return Symbols[index];
                }
            }
            GlyphTitle.text = "...";
            GlyphText.text = string.Empty;
            return null;
        }

        /// <summary>
        /// Reads every entry without a null check, so Symbols must have no null slots.
        /// </summary>
        private void clearHoverItems()
        {
            for (int q = 0; q < Symbols.Length; q++)
            {
                Symbols[q].NormalItem(NormalColor);
            }
        }

        /// <summary>
        /// Recolouring and the hover sound happen only when the marker actually moves, so they fire
        /// once per slot change rather than every frame.
        /// </summary>
        private void symbolPositionning()
        {
            Vector2 selectedPos = Vector2.zero;
            if (selecPositions != null && selecPositions.Length > 0)
            {
                selectedPos = selecPositions[selectedGlyph];
            }
            Vector3 nvect = new Vector3(selectedPos.x, selectedPos.y, 0f);
            if (SelectedObject.localPosition != nvect)
            {
                SelectedObject.localPosition = nvect;
                clearHoverItems();
                Welmerio_SymbolItem item = getSymbolItem();
                if (item != null)
                {
                    item.HoverItem(SelectedColor);
                    AkSoundEngine.PostEvent("play_sx_ui_glyphwheel_hover", Welmerio_PlayerControl.Instance.PAmulet.AmuletGO);
                }
            }
        }

        private float _x;

        private float _y;

        /// <summary>
        /// Stick direction in degrees, normalised to the range 0 to 360.
        /// </summary>
        private float _angle;

        /// <summary>
        /// Last index passed to HoverGlyph, from either mouse or stick.
        /// </summary>
        private int lastGlyphIndex;

        private void symbolControllerSelection()
        {
            // A centred stick falls back to the equipped glyph, refreshing the text only if the
            // highlight had moved away.
            if (_x == 0f && _y == 0f)
            {
                if (selectedGlyph != oldSelectedGlyph)
                {
                    HoverGlyph(oldSelectedGlyph);
                }
                selectedGlyph = oldSelectedGlyph;
                return;
            }
            if (_x == 0f)
            {
                if (_y > 0f)
                {
                    _angle = 90f;
                }
                else
                {
                    _angle = 270f;
                }
            }
            else
            {
                // For example, with the stick at (0.5, -0.5), Atan2 gives -45°; y is negative, so
                // 360 is added, giving 315°.
                _angle = Mathf.Atan2(_y, _x);
                _angle *= Mathf.Rad2Deg;
                if (_angle > 0f && _y < 0f)
                {
                    _angle += 180f;
                }
                if (_angle < 0f)
                {
                    if (_y > 0f)
                    {
                        _angle += 180f;
                    }
                    else
                    {
                        _angle += 360f;
                    }
                }
                // A stick pushed straight right gives 0°. Because IsWithin excludes the lower
                // bound, 0° fits no sector and the previous index stays.
                if (_y == 0f)
                {
                    if (_x > 0f)
                    {
                        _angle = 0f;
                    }
                    else
                    {
                        _angle = 180f;
                    }
                }
            }
            // Slot i covers the sector greater than 45i up to 45i+45. For example, 45° falls in
            // slot 0 and 315° in slot 6.
            int i = 0;
            while (i < Symbols.Length)
            {
                if ((_angle.IsWithin((45 * i), ((45 * i) + 45f))))
                {
                    selectedGlyph = i;
                    // Comparing against lastGlyphIndex keeps HoverGlyph from rewriting the text
                    // every frame while the stick holds a sector.
                    if ((selectedGlyph != lastGlyphIndex))
                    {
                        HoverGlyph(i);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// canControll true marks a fade-in: items are refreshed first and control is granted at
        /// the end. False marks a fade-out that ends by closing the canvas.
        /// </summary>
        private IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool canControll = true)
        {
            if ((canControll))
            {
                for (int i = 0; i < Symbols.Length; i++)
                {
                    Symbols[i].ShowItem();
                    Symbols[i].Selected = false;
                    if ((Symbols[i].Type == Welmerio_PlayerControl.Instance.PAmulet.GetSelectedGlyphId()))
                    {
                        Symbols[i].Selected = true;
                        // The equipped glyph becomes both the highlighted index and the fallback;
                        // if no item matches, both keep their earlier values.
                        selectedGlyph = i;
                        oldSelectedGlyph = selectedGlyph;
                        HoverGlyph(i);
                    }
                }
            }
            inTransition = true;
            if (!obj.gameObject.activeSelf || !obj.interactable)
            {
                obj.gameObject.SetActive(true);
                obj.interactable = true;
                obj.blocksRaycasts = true;
            }
            float progress;
            // Progress grows by deltaTime/length per frame. For example, 0.3 s at 60 fps adds
            // about 0.056 per frame, about 18 frames in all.
            for (progress = 0f; progress <= 1.0; progress += Time.deltaTime * (1f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, progress);
                yield return new WaitForEndOfFrame();
            }
            // The loop can stop short of 1, so alpha is snapped to the exact end value.
            obj.alpha = end;
            if (DisableAfter)
            {
                obj.interactable = false;
                obj.blocksRaycasts = false;
            }
            inTransition = false;
            // Control is granted only once the fade-in has finished.
            CanControll = canControll;
            if (!canControll)
            {
                cv.enabled = false;
                cvsc.enabled = false;
                Welmerio_SystemStates.Instance.SetPlayingState();
                Welmerio_PlayerControl.Instance.StopGlyphSelection();
            }
        }
    }
}
