/*
 * Tracks whether the player is inside a glyph aura and plays a charge-up sound once each time the
 * amulet starts charging there. OnTriggerStay and OnTriggerExit set the player's IsInsideGlyphAura
 * flag. Update reads that flag with IsAmuletCharging, uses m_inside so the start event posts once
 * per charge, and posts the stop event when charging ends.
 */
using UnityEngine;

using Welmerio.System;
using Welmerio.Player;
using Welmerio.IGUI;

public class Welmerio_AuraTrigger : MonoBehaviour {
	
	/// <summary>
	/// True from the charge-up start until the amulet stops charging; leaving the aura alone does
	/// not reset it.
	/// </summary>
	private bool m_inside;
	
	void OnTriggerStay (Collider other) {
		if(other.tag == "Player") {
			Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura = true;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.tag == "Player") {
			Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura = false;
		}
	}

    void Update() {

        if(Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura && Welmerio_PlayerControl.Instance.PStates.IsAmuletCharging && !m_inside) {

            m_inside = true;
            AkSoundEngine.PostEvent("play_sx_env_finalbattle_glyph_charge_up", this.gameObject);

           if(Welmerio_ProfileManager.Instance.HasGlyph(Glyphs.Gate)) {

                // The tip appears only for a player holding the Gate glyph and only while the tip
                // canvas is fully transparent, so a visible tip is not replaced.
                if(Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                    
                    string t = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.TellurianMoonTip;
                    Welmerio_HelperMessage.Instance.ShowTipText(t, 15.0f);
                }
            }

        }

        if(m_inside && !Welmerio_PlayerControl.Instance.PStates.IsAmuletCharging) {
            m_inside = false;
            AkSoundEngine.PostEvent("stop_sx_env_finalbattle_glyph_charge_up", this.gameObject);
        }
    }
}
