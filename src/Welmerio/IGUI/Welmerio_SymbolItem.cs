/*
 * Each wheel entry reads the player's amulet to decide whether it is shown and marked selected,
 * and passes pointer input to the Welmerio_Symbols singleton. ShowItem writes to the Image cached
 * in Start, so it must not run before Start. Hovering maps the glyph type to a fixed wheel index
 * through HoverGlyph. A click calls the wheel's SelectSymbol, which then calls SelectItem on the
 * entry at the wheel's current index, normally the one set by the last hover.
 */
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Welmerio.IGUI
{
    /// <summary>
    /// One entry on the symbol wheel. It is shown only when the amulet holds its glyph, and
    /// hovering or clicking is forwarded to Welmerio_Symbols.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Welmerio_SymbolItem : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IEventSystemHandler
    {
        public Glyphs Type;

        public bool Selected;

        /// <summary>
        /// True only when the amulet holds Type; SelectItem and OnPointerClick do nothing while it
        /// is false.
        /// </summary>
        private bool active;

        private Image img;

        private void Start()
        {
            img = base.gameObject.GetComponent<Image>();
        }

        public void ShowItem()
        {
            // Both flags are reset on every call, so a glyph the amulet no longer holds is hidden
            // and deselected.
            active = false;
            Selected = false;
            if (Welmerio_PlayerControl.Instance.PAmulet.HasGlyph(Type))
            {
                active = true;
            }
            if (Welmerio_PlayerControl.Instance.PAmulet.IsGlyphSelected(Type))
            {
                Selected = true;
            }
            // Only the Image is toggled; the GameObject itself stays active.
            img.enabled = active;
        }

        /// <summary>
        /// HoverItem and NormalItem behave the same way; the caller decides which colour stands for
        /// which state.
        /// </summary>
        public void HoverItem(Color c)
        {
            img.color = c;
        }

        public void NormalItem(Color c)
        {
            img.color = c;
        }

        public void SelectItem()
        {
            if (active)
            {
                // The amulet switches glyph first, then the wheel closes.
                Welmerio_PlayerControl.Instance.PAmulet.ChangeGlyph(Type);
                Welmerio_Symbols.Instance.HideSymbols();
            }
        }

        /// <summary>
        /// These indices must match the glyph's slot in Welmerio_Symbols.Symbols and selecPositions,
        /// because HoverGlyph uses them to index both.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // A glyph type with no branch here leaves the wheel's selection unchanged.
            if (Type == Glyphs.Light)
            {
                Welmerio_Symbols.Instance.HoverGlyph(0);
            }
            if (Type == Glyphs.Life)
            {
                Welmerio_Symbols.Instance.HoverGlyph(1);
            }
            if (Type == Glyphs.Death)
            {
                Welmerio_Symbols.Instance.HoverGlyph(2);
            }
            if (Type == Glyphs.Gate)
            {
                Welmerio_Symbols.Instance.HoverGlyph(3);
            }
            if (Type == Glyphs.Blood)
            {
                Welmerio_Symbols.Instance.HoverGlyph(4);
            }
            if (Type == Glyphs.Sun)
            {
                Welmerio_Symbols.Instance.HoverGlyph(5);
            }
            if (Type == Glyphs.Moon)
            {
                Welmerio_Symbols.Instance.HoverGlyph(6);
            }
            if (Type == Glyphs.Darkness)
            {
                Welmerio_Symbols.Instance.HoverGlyph(7);
            }
        }

        /// <summary>
        /// The click does not select this entry directly; the wheel selects whichever index it
        /// currently holds.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (active)
            {
                Welmerio_Symbols.Instance.SelectSymbol();
            }
        }
    }
}
