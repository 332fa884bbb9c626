/*
 * Shows a rotating spell-circle aura at successive positions, using the glyph texture of the same
 * index. One second after Start it links itself to the Tellurian's brain, hides the aura and
 * requests the first presentation. PresentGlyph advances the index, and after ShowAuraDelay
 * seconds of Playing time presentGlyphDelayed places the aura, swaps the texture and plays the
 * sound. Glyphs and Positions share the index, so Glyphs needs at least as many entries.
 */
using GARVALIX;
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.System;

public class Welmerio_GlyphAura : MonoBehaviour
{
    [HeaderAttribute("Glyph Aura")]
    public Transform AuraRoot;
    public Transform AuraTransform;
    public Material GlyphMaterial;
    public TBGlyphs[] Glyphs;

    [HeaderAttribute("Positions")]
    public TBGlyphPosition[] Positions;

    [HeaderAttribute("AI")]
    public GARVALIX.GARVALIX Tellurian;

    [System.Serializable]
    public struct TBGlyphs
    {
        public Welmerio.System.Glyphs Glyph;
        public bool Used;
        public Texture2D Texture;
    }

    [System.Serializable]
    public struct TBGlyphPosition
    {
        public Transform Position;
        public bool Used;
    }

    private bool _isPresenting = false;
    private GARVALIX_BrainTellurian _tellurianBrain;
    private float m_elapsedTime = 0;
    private bool m_shouldPresent = false;


    public float ShowAuraDelay = 10;

    [Range(1, 90)]
    public float RotationSpeed = 30;

    int _index = -1;

    void Start()
    {
        Invoke("delayedStart", 1);
    }

    void delayedStart()
    {
        // Tellurian's Brain must be a GARVALIX_BrainTellurian.
        _tellurianBrain = (GARVALIX_BrainTellurian)Tellurian.Brain;
        _tellurianBrain.GlyphAura = this;
        HideGlyph();
        m_shouldPresent = true;
        PresentGlyph();
    }

    void Update()
    {
        if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
        {
            return;
        }
        if (AuraTransform.gameObject.activeSelf)
        {
            AuraTransform.Rotate(new Vector3(0, -RotationSpeed * Time.deltaTime, 0));
        }

        // Update returns early outside Playing, so only play time counts; with ShowAuraDelay 10
        // the aura appears 10 s of play after PresentGlyph.
        if (m_shouldPresent && m_elapsedTime < ShowAuraDelay)
        {
            m_elapsedTime += Time.deltaTime;
        }

        if (m_elapsedTime >= ShowAuraDelay && m_shouldPresent)
        {
            m_shouldPresent = false;
            presentGlyphDelayed();
        }
    }

    [Welmerio.ExposeMethodInEditor]
    public void PresentGlyph()
    {
        // Calls are ignored while a presentation is pending, and the index stops at the last
        // position: with 3 positions, calls move _index from -1 to 0, 1, 2, and a fourth changes
        // nothing.
        if (_isPresenting) { return; }
        if (_index < Positions.Length -1)
        {
            _index++;
            _isPresenting = true;
            m_elapsedTime = 0;

            m_shouldPresent = true;
        }
    }


    [Welmerio.ExposeMethodInEditor]
    public void HideGlyph()
    {
        AuraRoot.gameObject.SetActive(false);
        AkSoundEngine.PostEvent("stop_sx_env_finalbattle_spellcircle_illuminate", AuraRoot.gameObject);
    }
    /// <summary>
    /// Before any presentation (_index -1) this returns the first glyph; afterwards it returns the
    /// current index's glyph, even before the aura shows it.
    /// </summary>
    public Welmerio.System.Glyphs GetSelectedGlyph()
    {
        if (_index > -1)
        {
            return Glyphs[_index].Glyph;
        }
        return Glyphs[0].Glyph;
    }

    private void presentGlyphDelayed()
    {
        if (_index >= Positions.Length) { _index = Positions.Length - 1; }
        Positions[_index].Used = true;
        AuraRoot.gameObject.SetActive(true);
        AuraRoot.position = Positions[_index].Position.position;
        // Sets the texture on the Material object itself, so every renderer sharing it shows the
        // new glyph.
        GlyphMaterial.mainTexture = Glyphs[_index].Texture;
        _isPresenting = false;
        Invoke("playSpellSFX", 0.1f);
    }

    void playSpellSFX()
    {
        AkSoundEngine.PostEvent("play_sx_env_finalbattle_spellcircle_illuminate", AuraRoot.gameObject);
    }
}
