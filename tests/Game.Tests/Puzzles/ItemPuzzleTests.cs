/*
 * Items passed to Start are collected into the new game's profile before the scene loads, so they
 * are already in the inventory when Interact opens it. The wait given to Give covers each puzzle's
 * placing sequence before the asserts, and the asserts check the piece shown, the solved flag,
 * rewards and the state the game returns to. The generator tests also drive the yes or no question
 * that follows the fuel.
 */
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using static Scenery;

// The puzzles the player solves by giving carried items through the inventory the puzzle opens.
public class ItemPuzzleTests : PuzzleTest
{
	[Fact]
	public void BothSwanPartsOpenTheBoxAndGiveTheHeart()
	{
		Welmerio_Puzzle_SwanBox box = Start(SwanBox, new[] { Welmerio_Object.Id.SwanAmuletPart1, Welmerio_Object.Id.SwanAmuletPart2 });
		Interact();
		// After one part only that part is shown, and the box stays unsolved until the second
		// part.
		Give(Welmerio_Object.Id.SwanAmuletPart1, 4f);
		Assert.True(box.Part1.activeSelf);
		Assert.False(box.Solved);
		Interact();
		Give(Welmerio_Object.Id.SwanAmuletPart2, 4f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SwanBox));
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.SwanHeart));
		Assert.True(box.BoxAnimator.GetBool("Open"));
		NoErrors();
	}

	[Fact]
	public void TheFourTotemsLowerTheTempleDoor()
	{
		Welmerio_Object.Id[] totems = { Welmerio_Object.Id.BurningCrimsonTotem, Welmerio_Object.Id.GoldenWombTotem, Welmerio_Object.Id.TellurianTotem, Welmerio_Object.Id.MoonchildTotem };
		Welmerio_Puzzle_TempleEntrance temple = Start(Temple, totems);
		Transform door = temple.Door;
		// Each totem needs its own Interact and Give, with the default half-second wait between
		// them.
		foreach (Welmerio_Object.Id totem in totems)
		{
			Interact();
			Give(totem);
		}
		// The Moonchild totem, given last, must be shown on the entrance.
		Assert.True(temple.Moonchild.activeSelf);
		// The door is only checked after 9 s, once it has lowered.
		StandIn.Wait(9f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.TempleEntrance));
		// The door ends at a local height of -16.
		Assert.Equal(-16f, door.localPosition.y);
		Assert.Equal(1, Stat("TEMPLE_ENTRANCE_PUZZLE"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheSwordInTheDarknessPresentsTheDarknessGlyph()
	{
		// A new game owns the darkness glyph already (ClearProfile); here it is still to be won.
		Welmerio_Puzzle_Darkness darkness = Start(go => { Profile.LockGlyph(Glyphs.Darkness); return Darkness(go); }, new[] { Welmerio_Object.Id.Sword });
		Interact();
		Give(Welmerio_Object.Id.Sword, 2f);
		Assert.True(darkness.Sword.activeSelf);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.DarknessAndLight));
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, darkness.Glyph.UGStatus);
		StandIn.Wait(6f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheSwordInTheStatuesHandPresentsTheSunGlyph()
	{
		Welmerio_Puzzle_Statue statue = Start(Statue, new[] { Welmerio_Object.Id.Sword });
		Welmerio_Glyph_Unlocker glyph = statue.Glyph;
		Interact();
		// The 7 s wait covers the statue's sequence before the sword and glyph are checked.
		Give(Welmerio_Object.Id.Sword, 7f);
		Assert.True(statue.Sword.activeSelf);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.StatueOfTheSun));
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, glyph.UGStatus);
		Assert.Equal(1, Stat("VIKING_STATUE"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheSwordInTheSarcophagusBanishesTheMoonchild()
	{
		Welmerio_Puzzle_Sarcophagus sarcophagus = Start(Sarcophagus, new[] { Welmerio_Object.Id.Sword }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		// A new game starts with the Moonchild alive, so the sword's effect can be seen.
		Assert.True(Profile.CurrentProfile.MoonchildAlive);
		Interact();
		Give(Welmerio_Object.Id.Sword, 3f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.MoonchildSarcophagus));
		Assert.False(Profile.CurrentProfile.MoonchildAlive);
		Assert.True(Posted("play_sx_env_moonchild_sarcophagus_die_by_sword"));
		NoErrors();
	}

	[Fact]
	public void TheTeddysLegsBodyAndHeadDissolveItIntoTheXmasCard()
	{
		Welmerio_Puzzle_DissolveTeddy teddy = Start(Teddy, new[] { Welmerio_Object.Id.TeddyLegs, Welmerio_Object.Id.TeddyBody, Welmerio_Object.Id.TeddyHead }, scene: Welmerio_SystemStates.Scenes.D_House_Xmas);
		GameObject card = teddy.XmasCard;
		// Parts are given legs, body, then head; a head given before the others is refused in
		// RuleTests.
		foreach (Welmerio_Object.Id part in new[] { Welmerio_Object.Id.TeddyLegs, Welmerio_Object.Id.TeddyBody, Welmerio_Object.Id.TeddyHead })
		{
			Interact();
			Give(part);
		}
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear));
		StandIn.Wait(6f);
		Assert.True(card.activeSelf);
		// After 6 s _DissolveAmount is 1 on the teddy's material and 0 on the card's.
		Assert.Equal(1f, teddy.TeddyMaterial.GetFloat("_DissolveAmount"));
		Assert.Equal(0f, teddy.CardMaterial.GetFloat("_DissolveAmount"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheSwanHeartInTheArchOpensThePortalToTheFinalBattle()
	{
		Welmerio_PuzzleArch arch = Start(Arch, new[] { Welmerio_Object.Id.SwanHeart }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		// The portal stays inactive until the heart is placed.
		Assert.False(arch.Portal.gameObject.activeSelf);
		Interact();
		Give(Welmerio_Object.Id.SwanHeart);
		Assert.True(arch.Heart.activeSelf);
		// The portal must also be allowed to load its scene, not only shown.
		Assert.True(arch.Portal.gameObject.activeSelf && arch.Portal.CanLoadScene);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ArchGlyphs));
		Assert.True(Profile.VisualizedGuide("UnTip"));
		NoErrors();
	}

	[Fact]
	public void GasAndAYesTurnTheGeneratorOn()
	{
		Welmerio_Puzzle_Generator generator = Start(Generator, new[] { Welmerio_Object.Id.GasGallon }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Welmerio_GeneratorOn engine = generator.GeneratorOn;
		Interact();
		// Giving the gas only sets the fuel flag and asks a question; the generator is not yet
		// running.
		Give(Welmerio_Object.Id.GasGallon, 1f);
		Assert.True(Profile.CurrentProfile.GeneratorTwoHasFuel);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, State);
		// Accepting the question starts the generator: its sound is posted and its smoke shown.
		Press("UI-ACCEPT", 1.5f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorTwo));
		Assert.True(Posted("play_sx_env_generator_start"));
		Assert.True(engine.Smoke.activeSelf);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// A no keeps the fuel in and the generator off; the next Interact asks again.
	[Fact]
	public void AnsweringNoLeavesTheGeneratorFuelledAndAskedAgain()
	{
		Welmerio_Puzzle_Generator generator = Start(Generator, new[] { Welmerio_Object.Id.GasGallon }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Interact();
		Give(Welmerio_Object.Id.GasGallon, 1f);
		// Cancel answers no: the generator stays unsolved but keeps the fuel, and play resumes.
		Press("UI-CANCEL", 1f);
		Assert.False(generator.Solved);
		Assert.True(Profile.CurrentProfile.GeneratorTwoHasFuel);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		// The fuel is already in, so this Interact needs no item and the question comes back
		// within half a second.
		Interact();
		StandIn.Wait(0.5f);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, State);
		Press("UI-ACCEPT", 0.5f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorTwo));
		NoErrors();
	}
}
