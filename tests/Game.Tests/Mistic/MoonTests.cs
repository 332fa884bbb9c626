/*
 * Runs the final battle as a save loads it, with the player it holds. Battle builds the Tellurian,
 * a glyph aura that presents the given glyphs with the player standing in it, and the Tellurian's
 * death shot. It then waits for play, lights the flashlight and places the moon where the beam
 * reaches. Each test beams the moon's glyph and follows what comes after. The static tellurian
 * field carries the enemy Battle built into the test that checks its brain.
 */
using Steamworks;
using UnityEngine;
using Welmerio.Mistic;
using Welmerio.Player;
using Welmerio.SceneShots;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The moon of the final battle takes the glyph its aura presents: Death plays the Tellurian's death shot, Rebirth
// leads to the final cut scene.
public class MoonTests : MisticTest
{
	/// <summary>
	/// Set by each Battle call and read afterwards by the Death test, so it holds the latest
	/// battle's enemy.
	/// </summary>
	static AI tellurian;

	// The battle, once the Tellurian's arrival (the scene's opening shot) hands over to play: the Tellurian, the aura
	// presenting the glyphs in turn (the player stands in it), the moon above with the Tellurian's death shot.
	static Welmerio_MisticMoon Battle(params Glyphs[] presented)
	{
		Play(Scenes.H_FinalBattle, new[] { Glyphs.Death, Glyphs.Rebirth }, pm => pm.LockGlyph(Glyphs.Blood));
		tellurian = Tellurian();
		Welmerio_GlyphAura aura = Place<Welmerio_GlyphAura>("GlyphAura", new Vector3(30f, 0f, 0f), a =>
		{
			a.Tellurian = tellurian;
			a.ShowAuraDelay = 0.5f;
			// One aura entry and one position per presented glyph, and every position is the
			// player's own transform, so the player stands at each of them.
			a.Glyphs = System.Array.ConvertAll(presented, g => new Welmerio_GlyphAura.TBGlyphs { Glyph = g });
			a.Positions = System.Array.ConvertAll(presented, g => new Welmerio_GlyphAura.TBGlyphPosition { Position = P.transform });
			// A trigger collider and the aura trigger script on the aura root let the
			// OnTriggerStay message below reach the aura.
			a.AuraRoot.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			Host.Add<Welmerio_AuraTrigger>(a.AuraRoot.gameObject);
		});
		Welmerio_SceneShotTellurianDeath shot = Place<Welmerio_SceneShotTellurianDeath>("TellurianDeathShot", new Vector3(40f, 0f, 0f), s =>
		{
			s.Id = Welmerio_SceneShot.Shots.TellurianDeath;
			s.TellurianAI = tellurian;
			s.Tellurian = tellurian.transform;
			s.ShotDirector.duration = 6.0;
		});
		// Waits up to 500 steps for the opening shot to hand over to Playing; the assertion that
		// follows fails if the aura has not shown by then.
		for (int i = 0; i < 500 && Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing; i++)
			StandIn.Step();
		StandIn.Wait(1f);
		Assert.True(aura.AuraRoot.gameObject.activeSelf);
		aura.AuraRoot.gameObject.SendMessage("OnTriggerStay", P.PComponents.Collider);
		LightOn();
		// The moon's Type comes out as the aura's first presented glyph, Death or Rebirth, as each
		// test's first assertion checks.
		return Target<Welmerio_MisticMoon>(m => { m.GlyphId = 0; m.Aura = aura; m.Shot = shot; });
	}

	[Fact]
	public void TheDeathGlyphOnTheMoonPlaysTheTellurianDeathShot()
	{
		Welmerio_MisticMoon moon = Battle(Glyphs.Death, Glyphs.Rebirth);
		Assert.Equal(Glyphs.Death, moon.Type);

		// Once beamed, Death leaves the profile, the selection moves to Rebirth and the player is
		// no longer inside the aura.
		Beam(Glyphs.Death);
		Assert.True(moon.MoonBeam.activeSelf);
		Assert.False(Profile.HasGlyph(Glyphs.Death));
		Assert.Equal(Glyphs.Rebirth, P.PAmulet.GetSelectedGlyphId());
		Assert.False(P.PStates.IsInsideGlyphAura);
		StandIn.Wait(2.6f);
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, Welmerio_SystemStates.Instance.CurrentState);
		Assert.Equal(tellurian.Brain.FinalStateId, tellurian.Brain.CurrentState);
		int defeated;
		SteamUserStats.GetStat(Welmerio_Achievements.Progression.DEFEAT_TELLURIAN.ToString(), out defeated);
		Assert.Equal(1, defeated);
		// After 2.6 + 7 seconds the six-second shot is over: the moon now presents Rebirth and is
		// locked again.
		StandIn.Wait(7f);
		Assert.Equal(Glyphs.Rebirth, moon.Type);
		Assert.False(moon.IsUnlocked);
		NoErrors();
	}

	[Fact]
	public void TheRebirthGlyphOnTheMoonLeadsToTheFinalCutScene()
	{
		Welmerio_MisticMoon moon = Battle(Glyphs.Rebirth);
		Assert.Equal(Glyphs.Rebirth, moon.Type);

		// Rebirth reaches Cutscene within about a second and the I_FinalCutscene scene within
		// eight more.
		Beam(Glyphs.Rebirth);
		StandIn.Wait(1.1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, Welmerio_SystemStates.Instance.CurrentState);
		bool son;
		SteamUserStats.GetAchievement(Welmerio_Achievements.Achievement.SON_OF_MOON.ToString(), out son);
		Assert.True(son);
		StandIn.Wait(8f);
		Assert.Equal("I_FinalCutscene", Scene);
		NoErrors();
	}
}
