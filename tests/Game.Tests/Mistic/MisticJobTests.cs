using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Mistic.Welmerio;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// Each object the amulet unlocks, set up as its scene holds it and unlocked by the amulet's beam.
public class MisticJobTests : MisticTest
{
	[Fact]
	public void IceBreaksAndFreesTheItemInside()
	{
		Play(Scenes.E_Backyard, new Glyphs[0]);
		LightOn();
		Welmerio_PickableObject item = Pickable(Welmerio_Object.Id.Shackkey);
		Welmerio_MisticIce ice = Target<Welmerio_MisticIce>(m => { m.Type = Glyphs.Blood; m.GlyphId = 3; m.Object = item; });
		GameObject block = ice.Ice;
		Assert.True(Posted("play_sx_env_ice_loop"));

		Beam(Glyphs.Blood);
		Assert.True(block == null);
		Assert.False(item.IsLocked);
		Assert.True(ice == null);
		Assert.True(Posted("play_sx_env_ice_break"));
		Assert.True(Profile.MistcElementLocked("3Blood"));
		NoErrors();
	}

	[Fact]
	public void BloodMeltsThenFreesTheItemOpensThePortalAndDropsItsInformation()
	{
		Play(Scenes.D_House, new Glyphs[0]);
		LightOn();
		Welmerio_PickableObject item = Pickable(Welmerio_Object.Id.BasementKey);
		Welmerio_ScenePortal portal = Portal();
		portal.CanLoadScene = false;
		Welmerio_ObjectInformation info = Place<Welmerio_ObjectInformation>("BloodInfo", new Vector3(-5f, 0f, 0f));
		Welmerio_MisticBlood blood = Target<Welmerio_MisticBlood>(m =>
		{
			m.Type = Glyphs.Blood;
			m.GlyphId = 2;
			m.PickableObj = item;
			m.Portal = portal;
			m.Information = info;
			m.MeshFilterObjA.sharedMesh = Bowl();
			m.MeshFilterObjB.sharedMesh = Bowl();
		});
		Assert.True(Posted("play_sx_env_blood"));

		Beam(Glyphs.Blood);
		Assert.True(blood.BloodAnimator.GetBool("Melt"));
		Assert.True(item.IsLocked);
		StandIn.Wait(3.2f);
		Assert.False(item.IsLocked);
		Assert.True(portal.CanLoadScene);
		Assert.True(info == null);
		Assert.True(blood == null);
		Assert.True(Profile.MistcElementLocked("2Blood"));
		NoErrors();
	}

	[Fact]
	public void ChainsShakeUnderTheBeamThenBreakUnlockTheDoorAndDissolve()
	{
		Play(Scenes.D_House, new Glyphs[] { Glyphs.Light });
		LightOn();
		Welmerio_Door door = Door(DoorId.OutsideGreenHouseDoor);
		Welmerio_PickableObject item = Pickable(Welmerio_Object.Id.Greenhousekey);
		Rigidbody end = Host.Obj("ChainEnd").AddComponent<Rigidbody>();
		Welmerio_MisticChain chain = Target<Welmerio_MisticChain>(m =>
		{
			m.Type = Glyphs.Light;
			m.GlyphId = 0;
			m.LockedDoor = door;
			m.Pickable = item;
			m.ChainEndNodes = new[] { end };
		});
		Assert.True(item.IsLocked);

		Raise(Glyphs.Light);
		Assert.True(chain.ShakeAnimator.GetBool("Shake"));
		Assert.True(chain.LoopVFX.activeSelf);
		Assert.True(Posted("play_sx_int_chains_amulet"));
		Spend();
		Lower();
		Assert.False(door.IsLocked);
		Assert.False(item.IsLocked);
		Assert.True(chain.ShakeAnimator == null);
		Assert.NotEqual(Vector3.zero, end.velocity);
		Assert.True(Posted("play_sx_int_chains_break"));
		StandIn.Wait(6.5f);
		Assert.True(chain == null);
		Assert.True(Posted("stop_mx_house_sti_breakchains"));
		NoErrors();
	}

