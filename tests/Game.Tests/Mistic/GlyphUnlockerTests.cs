using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The glyph a puzzle presents: the player collects it, the profile records it, its message shows, and each glyph has
// its consequences.
public class GlyphUnlockerTests : MisticTest
{
	static Welmerio_Glyph_Unlocker Before(Glyphs glyph, System.Action<Welmerio_Glyph_Unlocker> setup = null)
	{
		Welmerio_Glyph_Unlocker g = Glyph(glyph, P.transform.position + P.transform.forward, setup);
		g.GetComponent<Collider>().isTrigger = true;
		StandIn.Wait(1.2f);
		return g;
	}

	[Fact]
	public void TheSunGlyphIsCollectedWithItsMessageThenTheHouseBeckons()
	{
		Play(Scenes.E_Backyard, new Glyphs[0], pm => pm.VisualizeGuide("GlyphsTip"));
		Welmerio_Glyph_Unlocker glyph = Before(Glyphs.Sun);
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Waiting, glyph.UGStatus);

		Collect(glyph);
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Unlocked, glyph.UGStatus);
		Assert.True(Posted("play_mx_universal_sti_new_glyph_collect"));
		Assert.True(Profile.HasGlyph(Glyphs.Sun));
		Assert.True(Welmerio_Message.Instance.IsVisible);
		Assert.Equal(Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs[(int)Glyphs.Sun].Title, Welmerio_Message.Instance.GlyphName.text);

		Rewired.ReInput.Press("UI-ACCEPT");
		StandIn.Wait(1.5f);
		Assert.False(Welmerio_Message.Instance.IsVisible);
		Assert.Equal(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.HouseBeckons, Tip());
		Assert.True(glyph == null);
		NoErrors();
	}
}
