using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Mistic.Welmerio;
using Welmerio.Player;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The rules the mistic objects' jobs rest on: the profile's key (id and glyph) on load, the glyph the beam must hold,
// power that stops with the amulet, the location an object waits for, and each object's own branches.
public class MisticRuleTests : MisticTest
{
	// Saved keys are the id followed by the glyph: each object finds its own and comes back as unlocked; one of another
	// glyph, or one told not to look, stays as it was.
	[Fact]
	public void ObjectsUnlockedInTheSavedGameComeBackUnlocked()
	{
		Play(Scenes.E_Backyard, new Glyphs[0], pm =>
		{
			foreach (string key in new[] { "0Blood", "1Blood", "0Light", "0Death", "2Life", "7Sun", "3Sun", "0Gate", "1Gate" })
				pm.UnlockMisticElement(key);
		});
		Welmerio_PickableObject[] items = new[] { Welmerio_Object.Id.Shackkey, Welmerio_Object.Id.Carkey, Welmerio_Object.Id.Diningroomkey, Welmerio_Object.Id.KitchenKey }.Select(Pickable).ToArray();
		Welmerio_ScenePortal[] portals = { Portal("Well"), Portal("Gate"), Portal("Attic") };
		Welmerio_MisticIce ice = Place<Welmerio_MisticIce>("Ice", Vector3.right, m => { m.Type = Glyphs.Blood; m.GlyphId = 0; m.Object = items[0]; });
		GameObject block = ice.Ice;
		Welmerio_MisticBlood blood = Place<Welmerio_MisticBlood>("Blood", Vector3.left, m => { m.Type = Glyphs.Blood; m.GlyphId = 1; m.PickableObj = items[1]; m.Portal = portals[0]; });
		portals[0].CanLoadScene = false;
		Welmerio_MisticChain chain = Place<Welmerio_MisticChain>("Chain", Vector3.up, m => { m.Type = Glyphs.Light; m.GlyphId = 0; m.Pickable = items[2]; });
		Welmerio_MisticDeathPlant vines = Place<Welmerio_MisticDeathPlant>("Vines", Vector3.down, m => { m.Type = Glyphs.Death; m.GlyphId = 0; m.ScenePortal = portals[1]; m.Pickable = items[3]; });
		portals[1].CanLoadScene = false;
		Welmerio_MisticChest chest = Place<Welmerio_MisticChest>("ChestA", Vector3.back, m => { m.Type = Glyphs.Gate; m.GlyphId = 0; });
		chest.Other = Place<Welmerio_MisticChest>("ChestB", new Vector3(0f, 0f, -2f), m => { m.Type = Glyphs.Gate; m.GlyphId = 1; m.Other = chest; m.Portals = new[] { portals[2] }; });
		Welmerio_MisticDoll doll = Place<Welmerio_MisticDoll>("Doll", Vector3.forward, m => { m.Type = Glyphs.Life; m.GlyphId = 2; m.Direction = 3; });
		Welmerio_MisticIce otherGlyph = Place<Welmerio_MisticIce>("SunIce", new Vector3(2f, 0f, 0f), m => { m.Type = Glyphs.Blood; m.GlyphId = 7; });
		Welmerio_MisticIce notLooking = Place<Welmerio_MisticIce>("UnsavedIce", new Vector3(-2f, 0f, 0f), m => { m.Type = Glyphs.Sun; m.GlyphId = 3; m.CheckProfileAtStart = false; });
		StandIn.Wait(0.5f);

		Assert.True(block == null);
		Assert.False(items[0].IsLocked);
		Assert.False(items[1].IsLocked);
		Assert.True(portals[0].CanLoadScene);
		Assert.False(items[2].IsLocked);
		Assert.True(portals[1].CanLoadScene);
		Assert.False(items[3].IsLocked);
		Assert.True(portals[2].CanLoadScene);
		Assert.Equal(3, doll.DollAnimator.GetInteger("PointDirection"));
		Assert.False(Posted("play_sx_int_glyph_doll_points"));
		Assert.False(otherGlyph.IsUnlocked);
		Assert.True(otherGlyph.Ice.activeSelf);
		Assert.False(notLooking.IsUnlocked);
		StandIn.Wait(2.5f);
		Assert.True(ice == null && blood == null && chain == null && vines == null);
		Assert.Equal(0, Profile.CurrentProfile.PointingDollState);
		NoErrors();
	}

