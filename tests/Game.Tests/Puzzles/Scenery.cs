/*
 * Builds each puzzle component for scene tests. Each factory adds the puzzle component to the
 * given object (or to a new child), sets its puzzle Id and fills in the parts that puzzle reads:
 * dials, books, blocks, glyph unlockers, frames, dolls and keys. Three shared helpers make those
 * parts as children of the puzzle's object: Glyph, Dials and Blocks. The pillar factories also
 * build a sword door under the puzzle object's parent, so that door sits beside the puzzle rather
 * than inside it. The only shared state is the read-only Paintings array; every call creates new
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.SceneShots;
using Welmerio.System;

// Each puzzle as its scene holds it, built on the object the test places in front of the player.
public static class Scenery
{
	/// <summary>
	/// The order matters because Wall maps frame id p to Paintings[p - 1], so frame "1" takes
	/// FlowerPainting1 and frame "4" takes FlowerPainting4.
	/// </summary>
	public static readonly Welmerio_Object.Id[] Paintings = { Welmerio_Object.Id.FlowerPainting1, Welmerio_Object.Id.FlowerPainting2, Welmerio_Object.Id.FlowerPainting3, Welmerio_Object.Id.FlowerPainting4 };

	// A glyph the solved puzzle presents, waiting until then.
	public static Welmerio_Glyph_Unlocker Glyph(Transform parent, Glyphs glyph)
	{
		// The child's name is "Glyph" plus the enum name, so Glyphs.Sun gives "GlyphSun".
		Welmerio_Glyph_Unlocker unlocker = Host.Add<Welmerio_Glyph_Unlocker>(Host.Obj("Glyph" + glyph, parent));
		unlocker.GlyphID = glyph;
		// The glyph's renderer shows its substance.
		unlocker.GlyphSSBRenderer.sharedMaterial = Host.Blank<ProceduralMaterial>("GlyphSSB");
		return unlocker;
	}

	public static List<Welmerio_PuzzleRouletteItem> Dials(Transform ui, int count)
	{
		// Makes count children of ui named Dial0 to Dial{count-1}, in index order; a count of 0
		// gives an empty list.
		return Enumerable.Range(0, count).Select(i => Host.Add<Welmerio_PuzzleRouletteItem>(Host.Obj("Dial" + i, ui, true))).ToList();
	}

	public static Welmerio_Puzzle_Roulette JewelryBox(GameObject go)
	{
		Welmerio_Puzzle_Roulette box = Host.Add<Welmerio_Puzzle_Roulette>(go);
		box.Id = Welmerio_Puzzle.PuzzleId.JewelryBox;
		// PuzzleUI is read straight after Add, so it must already exist by then or this line
		// throws; the five dials hang under it.
		box.Items = Dials(box.PuzzleUI.transform, 5);
		box.RewardId = Welmerio_Object.Id.Diningroomkey;
		return box;
	}

	public static Welmerio_Puzzle_SphynxStaches Stash(GameObject go, Welmerio_Puzzle.PuzzleId id)
	{
		Welmerio_Puzzle_SphynxStaches stash = Host.Add<Welmerio_Puzzle_SphynxStaches>(go);
		stash.Id = id;
		stash.Items = Dials(stash.PuzzleUI.transform, 5);
		stash.PageId = "7";
		return stash;
	}

	public static Welmerio_Puzzle_SwanBox SwanBox(GameObject go)
	{
		Welmerio_Puzzle_SwanBox box = Host.Add<Welmerio_Puzzle_SwanBox>(go);
		box.Id = Welmerio_Puzzle.PuzzleId.SwanBox;
		box.Part1Id = Welmerio_Object.Id.SwanAmuletPart1;
		box.Part2Id = Welmerio_Object.Id.SwanAmuletPart2;
		box.RewardId = Welmerio_Object.Id.SwanHeart;
		return box;
	}

	public static Welmerio_Puzzle_TempleEntrance Temple(GameObject go)
	{
		Welmerio_Puzzle_TempleEntrance temple = Host.Add<Welmerio_Puzzle_TempleEntrance>(go);
		temple.Id = Welmerio_Puzzle.PuzzleId.TempleEntrance;
		return temple;
	}

	public static Welmerio_Puzzle_Darkness Darkness(GameObject go)
	{
		Welmerio_Puzzle_Darkness darkness = Host.Add<Welmerio_Puzzle_Darkness>(go);
		darkness.Id = Welmerio_Puzzle.PuzzleId.DarknessAndLight;
		// The glyph is a child of the puzzle object. Statue, Shelf, Projector and Wall each get
		// one the same way, with a different glyph.
		darkness.Glyph = Glyph(go.transform, Glyphs.Darkness);
		return darkness;
	}

	public static Welmerio_Puzzle_Statue Statue(GameObject go)
	{
		Welmerio_Puzzle_Statue statue = Host.Add<Welmerio_Puzzle_Statue>(go);
		statue.Id = Welmerio_Puzzle.PuzzleId.StatueOfTheSun;
		statue.Glyph = Glyph(go.transform, Glyphs.Sun);
		return statue;
	}

	public static Welmerio_Puzzle_Sarcophagus Sarcophagus(GameObject go)
	{
		Welmerio_Puzzle_Sarcophagus sarcophagus = Host.Add<Welmerio_Puzzle_Sarcophagus>(go);
		sarcophagus.Id = Welmerio_Puzzle.PuzzleId.MoonchildSarcophagus;
		return sarcophagus;
	}

	public static Welmerio_Puzzle_DissolveTeddy Teddy(GameObject go)
	{
		Welmerio_Puzzle_DissolveTeddy teddy = Host.Add<Welmerio_Puzzle_DissolveTeddy>(go);
		teddy.Id = Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear;
		teddy.ObjInfo = Host.Add<Welmerio_ObjectInformation>(Host.Obj("XmasCardInfo", go.transform));
		return teddy;
	}

	public static Welmerio_PuzzleArch Arch(GameObject go)
	{
		Welmerio_PuzzleArch arch = Host.Add<Welmerio_PuzzleArch>(go);
		arch.Id = Welmerio_Puzzle.PuzzleId.ArchGlyphs;
		arch.Portal = Host.Add<Welmerio_ScenePortal>(Host.Obj("PortalToFinalBattle", go.transform));
		arch.Portal.GoToScene = Welmerio_ScenePortal.Scenes.SubterrainToFinalBattle;
		// There are two parts, Light then Moon, and each renders through a MeshRenderer on its own
		// child of the arch.
		arch.ArchParts = new[] { new ArchPart { Glyph = Glyphs.Light, RenderOBj = Host.Obj("LightPart", go.transform).AddComponent<MeshRenderer>() }, new ArchPart { Glyph = Glyphs.Moon, RenderOBj = Host.Obj("MoonPart", go.transform).AddComponent<MeshRenderer>() } };
		return arch;
	}

	public static Welmerio_Puzzle_Generator Generator(GameObject go)
	{
		Welmerio_Puzzle_Generator generator = Host.Add<Welmerio_Puzzle_Generator>(go);
		generator.Id = Welmerio_Puzzle.PuzzleId.GeneratorTwo;
		generator.GeneratorOn = Host.Add<Welmerio_GeneratorOn>(Host.Obj("Engine", go.transform));
		generator.GeneratorOn.PlayOnStart = false;
		// Smoke is reached through GeneratorOn right after it is added, so it must exist by then.
		generator.GeneratorOn.Smoke.SetActive(false);
		return generator;
	}

	// Twelve slots: Book1 to Book4 stand in slots 2 to 5 once inserted, the other slots hold fixed books.
	public static Welmerio_Puzzle_ShelfBooks Shelf(GameObject go)
	{
		Welmerio_Puzzle_ShelfBooks shelf = Host.Add<Welmerio_Puzzle_ShelfBooks>(go);
		shelf.Id = Welmerio_Puzzle.PuzzleId.ShelfBooks;
		shelf.Books = Enumerable.Range(0, 12).Select(i =>
		{
			// Only slots 2 to 5 hold a valid book; every other slot gets Id None and IsValidBook
			// false.
			bool valid = i >= 2 && i <= 5;
			GameObject book = Host.Obj("Book" + i, go.transform);
			// Books are spaced 0.1 along local x, so slot 11 sits at 1.1.
			book.transform.localPosition = new Vector3(i * 0.1f, 0f, 0f);
			// Enum arithmetic: slot 2 gives Book1 + 0 and slot 5 gives Book1 + 3. Index and OIndex
			// both start equal to the slot.
			return new BookItem { Id = valid ? Welmerio_Object.Id.Book1 + (i - 2) : Welmerio_Object.Id.None, Index = i, OIndex = i, IsValidBook = valid, BookGO = book };
		}).ToArray();
		// There is one arrow image and one button image per slot, twelve of each, under ArrowsUI.
		shelf.Arrows = Enumerable.Range(0, 12).Select(i => Host.Obj("Arrow" + i, shelf.ArrowsUI.transform, true).AddComponent<Image>()).ToArray();
		shelf.Buttons = Enumerable.Range(0, 12).Select(i => Host.Obj("Button" + i, shelf.ArrowsUI.transform, true).AddComponent<Image>()).ToArray();
		shelf.Glyph = Glyph(go.transform, Glyphs.Moon);
		return shelf;
	}

	// Disk 3 stands in the projector; disks 1 and 2 come from the inventory. Each stands some turns from its mark.
	public static Welmerio_Puzzle_LightDisks Projector(GameObject go)
	{
		Welmerio_Puzzle_LightDisks projector = Host.Add<Welmerio_Puzzle_LightDisks>(go);
		projector.Id = Welmerio_Puzzle.PuzzleId.ProjectorDisks;
		// Rotations are world rotations about x, offset from each disk's final angle: Disk1 by
		// +20, Disk2 by -20 and Disk3 by -40. For example, a final angle of 90 puts Disk1 at 110.
		projector.Disk1.rotation = Quaternion.Euler(projector.Disk1FinalRotation + 20f, 0f, 0f);
		projector.Disk2.rotation = Quaternion.Euler(projector.Disk2FinalRotation - 20f, 0f, 0f);
		projector.Disk3.rotation = Quaternion.Euler(projector.Disk3FinalRotation - 40f, 0f, 0f);
		projector.Glyph = Glyph(go.transform, Glyphs.Light);
		return projector;
	}

	// The puzzle sits on the lock's stake (its rigidbody without gravity), which rises two metres to free the door;
	// three bars cross its way.
	public static Welmerio_Puzzle_SubDoors MagneticDoor(GameObject go)
	{
		GameObject stake = Host.Obj("Stake", go.transform);
		stake.AddComponent<BoxCollider>();
		// The puzzle component goes on the stake, not on go, so its rigidbody and collider are on
		// the same object.
		Welmerio_Puzzle_SubDoors door = Host.Add<Welmerio_Puzzle_SubDoors>(stake);
		door.Id = Welmerio_Puzzle.PuzzleId.MagneticDoorMain;
		door.DoorStake = stake.transform;
		door.DoorRb = stake.AddComponent<Rigidbody>();
		door.DoorRb.useGravity = false;
		foreach (Transform t in new[] { door.Door, door.InitDoorPositionTransf, door.FinalDoorStakePositionTransf, door.FinalDooorPosition })
			t.SetParent(go.transform, false);
		door.FinalDoorStakePositionTransf.localPosition = Vector3.up * 2f;
		door.Door.localPosition = Vector3.forward;
		// The door starts at local (0, 0, 1) and finishes at (0, 3, 1).
		door.FinalDooorPosition.localPosition = door.Door.localPosition + Vector3.up * 3f;
		// There are three bars, each with a box collider and a speed of 2; their InitPhase values
		// are 0, 1 and 2.
		door.Bar = Enumerable.Range(0, 3).Select(i => new Bars { BarTransform = Host.Obj("Bar" + i, go.transform).AddComponent<BoxCollider>().transform, BarSpeed = 2f, InitPhase = i }).ToArray();
		// These three values match the three bars in count.
		door.ItemHeight = new[] { 30f, 0f, -30f };
		door.PowerUpGO.SetActive(false);
		return door;
	}

	// Three blocks authored at their marks (the puzzle scrambles them), the lock one metre from open.
	public static GameObject[] Blocks(GameObject go, float y)
	{
		return Enumerable.Range(0, 3).Select(i =>
		{
			GameObject block = Host.Obj("Block" + i, go.transform);
			// Every block gets the same local y angle. Pillar passes 90 and Pillar20 passes 100,
			// the same angle each later gives as the block's final rotation.
			block.transform.localRotation = Quaternion.Euler(0f, y, 0f);
			return block;
		}).ToArray();
	}

	public static Welmerio_Puzzle_SwordDoor SwordDoor(Transform parent)
	{
		Welmerio_Puzzle_SwordDoor door = Host.Add<Welmerio_Puzzle_SwordDoor>(Host.Obj("SwordDoor", parent));
		// The info trigger is a sibling of the door under parent, not a child of it.
		door.MessageTrigger = Host.Add<Welmerio_ObjectInformation>(Host.Obj("SwordDoorInfo", parent));
		// The door opens to 3 below its local origin and moves at speed 3.
		door.OpenDoorPosition.localPosition = Vector3.down * 3f;
		door.DoorSpeed = 3f;
		return door;
	}

	public static Welmerio_Puzzle_Pillars Pillar(GameObject go)
	{
		Welmerio_Puzzle_Pillars pillar = Host.Add<Welmerio_Puzzle_Pillars>(go);
		pillar.Id = Welmerio_Puzzle.PuzzleId.TellurianPillar;
		// FinalLocalRotation (0, 90, 0) equals the angle Blocks just applied.
		pillar.Blocks = Blocks(go, 90f).Select(b => new Welmerio_Puzzle_Pillars.PillarBlocksT { BlockGo = b, FinalLocalRotation = new Vector3(0f, 90f, 0f) }).ToArray();
		pillar.ItemHeight = new[] { 40f, 0f, -40f };
		// The camera positions are the block transforms themselves, one per block and in the same
		// order.
		pillar.CameraPositions = pillar.Blocks.Select(b => b.BlockGo.transform).ToArray();
		pillar.OpenLockPosition.localPosition = Vector3.right;
		pillar.LockSpeed = 2f;
		pillar.rotSpeed = 45f;
		// The return value is dropped; the door stays in the scene under go's parent.
		SwordDoor(go.transform.parent);
		return pillar;
	}

	public static Welmerio_Puzzle_PillarTellurium Tellurium(GameObject go)
	{
		Welmerio_Puzzle_PillarTellurium pillar = Host.Add<Welmerio_Puzzle_PillarTellurium>(go);
		pillar.Id = Welmerio_Puzzle.PuzzleId.TellurianPillar;
		// This is the same layout as Pillar, but it also sets mainDoorLockDirection and a faster
		// rotSpeed, and it gives no CameraPositions.
		pillar.Blocks = Blocks(go, 90f).Select(b => new PillarBlocksT { BlockGo = b, FinalLocalRotation = new Vector3(0f, 90f, 0f) }).ToArray();
		pillar.ItemHeight = new[] { 40f, 0f, -40f };
		pillar.OpenLockPosition.localPosition = Vector3.right;
		pillar.mainDoorLockDirection = 1;
		pillar.LockSpeed = 2f;
		pillar.rotSpeed = 60f;
		SwordDoor(go.transform.parent);
		return pillar;
	}

	public static T Pillar20<T>(GameObject go, Welmerio_Puzzle.PuzzleId id, int lockDirection) where T : Welmerio_Puzzle
	{
		T pillar = Host.Add<T>(go);
		pillar.Id = id;
		GameObject[] blocks = Blocks(go, 100f);
		// T is only known to be a Welmerio_Puzzle, so Blocks, OpenLockPosition, LockSpeed and
		// rotSpeed are bound at run time. A T without these members throws a
		// RuntimeBinderException.
		dynamic p = pillar;
		// GoldenWoomb and MoonChild take PillarBlocksG; any other pillar type takes PillarBlocksC.
		if (pillar is Welmerio_Puzzle_PillarGoldenWoomb)
			p.Blocks = blocks.Select(b => new PillarBlocksG { BlockGo = b, FinalRotation = new Vector3(0f, 100f, 0f) }).ToArray();
		else if (pillar is Welmerio_Puzzle_PillarMoonChild)
			p.Blocks = blocks.Select(b => new PillarBlocksG { BlockGo = b, FinalRotation = new Vector3(0f, 100f, 0f) }).ToArray();
		else
			p.Blocks = blocks.Select(b => new PillarBlocksC { BlockGo = b, FinalRotation = new Vector3(0f, 100f, 0f) }).ToArray();
		// lockDirection sets which way along x the lock opens: 1 gives (1, 0, 0) and -1 gives (-1,
		// 0, 0).
		p.OpenLockPosition.localPosition = Vector3.right * lockDirection;
		p.LockSpeed = 2f;
		p.rotSpeed = 40f;
		SwordDoor(go.transform.parent);
		return pillar;
	}

	// Four frames on the wall in front of the player, each able to hang any of the four paintings.
	public static Welmerio_Puzzle_PaintingFrame Wall(GameObject go)
	{
		Welmerio_Puzzle_PaintingFrame wall = Host.Add<Welmerio_Puzzle_PaintingFrame>(go);
		wall.Id = Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall;
		Welmerio_WallPaintingFrame[] frames = Enumerable.Range(0, 4).Select(i =>
		{
			GameObject slot = Host.Obj("Frame" + (i + 1), go.transform);
			// Each frame slot gets a trigger collider.
			slot.AddComponent<BoxCollider>().isTrigger = true;
			Welmerio_WallPaintingFrame frame = Host.Add<Welmerio_WallPaintingFrame>(slot);
			// Frame index 0 to 3 is cast straight to PaintingFramePosition, so the enum's first
			// four values line up with Frame1 to Frame4.
			frame.Position = (Welmerio_WallPaintingFrame.PaintingFramePosition)i;
			// p runs from 1 to 4: the Id is "1" to "4", the FrameId comes from Paintings[p - 1],
			// and the prefab is named Painting1 to Painting4.
			frame.Frames = Enumerable.Range(1, 4).Select(p => new Welmerio_WallPaintingFrame.PaintingFrame { Id = p.ToString(), FrameId = Paintings[p - 1], FramePrefab = Host.Prefab(() => Host.Obj("Painting" + p)) }).ToArray();
			return frame;
		}).ToArray();
		wall.POne = frames[0];
		wall.PTwo = frames[1];
		wall.PThree = frames[2];
		wall.PFour = frames[3];
		// The life glyph is the one this wall presents.
		wall.Glyph = Glyph(go.transform, Glyphs.Life);
		return wall;
	}

	public static Welmerio_Puzzle_PointingDoll Dolls(GameObject go)
	{
		Welmerio_Puzzle_PointingDoll puzzle = Host.Add<Welmerio_Puzzle_PointingDoll>(go);
		puzzle.Id = Welmerio_Puzzle.PuzzleId.LivingDolls;
		GameObject[] dolls = Enumerable.Range(1, 4).Select(i =>
		{
			Welmerio_MisticDoll doll = Host.Add<Welmerio_MisticDoll>(Host.Obj("Doll" + i, go.transform));
			// Every doll has type Blood. GlyphId and Direction both equal the doll's number, 1 to
			// 4.
			doll.Type = Glyphs.Blood;
			doll.GlyphId = i;
			doll.Direction = i;
			// Each doll holds a reference back to the puzzle that owns it.
			doll.PuzzleObj = puzzle;
			return doll.gameObject;
		}).ToArray();
		// The dolls fill the four slots in creation order, Doll1 to Doll4.
		puzzle.FirstDoll = dolls[0];
		puzzle.SecondDoll = dolls[1];
		puzzle.ThirdDoll = dolls[2];
		puzzle.FourthDoll = dolls[3];
		puzzle.ObjInfo = Host.Add<Welmerio_ObjectInformation>(Host.Obj("DollInfo", go.transform));
		return puzzle;
	}

	// The keypad on its canvas: keys 1 to 9, 0, call and end; the shot the Xmas code plays.
	public static Welmerio_Puzzle_Phone Phone(GameObject go)
	{
		Welmerio_Puzzle_Phone phone = Host.Add<Welmerio_Puzzle_Phone>(go);
		// Unlike the roulette puzzles, the phone's PuzzleUI is a new canvas made here rather than
		// one read from the component.
		phone.PuzzleUI = Host.Canvas("PhoneUI", go.transform);
		// The buttons keep the listed order, so index 9 is "0", 10 is Call and 11 is End; they are
		// named Key1 to KeyEnd.
		phone.Buttons = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Call", "End" }.Select(k => Host.Button("Key" + k, phone.PuzzleUI.transform)).ToArray();
		phone.Cutscene = Host.Add<Welmerio_SceneShot>(Host.Obj("XmasShot", go.transform));
		// The shot is a child of the phone object.
		phone.Cutscene.Id = Welmerio_SceneShot.Shots.XmasDinningRoom;
		return phone;
	}
}