	// Three parts hold the door one behind the other on the beam's line; each one goes as it is cleared.
	[Fact]
	public void GoopUnlocksTheDoorOnceAllThreePartsAreCleared()
	{
		Play(Scenes.G_Subterrain, new Glyphs[] { Glyphs.Sun });
		LightOn();
		Welmerio_Door door = Door(DoorId.Subterrain2andFloorLeverDoor);
		Welmerio_MisticGoop[] goop = Enumerable.Range(0, 3).Select(i => Place<Welmerio_MisticGoop>("Goop" + i, Ahead(3f + i), m =>
		{
			m.Type = Glyphs.Sun;
			m.GlyphId = i;
			m.LockedDoor = door;
		})).ToArray();
		for (int i = 0; i < 3; i++)
		{
			goop[i].GoopPartA = goop[(i + 1) % 3];
			goop[i].GoopPartB = goop[(i + 2) % 3];
		}
		StandIn.Wait(0.5f);

		for (int i = 0; i < 3; i++)
		{
			Assert.True(door.IsLocked);
			Beam(Glyphs.Sun);
			StandIn.Wait(0.6f);
			Assert.True(goop[i] == null);
		}
		Assert.False(door.IsLocked);
		NoErrors();
	}

	[Fact]
	public void SmokeDissolvesThenUnlocksItsDoorPortalAndItem()
	{
		Play(Scenes.F_Forest, new Glyphs[] { Glyphs.Sun });
		LightOn();
		Welmerio_Door door = Door(DoorId.OutsideShackDoor);
		Welmerio_ScenePortal portal = Portal();
		Welmerio_PickableObject item = Pickable(Welmerio_Object.Id.Shackkey);
		Welmerio_Puzzle_Activator statue = Place<Welmerio_Puzzle_Activator>("StatueActivator", new Vector3(8f, 0f, 0f));
		Welmerio_MisticSmoke smoke = Target<Welmerio_MisticSmoke>(m =>
		{
			m.Type = Glyphs.Sun;
			m.GlyphId = 1;
			m.Door = door;
			m.Portal = portal;
			m.Object = item;
			m.StatuePuzzle = statue;
		});
		Assert.False(portal.CanLoadScene);
		Assert.False(statue.enabled);

		Beam(Glyphs.Sun);
		Assert.True(Posted("play_sx_env_slime_dissolve"));
		Assert.True(door.IsLocked);
		StandIn.Wait(2.5f);
		Assert.Equal(1f, smoke.DarkMaterial.GetFloat("_DissolveAmount"));
		Assert.True(smoke == null);
		Assert.False(door.IsLocked);
		Assert.True(portal.CanLoadScene);
		Assert.False(item.IsLocked);
		NoErrors();
	}

	// The vines at the forest gate keep the portal shut (whatever else opens it) until the beam clears them.
	[Fact]
	public void DeathPlantHoldsThePortalShutUntilItDissolves()
	{
		Play(Scenes.E_Backyard, new Glyphs[] { Glyphs.Death });
		LightOn();
		Welmerio_ScenePortal portal = Portal();
		Welmerio_PickableObject item = Pickable(Welmerio_Object.Id.Carkey);
		Welmerio_MisticDeathPlant plant = Target<Welmerio_MisticDeathPlant>(m =>
		{
			m.Type = Glyphs.Death;
			m.GlyphId = 0;
			m.ScenePortal = portal;
			m.Pickable = item;
		});
		Assert.True(Posted("play_sx_env_forest_gate"));
		portal.CanLoadScene = true;
		StandIn.Step();
		Assert.False(portal.CanLoadScene);

		Beam(Glyphs.Death);
		Assert.True(portal.CanLoadScene);
		Assert.True(Posted("play_sx_int_forest_gate_unlock"));
		StandIn.Wait(2.5f);
		Assert.True(plant == null);
		Assert.False(item.IsLocked);
		NoErrors();
	}

	// The vase answers the beam only once the room's door is unlocked; then the plant grows and drops the book.
	[Fact]
	public void PlantOfLifeGrowsOnceItsDoorIsUnlocked()
	{
		Play(Scenes.D_House, new Glyphs[] { Glyphs.Life });
		LightOn();
		Welmerio_Door door = Door(DoorId.HouseArtRoom);
		Welmerio_PickableObject book = Pickable(Welmerio_Object.Id.Book2);
		Welmerio_MisticPlantOfLife plant = Target<Welmerio_MisticPlantOfLife>(m =>
		{
			m.Type = Glyphs.Life;
			m.GlyphId = 0;
			m.Door = door;
			m.PickableObj = book;
		});
		Animator grow = plant.PlantAnimator;

		Beam(Glyphs.Life);
		Assert.False(plant.IsUnlocked);
		Assert.False(grow.GetBool("Grow"));

		door.UnlockDoor();
		Beam(Glyphs.Life);
		Assert.True(grow.GetBool("Grow"));
		Assert.True(Posted("play_sx_env_puzzle_plant_dropbook"));
		Assert.True(Profile.MistcElementLocked("0Life"));
		StandIn.Wait(0.5f);
		Assert.True(plant == null);
		NoErrors();
	}
}