	// The beam of another glyph than the object's finds it but spends nothing on it.
	[Fact]
	public void TheWrongGlyphNeitherPowersNorUnlocksTheObject()
	{
		Play(Scenes.E_Backyard, new[] { Glyphs.Sun });
		LightOn();
		Welmerio_MisticIce ice = Target<Welmerio_MisticIce>(m => { m.Type = Glyphs.Sun; m.GlyphId = 1; });
		Raise(Glyphs.Blood);
		Assert.True(P.PAmulet.IsRayCastHit);
		Assert.False(ice.IsReceivingPower);
		Spend();
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Idle, Power.PowerState);
		Lower();
		Assert.False(ice.IsUnlocked);
		Assert.True(ice.Ice.activeSelf);
		Assert.False(Profile.MistcElementLocked("1Sun"));
		NoErrors();
	}

	// Power runs only while the amulet is up: lowered before the glyph is spent, the object stops boiling and stays.
	[Fact]
	public void PowerStopsWhenTheAmuletIsLowered()
	{
		Play(Scenes.D_House, new Glyphs[0]);
		LightOn();
		Welmerio_MisticBlood blood = Target<Welmerio_MisticBlood>(m => { m.Type = Glyphs.Blood; m.GlyphId = 3; m.CollectItem = false; });
		Raise(Glyphs.Blood, 20);
		Assert.True(blood.IsReceivingPower);
		Assert.True(Posted("play_sx_env_blood_boiling"));
		Lower();
		Assert.False(blood.IsReceivingPower);
		Assert.True(Posted("stop_sx_env_blood_boiling"));
		StandIn.Wait(2f);
		Assert.False(blood.IsUnlocked);
		NoErrors();
	}

	// The blood's id names the drain it plays: the toilet, the tub, and the tub that solves the puzzle.
	[Theory]
	[InlineData(0, "play_sx_env_blood_drain_toilet", false)]
	[InlineData(1, "play_sx_env_blood_drain_tub", false)]
	[InlineData(4, "play_sx_env_blood_drain_tub", true)]
	public void BloodDrainsAsItsIdSays(int id, string drain, bool solves)
	{
		Play(Scenes.D_House, new Glyphs[0]);
		LightOn();
		Target<Welmerio_MisticBlood>(m => { m.Type = Glyphs.Blood; m.GlyphId = id; m.CollectItem = false; });
		Beam(Glyphs.Blood);
		Assert.True(Posted(drain));
		Assert.Equal(id == 0, Posted("play_sx_env_blood_drain_toilet"));
		Assert.Equal(solves, Posted("play_mx_generic_sti_solve_puzzle"));
		NoErrors();
	}

	// The boiling surface is Perlin noise laid each frame on the resting shape, the same on both meshes, on copies of
	// the mesh asset.
	[Fact]
	public void BloodBoilsItsSurfaceFromTheRestingShape()
	{
		Play(Scenes.D_House, new Glyphs[0]);
		Mesh asset = Bowl();
		Welmerio_MisticBlood blood = Place<Welmerio_MisticBlood>("Blood", Vector3.forward, m =>
		{
			m.Type = Glyphs.Blood;
			m.GlyphId = 2;
			m.CollectItem = false;
			m.MeltScale = 0.5f;
			m.MeshFilterObjA.sharedMesh = asset;
			m.MeshFilterObjB.sharedMesh = asset;
		});
		StandIn.Wait(0.6f);
		Vector3[] a = blood.MeshFilterObjA.mesh.vertices;
		Assert.Equal(a, blood.MeshFilterObjB.mesh.vertices);
		Assert.Equal(Bowl().vertices, asset.vertices);
		Assert.True(a.Zip(asset.vertices, (v, r) => Vector3.Distance(v, r)).All(d => d > 0f && d <= 0.5f * Mathf.Sqrt(3f)));
		StandIn.Wait(0.3f);
		Assert.NotEqual(a, blood.MeshFilterObjA.mesh.vertices);
		NoErrors();
	}

	// A door already open makes the chains and the goop that held it pointless: they go.
	[Fact]
	public void ChainsAndGoopGoWhenTheirDoorIsAlreadyOpen()
	{
		Play(Scenes.D_House, new Glyphs[0], pm => pm.UnlockDoor((int)DoorId.HouseDinningRoom));
		Welmerio_Door door = Door(DoorId.HouseDinningRoom);
		Welmerio_MisticChain chain = Place<Welmerio_MisticChain>("Chain", Vector3.forward, m => { m.Type = Glyphs.Light; m.LockedDoor = door; });
		Welmerio_MisticGoop goop = Place<Welmerio_MisticGoop>("Goop", Vector3.back, m => { m.Type = Glyphs.Sun; m.LockedDoor = door; });
		StandIn.Wait(1.2f);
		Assert.True(chain == null);
		Assert.True(goop == null);
		NoErrors();
	}

	// Cleared in the saved game, the smoke gives the statue's puzzle back unless that is solved already.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SmokeClearedOnLoadGivesTheStatuePuzzleBackUntilSolved(bool solved)
	{
		Play(Scenes.F_Forest, new Glyphs[0], pm =>
		{
			pm.UnlockMisticElement("0Sun");
			if (solved)
				pm.SolvePuzzle(Welmerio_Puzzle.PuzzleId.StatueOfTheSun);
		});
		Welmerio_Puzzle_Activator statue = Place<Welmerio_Puzzle_Activator>("StatueActivator", new Vector3(8f, 0f, 0f));
		statue.enabled = false;
		Place<Welmerio_MisticSmoke>("Smoke", Vector3.forward, m => { m.Type = Glyphs.Sun; m.StatuePuzzle = statue; });
		StandIn.Wait(0.6f);
		Assert.Equal(!solved, statue.enabled);
		NoErrors();
	}

	// Until the King of Thebes falls, a doll pointed shuts its portals, hides the vines and closes the well's blood.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ADollPointedBeforeThebesFallsShutsTheWayOut(bool thebesDefeated)
	{
		Play(Scenes.E_Backyard, new[] { Glyphs.Life }, pm => pm.CurrentProfile.ThebesDefeated = thebesDefeated);
		LightOn();
		Welmerio_ScenePortal portal = Portal();
		Welmerio_MisticDeathPlant vines = Place<Welmerio_MisticDeathPlant>("Vines", new Vector3(0f, 0f, 25f), m => m.Type = Glyphs.Death);
		Welmerio_MisticBlood well = Place<Welmerio_MisticBlood>("WellBlood", new Vector3(0f, 0f, -25f), m => { m.Type = Glyphs.Blood; m.CollectItem = false; });
		Target<Welmerio_MisticDoll>(m =>
		{
			m.Type = Glyphs.Life;
			m.Direction = 1;
			m.Portals = new[] { portal };
			m.DeathPlant = vines;
			m.WellBlood = well;
		});
		portal.CanLoadScene = true;
		Beam(Glyphs.Life);
		Assert.Equal(thebesDefeated, vines.gameObject.activeSelf);
		Assert.Equal(thebesDefeated, well.GetComponent<Collider>().enabled);
		Assert.Equal(thebesDefeated, portal.CanLoadScene);
		NoErrors();
	}

	// An object tied to a location waits there: the vines hold the portal shut only once the player is in it.
	[Fact]
	public void AnObjectActsOnlyWhereThePlayerIs()
	{
		Play(Scenes.E_Backyard, new Glyphs[0]);
		Welmerio_ScenePortal portal = Portal();
		Place<Welmerio_MisticDeathPlant>("Vines", Vector3.forward, m =>
		{
			m.Type = Glyphs.Death;
			m.ScenePortal = portal;
			m.PlayerLocatedAt = Welmerio_SystemStates.Location.External_BackyardToForest;
		});
		Welmerio_Localizator zone = Place<Welmerio_Localizator>("BackyardToForest", new Vector3(0f, 0f, 30f), z => z.ObjectLocation = Welmerio_SystemStates.Location.External_BackyardToForest);
		StandIn.Wait(0.6f);
		Assert.True(portal.CanLoadScene);
		zone.gameObject.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		StandIn.Step(2);
		Assert.False(portal.CanLoadScene);
		NoErrors();
	}
}
