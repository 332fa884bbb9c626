using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;

// The shelf of books, the projector's light disks and the magnetic doors: mechanisms worked with the pad once set up.
public class MechanismTests : PuzzleTest
{
	// Twelve slots: Book1 to Book4 stand in slots 2 to 5 once inserted, the other slots hold fixed books.
	static Welmerio_Puzzle_ShelfBooks Shelf(GameObject go)
	{
		Welmerio_Puzzle_ShelfBooks shelf = Host.Add<Welmerio_Puzzle_ShelfBooks>(go);
		shelf.Id = Welmerio_Puzzle.PuzzleId.ShelfBooks;
		shelf.Books = Enumerable.Range(0, 12).Select(i =>
		{
			bool valid = i >= 2 && i <= 5;
			GameObject book = Host.Obj("Book" + i, go.transform);
			book.transform.localPosition = new Vector3(i * 0.1f, 0f, 0f);
			return new BookItem { Id = valid ? Welmerio_Object.Id.Book1 + (i - 2) : Welmerio_Object.Id.None, Index = i, OIndex = i, IsValidBook = valid, BookGO = book };
		}).ToArray();
		shelf.Arrows = Enumerable.Range(0, 12).Select(i => Host.Obj("Arrow" + i, shelf.ArrowsUI.transform, true).AddComponent<Image>()).ToArray();
		shelf.Buttons = Enumerable.Range(0, 12).Select(i => Host.Obj("Button" + i, shelf.ArrowsUI.transform, true).AddComponent<Image>()).ToArray();
		shelf.Glyph = Glyph(go.transform, Glyphs.Moon);
		return shelf;
	}

	// Disk 3 stands in the projector; disks 1 and 2 come from the inventory. Each stands some turns from its mark.
	static Welmerio_Puzzle_LightDisks Projector(GameObject go)
	{
		Welmerio_Puzzle_LightDisks projector = Host.Add<Welmerio_Puzzle_LightDisks>(go);
		projector.Id = Welmerio_Puzzle.PuzzleId.ProjectorDisks;
		projector.Disk1.rotation = Quaternion.Euler(projector.Disk1FinalRotation + 20f, 0f, 0f);
		projector.Disk2.rotation = Quaternion.Euler(projector.Disk2FinalRotation - 20f, 0f, 0f);
		projector.Disk3.rotation = Quaternion.Euler(projector.Disk3FinalRotation - 40f, 0f, 0f);
		projector.Glyph = Glyph(go.transform, Glyphs.Light);
		return projector;
	}

	// The puzzle sits on the lock's stake (its rigidbody without gravity), which rises two metres to free the door;
	// three bars cross its way.
	static Welmerio_Puzzle_SubDoors MagneticDoor(GameObject go)
	{
		GameObject stake = Host.Obj("Stake", go.transform);
		stake.AddComponent<BoxCollider>();
		Welmerio_Puzzle_SubDoors door = Host.Add<Welmerio_Puzzle_SubDoors>(stake);
		door.Id = Welmerio_Puzzle.PuzzleId.MagneticDoorMain;
		door.DoorStake = stake.transform;
		door.DoorRb = stake.AddComponent<Rigidbody>();
		door.DoorRb.useGravity = false;
		foreach (Transform t in new[] { door.Door, door.InitDoorPositionTransf, door.FinalDoorStakePositionTransf, door.FinalDooorPosition })
			t.SetParent(go.transform, false);
		door.FinalDoorStakePositionTransf.localPosition = Vector3.up * 2f;
		door.Door.localPosition = Vector3.forward;
		door.FinalDooorPosition.localPosition = door.Door.localPosition + Vector3.up * 3f;
		door.Bar = Enumerable.Range(0, 3).Select(i => new Bars { BarTransform = Host.Obj("Bar" + i, go.transform).transform, BarSpeed = 2f, InitPhase = i }).ToArray();
		door.ItemHeight = new[] { 30f, 0f, -30f };
		door.PowerUpGO.SetActive(false);
		return door;
	}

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
}
