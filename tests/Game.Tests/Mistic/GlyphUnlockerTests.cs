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

	static void CloseMessage()
	{
		Rewired.ReInput.Press("UI-ACCEPT");
		StandIn.Wait(1.5f);
	}

	// With every glyph owned the Moon's message leads to the Christmas house, with the charger and the battery back in
	// the backpack; otherwise the glyph just goes.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheMoonGlyphLeadsToTheChristmasHouseOnceEveryGlyphIsOwned(bool all)
	{
		Play(Scenes.D_House, new Glyphs[0], pm =>
		{
			foreach (Glyphs g in System.Enum.GetValues(typeof(Glyphs)))
			{
				if (all && g != Glyphs.Moon)
					pm.UnlockGlyph(g);
			}
			pm.CollectObject(Welmerio_Object.Id.BatteryCharger);
			pm.CollectObject(Welmerio_Object.Id.Battery);
			pm.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, false);
			pm.SetObjectInventory(Welmerio_Object.Id.Battery, false);
		});
		Welmerio_Glyph_Unlocker glyph = Before(Glyphs.Moon);
		Collect(glyph);
		CloseMessage();
		Assert.True(glyph == null);
		Assert.Equal(all, Profile.IsObjectAtInventory(Welmerio_Object.Id.Battery));
		StandIn.Wait(8f);
		Assert.Equal(all ? "D_House_Xmas" : "D_House", Scene);
		NoErrors();
	}

	// A glyph that wakes the King of Thebes: its message brings him out, shuts the portals and hides the vines.
	[Fact]
	public void AGlyphWithThebesWakesHimAndShutsThePortals()
	{
		Play(Scenes.E_Backyard, new Glyphs[0]);
		GameObject thebes = Host.Obj("Thebes");
		thebes.SetActive(false);
		Welmerio.Scene.Welmerio_ScenePortal portal = Portal();
		Welmerio_MisticDeathPlant vines = Place<Welmerio_MisticDeathPlant>("Vines", new Vector3(0f, 0f, 25f), m => { m.Type = Glyphs.Death; m.GlyphId = 0; });
		Welmerio_Glyph_Unlocker glyph = Before(Glyphs.Death, g =>
		{
			g.ThebesGO = thebes;
			g.Portals = new[] { portal };
			g.DeathPlant = vines;
		});
		Collect(glyph);
		Assert.False(thebes.activeSelf);
		CloseMessage();
		Assert.True(thebes.activeSelf);
		Assert.False(portal.CanLoadScene);
		Assert.False(vines.gameObject.activeSelf);
		Assert.True(Posted("play_mx_backyard_amb_thebes_fight"));
		Assert.True(glyph == null);
		NoErrors();
	}

	// Rebirth, the last glyph: the amulet takes it up at once, the achievement for all glyphs, and the glyphs' tip the
	// first time.
	[Fact]
	public void TheRebirthGlyphIsSelectedAndGivesTheAchievementForAllGlyphs()
	{
		Play(Scenes.F_Forest, new Glyphs[0]);
		Welmerio_Glyph_Unlocker glyph = Before(Glyphs.Rebirth);
		Collect(glyph);
		Assert.Equal(Glyphs.Rebirth, P.PAmulet.GetSelectedGlyphId());
		bool all;
		Steamworks.SteamUserStats.GetAchievement(Welmerio_Achievements.Achievement.ALL_GLYPHS.ToString(), out all);
		Assert.True(all);
		Assert.Equal(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.GlyphsTip, Tip());
		Assert.True(Profile.VisualizedGuide("GlyphsTip"));
		CloseMessage();
		Assert.True(glyph == null);
		NoErrors();
	}

	// Life, while the player holds Light and no fairy is out: the first Blue Fairy comes at its first respawn point.
	[Fact]
	public void TheLifeGlyphBringsTheFirstBlueFairy()
	{
		Play(Scenes.D_House, new[] { Glyphs.Light });
		Welmerio.AI.Welmerio_BlueFairyInstantiator fairies = Place<Welmerio.AI.Welmerio_BlueFairyInstantiator>("BlueFairyInstantiator", new Vector3(0f, 0f, -20f), f =>
		{
			f.TimeOuts = new[] { 600f };
			f.BlueFairyPrefab = Host.Prefab(() => Body("BlueFairy", Scheme(BlueFairyBrain(), BlueFairyStates, Var("Health", 100f)), Vector3.zero).gameObject);
			f.FirstRespawnPoint = new Welmerio.AI.Welmerio_BlueFairyInstantiator.DollRespawPoint { Position = Host.Obj("FirstRespawn").transform };
			f.FirstRespawnPoint.Position.position = new Vector3(10f, 0f, 10f);
		});
		Welmerio_Glyph_Unlocker glyph = Before(Glyphs.Life);
		Collect(glyph);
		Assert.Equal(Welmerio.AI.Welmerio_BlueFairyInstantiator.RespawnState.InGame, fairies.CurrentState);
		Assert.Equal("BlueFairy_0", fairies.BlueFairyAI.name);
		Assert.Equal(1, Profile.CurrentProfile.BlueFairyRespawns);
		StandIn.Wait(3f);
		Assert.True(Posted("play_vx_alex_wild_someone_there"));
		NoErrors();
	}

	// A glyph the saved game owns goes at once with its information, and no puzzle presents it again.
	[Fact]
	public void AGlyphAlreadyOwnedGoesWithItsInformation()
	{
		Play(Scenes.D_House, new[] { Glyphs.Moon });
		Welmerio_ObjectInformation info = Place<Welmerio_ObjectInformation>("ShelfInfo", new Vector3(3f, 0f, 0f));
		Welmerio_Glyph_Unlocker glyph = Glyph(Glyphs.Moon, new Vector3(0f, 0f, 3f), g => g.ObjInfo = info);
		glyph.PresentGlyph();
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Waiting, glyph.UGStatus);
		StandIn.Wait(1.2f);
		Assert.True(glyph == null);
		Assert.True(info == null);
		NoErrors();
	}

	// Only a glyph presented, and faced, can be collected: otherwise "Interact" does nothing.
	[Theory]
	[InlineData(false, 1f)]
	[InlineData(true, -1f)]
	public void AGlyphIsCollectedOnlyOncePresentedAndFaced(bool presented, float side)
	{
		Play(Scenes.E_Backyard, new Glyphs[0]);
		Welmerio_Glyph_Unlocker glyph = Glyph(Glyphs.Sun, P.transform.position + P.transform.forward * side);
		StandIn.Wait(1.2f);
		if (presented)
			glyph.PresentGlyph();
		glyph.gameObject.SendMessage("OnTriggerStay", P.PComponents.Collider);
		Assert.False(P.PStates.CanUnlockGlyph);
		Rewired.ReInput.Press("Interact");
		StandIn.Step(2);
		Assert.NotEqual(9, P.PComponents.Animator.GetInteger("ActionId"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, Welmerio_SystemStates.Instance.CurrentState);
		NoErrors();
	}
}
