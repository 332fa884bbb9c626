/*
 * Each test plays a scene with the amulet owning the needed glyphs and the flashlight on, then
 * sets up one mistic object with its glyph and GlyphId and hooks it to the doors, portals, items
 * or puzzle it controls. The test then strikes the object either with Beam, or with Raise, Spend
 * and Lower when it needs to look between those steps. Finally it checks what the object unlocked,
 * what it destroyed, the sounds posted and the key saved in the profile.
 */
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
		// The block is held apart from the ice so that its own destruction can be checked once the
		// ice component is gone too.
		GameObject block = ice.Ice;
		Assert.True(Posted("play_sx_env_ice_loop"));

		Beam(Glyphs.Blood);
		Assert.True(block == null);
		Assert.False(item.IsLocked);
		Assert.True(ice == null);
		Assert.True(Posted("play_sx_env_ice_break"));
		// The saved key is the GlyphId followed by the glyph's name: 3 and Blood give "3Blood".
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
			// Both filters get a bowl mesh, since the blood deforms them while it boils.
			m.MeshFilterObjA.sharedMesh = Bowl();
			m.MeshFilterObjB.sharedMesh = Bowl();
		});
		Assert.True(Posted("play_sx_env_blood"));

		Beam(Glyphs.Blood);
		Assert.True(blood.BloodAnimator.GetBool("Melt"));
		// Right after the beam only the melt has begun; the item, the portal and the information
		// wait for the 3.2 second melt to end.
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

		// Raise holds the amulet up on Light so the shaking can be seen while power flows; Spend
		// then drains the glyph, and Lower ends the beam.
		Raise(Glyphs.Light);
		Assert.True(chain.ShakeAnimator.GetBool("Shake"));
		Assert.True(chain.LoopVFX.activeSelf);
		Assert.True(Posted("play_sx_int_chains_amulet"));
		Spend();
		Lower();
		Assert.False(door.IsLocked);
		Assert.False(item.IsLocked);
		// The chain's animator is gone once it breaks, while the chain object itself lasts until
		// the 6.5 second wait below.
		Assert.True(chain.ShakeAnimator == null);
		// The loose end's rigidbody has been given a velocity when the chain breaks.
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
		// The parts sit 3, 4 and 5 units ahead, so the beam always meets the nearest one that
		// remains.
		Welmerio_MisticGoop[] goop = Enumerable.Range(0, 3).Select(i => Place<Welmerio_MisticGoop>("Goop" + i, Ahead(3f + i), m =>
		{
			m.Type = Glyphs.Sun;
			m.GlyphId = i;
			m.LockedDoor = door;
		})).ToArray();
		for (int i = 0; i < 3; i++)
		{
			// Each part links to the other two: part 0 gets 1 and 2, part 1 gets 2 and 0, and part
			// 2 gets 0 and 1.
			goop[i].GoopPartA = goop[(i + 1) % 3];
			goop[i].GoopPartB = goop[(i + 2) % 3];
		}
		StandIn.Wait(0.5f);

		// Each beam clears the nearest part, and the 0.6 seconds let it go before the next beam;
		// the door is still locked before each of the three beams and is found open only after the
		// third.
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
		// The portal is shut and the statue's activator is off before any beam.
		Assert.False(portal.CanLoadScene);
		Assert.False(statue.enabled);

		Beam(Glyphs.Sun);
		Assert.True(Posted("play_sx_env_slime_dissolve"));
		// The door stays locked while the smoke dissolves; after 2.5 seconds the dissolve amount
		// is 1 and everything the smoke held is released.
		Assert.True(door.IsLocked);
		StandIn.Wait(2.5f);
		Assert.Equal(1f, smoke.DarkMaterial.GetFloat("_DissolveAmount"));
		Assert.True(smoke == null);
		Assert.False(door.IsLocked);
		Assert.True(portal.CanLoadScene);
		Assert.False(item.IsLocked);
		Assert.True(statue.enabled);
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
		// The portal is opened by hand, and one step later the vines have shut it again.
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
		// The animator is kept here, because the plant is destroyed by the end of the test.
		Animator grow = plant.PlantAnimator;

		// With the art room door still locked, the beam leaves the plant locked and does not start
		// the grow.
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

	// Each doll pointed advances the puzzle and brings out the next one (nearer on the beam's line); the fourth
	// solves it and the puzzle presents its glyph.
	[Fact]
	public void PointingDollsAdvanceThePuzzleUntilItPresentsTheGlyph()
	{
		// Blood is locked in the profile so that the solved puzzle has a glyph to present.
		Play(Scenes.D_House, new Glyphs[] { Glyphs.Life }, pm => pm.LockGlyph(Glyphs.Blood));
		LightOn();
		Welmerio_Glyph_Unlocker glyph = Glyph(Glyphs.Blood, new Vector3(0f, 0f, 30f));
		// The dolls stand 6, 5, 4 and 3 units ahead with directions 1 to 4, so each new doll is
		// nearer than the last and takes the next beam.
		Welmerio_MisticDoll[] dolls = Enumerable.Range(0, 4).Select(i => Place<Welmerio_MisticDoll>("Doll" + (i + 1), Ahead(6f - i), m =>
		{
			m.Type = Glyphs.Life;
			m.GlyphId = i;
			m.Direction = i + 1;
		})).ToArray();
		Welmerio_Puzzle_PointingDoll puzzle = Place<Welmerio_Puzzle_PointingDoll>("PointingDolls", new Vector3(0f, 0f, 40f), z =>
		{
			z.Id = Welmerio_Puzzle.PuzzleId.LivingDolls;
			z.FirstDoll = dolls[0].gameObject;
			z.SecondDoll = dolls[1].gameObject;
			z.ThirdDoll = dolls[2].gameObject;
			z.FourthDoll = dolls[3].gameObject;
			z.Glyph = glyph;
		});
		foreach (Welmerio_MisticDoll d in dolls)
			d.PuzzleObj = puzzle;
		StandIn.Wait(1.5f);
		Assert.Equal(new[] { true, false, false, false }, dolls.Select(d => d.gameObject.activeSelf));

		// After doll i points, the saved state is i + 1 and dolls up to i + 1 are active; on the
		// fourth, Take(5) simply covers all four.
		for (int i = 0; i < 4; i++)
		{
			Animator doll = dolls[i].DollAnimator;
			Beam(Glyphs.Life);
			Assert.Equal(i + 1, doll.GetInteger("PointDirection"));
			Assert.True(doll.GetBool("Point"));
			StandIn.Wait(1.2f);
			Assert.Equal(i + 1, Profile.CurrentProfile.PointingDollState);
			Assert.True(dolls.Take(i + 2).All(d => d.gameObject.activeSelf));
		}
		Assert.True(Posted("play_mx_universal_mannequin_activate_final_04"));
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.LivingDolls));
		StandIn.Wait(1f);
		// A second after the solve, the glyph the puzzle held has become visible and the combat
		// tip is recorded.
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, glyph.UGStatus);
		Assert.True(Profile.VisualizedGuide("CombatTip1"));
		NoErrors();
	}

	// The first chest of the pair only takes the glyph; the second then opens its lid on the player's close-up and
	// gives the swan heart, and the portals open.
	[Fact]
	public void ChestPairOpensOnTheSecondAndGivesTheSwanHeart()
	{
		Play(Scenes.D_House, new Glyphs[] { Glyphs.Gate });
		LightOn();
		// The amulet up, the player turns from one chest to the other.
		Raise(Glyphs.Gate, 50);
		// The point ahead now is where chest B goes; turning until that point is more than 2 units
		// off leaves chest A ahead instead.
		Vector3 second = Ahead();
		Turn(5f, at => Vector3.Distance(at, second) > 2f);
		Welmerio_ScenePortal portal = Portal();
		GameObject after = Host.Obj("AtticLight");
		after.SetActive(false);
		Welmerio_MisticChest a = Place<Welmerio_MisticChest>("ChestA", Ahead(), m => { m.Type = Glyphs.Gate; m.GlyphId = 0; });
		Welmerio_MisticChest b = Place<Welmerio_MisticChest>("ChestB", second, m =>
		{
			m.Type = Glyphs.Gate;
			m.GlyphId = 1;
			m.LidOpeningSpeed = 90f;
			// The lid's open pose is set at -80 degrees about x, and LidOpeningSpeed gives the
			// rate it turns toward that pose.
			m.OpenLidTransform.localRotation = Quaternion.Euler(-80f, 0f, 0f);
			m.Portals = new[] { portal };
			m.EnableAfter = new[] { after };
		});
		a.Other = b;
		b.Other = a;
		StandIn.Wait(0.5f);
		Assert.False(portal.CanLoadScene);
		Spend();
		Assert.True(a.IsUnlocked);
		Assert.True(Profile.MistcElementLocked("0Gate"));
		// Turning back until the point ahead is within 0.2 units of chest B aims the beam at B.
		Turn(-5f, at => Vector3.Distance(at, second) < 0.2f);
		Spend();
		Lower();
		// Spending on the second chest puts the game in the Puzzle state while its lid opens.
		Assert.Equal(Welmerio_SystemStates.GameState.Puzzle, Welmerio_SystemStates.Instance.CurrentState);
		Assert.True(Posted("play_sx_env_wooden_crate_open"));
		StandIn.Wait(1.5f);
		Assert.True(b.IsUnlocked);
		Assert.True(after.activeSelf);
		// The swan heart arrives 0.7 seconds after the lid, and with it the ShowItem state and the
		// open portals.
		StandIn.Wait(0.7f);
		Assert.True(Profile.CollectedObject(Welmerio_Object.Id.SwanHeart));
		Assert.Equal(Welmerio_SystemStates.GameState.ShowItem, Welmerio_SystemStates.Instance.CurrentState);
		Assert.True(portal.CanLoadScene);
		Assert.True(Posted("play_mx_attic_sti_collect_swanheart"));
		NoErrors();
	}

	// Powered, the dream catcher keeps a safe zone up for its time, then rests for its cooldown before it answers the
	// beam again.
	[Fact]
	public void DreamCatcherKeepsASafeZoneUpForItsTimeThenCoolsDown()
	{
		Play(Scenes.F_Forest, new Glyphs[] { Glyphs.Light });
		LightOn();
		Welmerio_MisticDreamCatcher catcher = Target<Welmerio_MisticDreamCatcher>(m =>
		{
			m.Type = Glyphs.Light;
			m.GlyphId = 0;
			// Its collider is its own, where the beam meets it.
			Object.DestroyImmediate(m.DreamCatcherColl.gameObject);
			m.DreamCatcherColl = m.GetComponent<Collider>();
			// The zone is the trigger held under the effect the catcher shows while it works.
			GameObject zone = Host.Obj("SafeZone", m.Effect2.transform);
			zone.AddComponent<SphereCollider>().isTrigger = true;
			m.SafeZone = Host.Add<Welmerio_SafeDreamCatcherZone>(zone);
		});
		GameObject zoneGO = catcher.SafeZone.gameObject;
		Assert.True(catcher.Effect1.activeSelf);
		Assert.False(zoneGO.activeInHierarchy);

		// While powered, the safe zone is up, Effect3 shows, and the catcher's collider is off.
		Beam(Glyphs.Light);
		Assert.True(zoneGO.activeInHierarchy);
		Assert.True(catcher.Effect3.activeSelf);
		Assert.False(catcher.DreamCatcherColl.enabled);
		// The trigger messages show the zone setting and clearing the player's flag; the player is
		// left inside when the time runs out.
		zoneGO.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		Assert.True(P.PStates.IsInsideDreamCatcher);
		zoneGO.SendMessage("OnTriggerExit", P.PComponents.Collider);
		Assert.False(P.PStates.IsInsideDreamCatcher);
		zoneGO.SendMessage("OnTriggerEnter", P.PComponents.Collider);

		// After 20 seconds the zone is down, and the player's flag is cleared even though no exit
		// was sent.
		StandIn.Wait(20f);
		Assert.False(P.PStates.IsInsideDreamCatcher);
		Assert.False(zoneGO.activeInHierarchy);
		Assert.False(catcher.Effect1.activeSelf);
		// In its cooldown the beam passes through it.
		Beam(Glyphs.Light);
		Assert.False(zoneGO.activeInHierarchy);

		// After 8 more seconds the cooldown ends, so Effect1 and the collider are back and the
		// beam powers it again.
		StandIn.Wait(8f);
		Assert.True(catcher.Effect1.activeSelf);
		Assert.True(catcher.DreamCatcherColl.enabled);
		Beam(Glyphs.Light);
		Assert.True(zoneGO.activeInHierarchy);
		NoErrors();
	}

	// The hidden code shows under the amulet's light; once unlocked, the Moon glyph shows the decoded text.
	[Fact]
	public void CodeTextShowsItsDecodedTextUnderTheMoonOnceUnlocked()
	{
		Play(Scenes.G_Subterrain, new Glyphs[] { Glyphs.Moon, Glyphs.Sun });
		LightOn();
		Welmerio_MisticCode code = Target<Welmerio_MisticCode>(m =>
		{
			m.Type = Glyphs.Moon;
			m.GlyphId = 90;
			m.EncodedTag = "TEMPLE3";
			m.DecodedTag = "TEMPLE4";
			m.gameObject.AddComponent<MeshRenderer>();
			m.gameObject.AddComponent<TextMesh>();
		});
		// The expected texts are read from the loaded language's hidden messages by the tags given
		// to the code.
		Welmerio_Text[] texts = Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages.Messages;
		string encoded = texts.First(t => t.Id == "TEMPLE3").Text;
		string decoded = texts.First(t => t.Id == "TEMPLE4").Text;
		TextMesh text = code.GetComponent<TextMesh>();
		Renderer shown = code.GetComponent<Renderer>();
		Assert.False(shown.enabled);

		// Only while the Moon beam is on it does the renderer show, with the encoded text.
		Raise(Glyphs.Moon);
		Assert.True(shown.enabled);
		Assert.Equal(encoded, text.text);
		Spend();
		// One step after the glyph is spent, the decoded text is in place.
		StandIn.Step();
		Assert.True(code.IsUnlocked);
		Assert.Equal(decoded, text.text);
		Lower();
		Assert.False(shown.enabled);
		// Under another glyph's beam the unlocked code shows its encoded text again.
		Raise(Glyphs.Sun);
		Assert.Equal(encoded, text.text);
		Lower();
		NoErrors();
	}
}
