using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;
using static Scenery;

// The shelf of books, the projector's light disks and the magnetic doors: mechanisms worked with the pad once set up.
public class MechanismTests : PuzzleTest
{
	static readonly Welmerio_Puzzle.PuzzleId[] Generators = { Welmerio_Puzzle.PuzzleId.GeneratorOne, Welmerio_Puzzle.PuzzleId.GeneratorTwo };

	[Fact]
	public void TheFourBooksInsertedAndSwappedInOrderPresentTheMoonGlyph()
	{
		Welmerio_Object.Id[] books = { Welmerio_Object.Id.Book1, Welmerio_Object.Id.Book2, Welmerio_Object.Id.Book3, Welmerio_Object.Id.Book4 };
		Welmerio_Puzzle_ShelfBooks shelf = Start(Shelf, books);
		Welmerio_Glyph_Unlocker glyph = shelf.Glyph;
		foreach (Welmerio_Object.Id book in books)
		{
			Interact();
			Give(book, 4.5f);
		}
		Assert.True(shelf.allBooksInserted);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, shelf.Status);
		// The first arrow to slot 2, then three swaps with the book to its right: Book2, Book3, Book4, Book1.
		Axis("UI-HORIZONTAL", -1f, 0.3f);
		Axis("UI-HORIZONTAL", -1f, 0.3f);
		for (int i = 0; i < 3; i++)
		{
			Press("UI-ACCEPT");
			Press("UI-ACCEPT");
		}
		StandIn.Wait(1.5f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ShelfBooks));
		Assert.Equal(new[] { 0, 1, 3, 4, 5, 2, 6, 7, 8, 9, 10, 11 }, Profile.GetShelfBooksPosition());
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, glyph.UGStatus);
		Assert.Equal(1, Stat("SHELF_BOOK_PUZZLE"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// A saved game stands each book back in the slot it was saved in, a three-book turn included.
	[Fact]
	public void TheShelfStandsItsBooksAsTheyWereSaved()
	{
		int[] saved = { 0, 1, 3, 4, 2, 5, 6, 7, 8, 9, 10, 11 };
		Welmerio_Puzzle_ShelfBooks shelf = Start(go =>
		{
			Profile.SetShelfBooksPosition(saved);
			return Shelf(go);
		});
		Assert.Equal(saved, shelf.Books.Select(b => b.OIndex));
		Assert.Equal(Enumerable.Range(0, 12).Select(i => i * 0.1f), shelf.Books.Select(b => b.BookGO.transform.localPosition.x));
		NoErrors();
	}

	[Fact]
	public void TheThreeDisksTurnedToTheirMarksPresentTheLightGlyph()
	{
		Welmerio_Puzzle_LightDisks projector = Start(Projector, new[] { Welmerio_Object.Id.LightDisc1, Welmerio_Object.Id.LightDisc2 });
		Welmerio_Glyph_Unlocker glyph = projector.Glyph;
		Interact();
		Give(Welmerio_Object.Id.LightDisc1, 1f);
		Give(Welmerio_Object.Id.LightDisc2, 1.5f);
		Assert.True(projector.Disk1.gameObject.activeSelf && projector.Disk2.gameObject.activeSelf);
		Assert.Equal(Welmerio_Puzzle_LightDisks.Disk.D3, projector.SelectedDisk);
		Axis("Move Horizontal", 1f, 1.5f);
		Axis("Move Horizontal", 1f, 1.5f);
		Press("UI-ACCEPT");
		Assert.Equal(Welmerio_Puzzle_LightDisks.Disk.D1, projector.SelectedDisk);
		Axis("Move Horizontal", -1f, 1.5f);
		Press("UI-ACCEPT");
		Axis("Move Horizontal", 1f, 1.5f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ProjectorDisks));
		Assert.Equal(1, Stat("PROJECTOR_PUZZLE"));
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_Glyph_Unlocker.UGlyphStatus.Visible, glyph.UGStatus);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void WithPowerTheStakeRisesPastTheBarsAndOpensTheMagneticDoor()
	{
		Welmerio_Puzzle_SubDoors door = Start(MagneticDoor, solved: Generators, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Transform gate = door.Door, open = door.FinalDooorPosition, bar = door.Bar[1].BarTransform;
		Vector3 barAt = bar.position;
		Interact();
		Assert.True(door.PuzzleUI.activeSelf);
		// The second bar set swinging and stopped, then the stake sent up.
		Axis("Move Vertical", -1f, 0.3f);
		Press("Symbol", 0.5f);
		Press("Symbol");
		Assert.NotEqual(barAt, bar.position);
		Press("UI-ACCEPT", 6f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.MagneticDoorMain));
		Assert.Equal(open.position, gate.position);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// Without both generators the door only tells it has no power; once they run, its power lights come on and it starts.
	[Fact]
	public void TheMagneticDoorWaitsForBothGeneratorsAndThenLightsItsPower()
	{
		Welmerio_Puzzle_SubDoors door = Start(MagneticDoor, solved: new[] { Welmerio_Puzzle.PuzzleId.GeneratorOne }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Interact();
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Idle, door.Status);
		Assert.True(Posted("play_vx_alex_wild_ponder"));
		Assert.False(door.PowerUpGO.activeSelf);
		// The second generator switched on.
		Profile.SolvePuzzle(Welmerio_Puzzle.PuzzleId.GeneratorTwo);
		StandIn.Wait(1f);
		Assert.True(door.PowerUpGO.activeSelf);
		Interact();
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, door.Status);
		NoErrors();
	}

	// A bar in the stake's way (the engine's collision) sends it back down, and the bars back to their start.
	[Fact]
	public void TheStakeHittingABarFallsBackAndTheBarsReset()
	{
		Welmerio_Puzzle_SubDoors door = Start(MagneticDoor, solved: Generators, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Transform bar = door.Bar[0].BarTransform;
		Interact();
		Vector3 barAt = bar.position;
		Press("Symbol", 0.5f);
		Press("Symbol");
		Press("UI-ACCEPT", 1f);
		Assert.True(door.transform.position.y > door.InitDoorPositionTransf.position.y);
		door.SendMessage("OnCollisionEnter", new Collision(bar.GetComponent<Collider>()));
		StandIn.Wait(3f);
		Assert.True(Posted("play_sx_env_puzzle_door_lock_slide_fail"));
		Assert.Equal(door.InitDoorPositionTransf.position, door.transform.position);
		Assert.Equal(barAt, bar.position);
		Assert.False(door.Solved);
		Assert.True(door.UIActivate.activeSelf);
		NoErrors();
	}
}
