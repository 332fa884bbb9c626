/*
 * Tests interactables placed in front of the player. Each helper places one object with Place and
 * fills in what its prefab holds. Each test walks in, presses Interact or UI buttons, answers
 * prompts, uses inventory items and steps time. It then checks the subtitle, the yes-or-no
 * question, the game state, posted sounds and what the profile records. Question is null while the
 * prompt is hidden, so a test can tell no prompt from any text. Paintings keeps the built puzzle
 * and frames in fields, and the frame tests set the profile with Hung before calling it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.SceneShots;
using Welmerio.System;
using Xunit;

// The charger, the elevator, lever doors, wall painting frames, inspection and the stairs.
public class InteractionTests : ItemsTest
{
	static string Subtitle
	{
		get { return Welmerio_HelperMessage.Instance.playerThoughtsText.text; }
	}

	static string Question
	{
		get { return Welmerio_YesOrNoPrompt.Instance.IsVisible ? Welmerio_YesOrNoPrompt.Instance.Question.text : null; }
	}

	// ---------- charger ----------

	Welmerio_Charger Charger(bool onTheJack = false)
	{
		// onTheJack decides whether the charger starts plugged in. The Charger child gets a
		// renderer so its visibility can be shown.
		return Place<Welmerio_Charger>("WallCharger", 1f, c =>
		{
			c.Charger.AddComponent<MeshRenderer>();
			c.IsChargerOnTheJack = onTheJack;
		});
	}

	[Fact]
	public void TheChargerWithoutPowerSaysSo()
	{
		Play();
		Welmerio_Charger charger = Charger();
		// Generator two is never solved here, so Interact gives the power message and no
		// inventory.
		charger.CheckGenerator = true;
		charger.GeneratorId = Welmerio_Puzzle.PuzzleId.GeneratorTwo;
		Enter(charger);
		Press("Interact");
		Assert.Equal("Temple puzzle doors power", Subtitle);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void TheJackWithoutTheChargerAsksForIt()
	{
		Play();
		Enter(Charger());
		Press("Interact");
		Assert.Equal("Input jack", Subtitle);
		Assert.True(Posted("play_vx_alex_wild_ponder"));
		NoErrors();
	}

	// The charger put on the jack charges for ten seconds; then the batteries refill the flashlight and the
	// charger comes back to the inventory.
	[Fact]
	public void TheChargerPutChargesThenRefillsTheFlashlightAndIsTakenBack()
	{
		Play();
		// The charger is collected first, so Interact at the empty jack opens the inventory.
		Profile.CollectObject(Welmerio_Object.Id.BatteryCharger);
		Welmerio_Charger charger = Charger();
		Enter(charger);
		Press("Interact");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		UseItem("BatteryCharger");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(charger.IsChargerOnTheJack && charger.Charger.activeSelf && charger.Battery.activeSelf);
		Assert.Equal(Welmerio_Charger.Status.Charging, charger.CurrentStatus);
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger));
		Assert.True(Posted("play_sx_int_battery_charger_plugin"));

		Press("Interact");
		Assert.Equal("Still charging", Subtitle);
		StandIn.Wait(10f);
		Assert.Equal(Welmerio_Charger.Status.Charged, charger.CurrentStatus);
		Assert.True(Posted("play_sx_int_battery_charge_complete"));

		// Energy is drained to 0.1 first, so the refill to MaximumEnergy shows.
		Alex.PFlashLight.CurrentEnergy = 0.1f;
		Press("Interact");
		Assert.Equal(Alex.PFlashLight.MaximumEnergy, Alex.PFlashLight.CurrentEnergy);
		Assert.Equal(Welmerio_Charger.Status.Idle, charger.CurrentStatus);
		Assert.False(charger.IsChargerOnTheJack || charger.Battery.activeSelf);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger));
		Assert.Equal("Battery charger", Welmerio_Message.Instance.Message.text);
		// Accepting the message is what hides the charger model.
		Press("UI-ACCEPT", 1f);
		Assert.False(charger.Charger.activeSelf);
		NoErrors();
	}

	// A charger left on the jack waits for a battery: without one it asks for it; a battery put charges it.
	[Fact]
	public void ABatteryPutOnTheChargerLeftOnTheJackCharges()
	{
		Play();
		// With the charger already on the jack and no battery carried, Interact asks for one.
		Welmerio_Charger charger = Charger(true);
		Enter(charger);
		Press("Interact");
		Assert.Equal("Need battery", Subtitle);

		Profile.CollectObject(Welmerio_Object.Id.Battery);
		Press("Interact");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		UseItem("Battery");
		Assert.Equal(Welmerio_Charger.Status.Charging, charger.CurrentStatus);
		Assert.True(charger.Battery.activeSelf);
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.Battery));
		StandIn.Wait(10f);
		Assert.Equal(Welmerio_Charger.Status.Charged, charger.CurrentStatus);
		NoErrors();
	}

	// ---------- elevator ----------

	Welmerio_Elevator Elevator()
	{
		// Every floor is measured from the trigger's position: the third floor at it, the second
		// 1.5 units up and the first 3 units up. The car and the player start at the third.
		return Place<Welmerio_Elevator>("ElevatorTrigger", 1f, e =>
		{
			e.PuzzleId = Welmerio_Puzzle.PuzzleId.GeneratorTwo;
			Vector3 third = e.transform.position;
			e.Elevator.position = third;
			// The car's floor, which the player stands on.
			BoxCollider car = e.Elevator.gameObject.AddComponent<BoxCollider>();
			car.center = new Vector3(0f, -0.1f, 0f);
			car.size = new Vector3(2f, 0.2f, 2f);
			e.AlexPosition.position = third;
			e.ThirdFloorPosition.position = third;
			e.SecondFloorPosition.position = third + Vector3.up * 1.5f;
			e.FirstFloorPosition.position = third + Vector3.up * 3f;
		});
	}

	// Powered once its generator is solved, the elevator asks, then carries the player to the next floor.
	[Fact]
	public void ThePoweredElevatorCarriesThePlayerBetweenFloors()
	{
		Play();
		Welmerio_Elevator elevator = Elevator();
		Enter(elevator);
		// Unpowered, the elevator shows no question and keeps PowerDownGO active.
		PressIn(elevator, "UI-ACCEPT");
		Assert.Null(Question);
		Assert.True(elevator.PowerDownGO.activeSelf);

		// Solving generator two swaps the power objects within a second.
		Profile.SolvePuzzle(Welmerio_Puzzle.PuzzleId.GeneratorTwo);
		StandIn.Wait(1f);
		Assert.True(elevator.PowerUpGO.activeSelf && !elevator.PowerDownGO.activeSelf);
		PressIn(elevator, "UI-ACCEPT");
		Assert.Equal("Elevator operate", Question);
		// Accepting the question parents the player to the car and holds the game in Action.
		Press("UI-ACCEPT", 0.2f);
		Assert.Equal(Welmerio_SystemStates.GameState.Action, State);
		Assert.Equal(elevator.Elevator, Alex.transform.parent);
		Assert.True(Posted("play_sx_int_elevator"));

		// After 1.5 seconds the car has climbed 3 units to the first floor. The player is
		// unparented, and only the first floor's blocker is off.
		StandIn.Wait(1.5f);
		Assert.Equal(Welmerio_Elevator.ELPositions.FirstFloor, elevator.ElevatorPos);
		Assert.Equal(elevator.FirstFloorPosition.position.y, Alex.transform.position.y, 2);
		Assert.Null(Alex.transform.parent);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(elevator.FirstFloorBlocker.enabled);
		Assert.True(elevator.SecondFloorBlocker.enabled && elevator.ThirdFloorBlocker.enabled);

		// Called to the floor it stands at, it stays there, even at a speed whose frame step passes the arrival band.
		elevator.Speed = 8f;
		// The call trigger placed at the first floor is expected to leave the car within 2
		// decimals of that floor.
		Enter(Place<Welmerio_ElevatorTriggers>("FirstFloorCall", 1f, t => t.Elevator = elevator));
		StandIn.Wait(1f);
		Assert.Equal(elevator.FirstFloorPosition.position.y, elevator.Elevator.position.y, 2);

		// A floor's trigger calls the elevator there.
		Welmerio_ElevatorTriggers call = Place<Welmerio_ElevatorTriggers>("SecondFloorCall", 1f, t =>
		{
			t.Elevator = elevator;
			t.ElevatorFloor = Welmerio_ElevatorTriggers.Floor.Second;
		});
		Enter(call);
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_Elevator.ELPositions.SecondFloor, elevator.ElevatorPos);
		Assert.Equal(elevator.SecondFloorPosition.position.y, elevator.Elevator.position.y, 2);
		NoErrors();
	}

	// ---------- lever door ----------

	Welmerio_LeverDoor Lever()
	{
		// The stone door is created inside the callback. DoorYFinalPos of 3 is the height the test
		// expects the door to reach.
		return Place<Welmerio_LeverDoor>("Lever", 1f, l =>
		{
			l.Door = DoorId.HouseBasement;
			l.DoorYFinalPos = 3f;
			l.DoorTransform = Host.Obj("StoneDoor").transform;
		});
	}

	[Fact]
	public void TheLeverPulledRaisesItsDoorAndUnlocksIt()
	{
		Play();
		Welmerio_LeverDoor lever = Lever();
		Transform door = lever.DoorTransform;
		StandIn.Wait(1f);
		Enter(lever);
		// The prompt hides the player's first mesh renderer until the question is answered.
		PressIn(lever, "Interact", 1f);
		Assert.Equal("Pull lever", Question);
		Assert.False(Alex.PlayerMeshRenderer[0].enabled);

		// Not now: the player is back.
		Press("UI-CANCEL");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(Alex.PlayerMeshRenderer[0].enabled);

		PressIn(lever, "Interact", 1f);
		// After accepting and 2.5 seconds, the lever sits at 45 degrees, the door is at y 3, the
		// profile lock is cleared and the game is back in Playing.
		Press("UI-ACCEPT", 2.5f);
		Assert.Equal(45f, lever.LeverTransform.localEulerAngles.z, 1);
		Assert.Equal(3f, door.localPosition.y, 2);
		Assert.False(Profile.CheckLockedDoor((int)DoorId.HouseBasement));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(Posted("play_sx_env_door_stone_open"));
		StandIn.Wait(2f);
		// Two seconds later the lever is destroyed.
		Assert.True(lever == null);

		// On the next load the door stands raised and the lever is gone.
		Welmerio_LeverDoor again = Lever();
		StandIn.Wait(1f);
		Assert.True(again == null);
		Assert.Equal(3f, GameObject.Find("StoneDoor").transform.localPosition.y, 2);
		NoErrors();
	}

	// ---------- wall painting frames ----------

	Welmerio_WallPaintingFrame[] frames;
	/// <summary>
	/// Both fields are set by Paintings. frames[i] has Position i and sits 5 units further right
	/// than the one before it, so only frames[0] is in front of the player.
	/// </summary>
	Welmerio_Puzzle_PaintingFrame paintings;

	// The four frames of the paintings puzzle; the first stands before the player.
	void Paintings()
	{
		StandIn.Build(() =>
		{
			paintings = Host.Add<Welmerio_Puzzle_PaintingFrame>(Host.Obj("PaintingsPuzzle"));
			paintings.Id = Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall;
			// Each frame offers four paintings with ids "1" to "4". Their object ids come from
			// adding n - 1 to FlowerPainting1, which relies on the four painting ids being
			// consecutive in the enum.
			frames = Enumerable.Range(0, 4).Select(i =>
			{
				GameObject go = Host.Obj("Frame" + (i + 1));
				go.transform.position = Alex.transform.position + Alex.transform.forward + Vector3.right * 5f * i;
				go.AddComponent<BoxCollider>().isTrigger = true;
				Welmerio_WallPaintingFrame f = Host.Add<Welmerio_WallPaintingFrame>(go);
				f.Position = (Welmerio_WallPaintingFrame.PaintingFramePosition)i;
				f.Frames = Enumerable.Range(1, 4).Select(n => new Welmerio_WallPaintingFrame.PaintingFrame
				{
					Id = n.ToString(),
					FrameId = Welmerio_Object.Id.FlowerPainting1 + n - 1,
					FramePrefab = Host.Prefab(() => Host.Obj("Painting" + n)),
				}).ToArray();
				return f;
			}).ToArray();
			// The puzzle takes the frames in order, from POne to PFour.
			paintings.POne = frames[0];
			paintings.PTwo = frames[1];
			paintings.PThree = frames[2];
			paintings.PFour = frames[3];
			return paintings;
		});
		// After this wait the tests expect any painting the profile records as hung to be spawned
		// as a clone on its frame.
		StandIn.Wait(1.5f);
	}

	// What the profile holds of a painting hung earlier: collected, out of the inventory, on its frame.
	static void Hung(int frame, int painting)
	{
		// For example, painting 3 gives FlowerPainting1 + 2, which is FlowerPainting3.
		Welmerio_Object.Id id = Welmerio_Object.Id.FlowerPainting1 + painting - 1;
		Profile.CollectObject(id);
		// The painting counts as collected but is kept out of the inventory, as one already on a
		// wall is.
		Profile.SetObjectInventory(id, false);
		Welmerio_Profile p = Profile.CurrentProfile;
		// Only frames 1 to 4 set profile fields. Any other value still collects the painting.
		switch (frame)
		{
			case 1: p.WallFrame1OnTheWall = true; p.WallFrame1OnTheWallId = painting.ToString(); break;
			case 2: p.WallFrame2OnTheWall = true; p.WallFrame2OnTheWallId = painting.ToString(); break;
			case 3: p.WallFrame3OnTheWall = true; p.WallFrame3OnTheWallId = painting.ToString(); break;
			case 4: p.WallFrame4OnTheWall = true; p.WallFrame4OnTheWallId = painting.ToString(); break;
		}
	}

	[Fact]
	public void AnEmptyFrameWithoutAPaintingCarriedMissesOne()
	{
		Play();
		Paintings();
		Enter(frames[0]);
		Press("Interact");
		Assert.Equal("Missing painting frame", Subtitle);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// The last painting put on its frame hangs there, leaves the inventory, is saved, and solves the puzzle.
	[Fact]
	public void APaintingPutOnItsFrameSolvesThePaintingsPuzzle()
	{
		Play();
		// Frames 2 to 4 hold their own paintings, and painting 1 is carried, so hanging it fills
		// the last frame.
		Hung(2, 2);
		Hung(3, 3);
		Hung(4, 4);
		Profile.CollectObject(Welmerio_Object.Id.FlowerPainting1);
		Paintings();
		Assert.NotNull(GameObject.Find("Painting3(Clone)"));
		Enter(frames[0]);
		Press("Interact");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		UseItem("FlowerPainting1");
		Assert.True(frames[0].IsOnTheWall);
		Assert.Equal(frames[0].FramePosition, GameObject.Find("Painting1(Clone)").transform.parent);
		Assert.Equal("1", Profile.CurrentProfile.WallFrame1OnTheWallId);
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting1));
		Assert.True(Posted("play_sx_int_item_painting_place"));
		Assert.True(paintings.Solved && Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall));
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void APaintingIsTakenBackFromItsFrame()
	{
		Play();
		// Frame 1 holds painting 3, not its own, and the test expects it shown there and takeable.
		Hung(1, 3);
		Paintings();
		Assert.Equal(frames[0].FramePosition, GameObject.Find("Painting3(Clone)").transform.parent);
		Enter(frames[0]);
		Press("Interact");
		Assert.Equal("Take painting frame question", Question);
		Press("UI-ACCEPT", 1f);
		Assert.False(frames[0].IsOnTheWall);
		Assert.Null(GameObject.Find("Painting3(Clone)"));
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting3));
		Assert.False(Profile.CurrentProfile.WallFrame1OnTheWall);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// ---------- inspection ----------

	[Fact]
	public void AnObjectInspectedSaysItsTextAndRecordsItsScareEvent()
	{
		Play();
		// Without a camera position this information is answered with the subtitle alone, and the
		// game stays in Playing. Scare event 7 is recorded in the profile's SceneEvents.
		Welmerio_ObjectInformation pics = Place<Welmerio_ObjectInformation>("OldPics", 1f, i =>
		{
			i.Information = Welmerio_ObjectInformation.InformationType.OldPics;
			i.CameraPosition = null;
			i.ActivateScareEvent = true;
			i.ScareEventId = 7;
		});
		Enter(pics);
		Press("Interact");
		Assert.Equal("Old pics", Subtitle);
		Assert.Contains(7, Profile.CurrentProfile.SceneEvents);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// With its close-up, the camera goes to it and the back prompt leaves it.
	[Fact]
	public void AnObjectWithAClosedUpIsLeftWithBack()
	{
		Play();
		// OldTv keeps its camera position, so Interact leads to the Question state with only the
		// back button shown.
		Welmerio_ObjectInformation tv = Place<Welmerio_ObjectInformation>("OldTv", 1f, i => i.Information = Welmerio_ObjectInformation.InformationType.OldTv);
		Enter(tv);
		Press("Interact", 1.5f);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, State);
		Assert.False(Alex.PlayerMeshRenderer[0].enabled);
		Assert.Equal("Old tv", Subtitle);
		Assert.True(Welmerio_YesOrNoPrompt.Instance.IsVisible && Welmerio_YesOrNoPrompt.Instance.BackBtn.activeSelf);
		Assert.False(Welmerio_YesOrNoPrompt.Instance.YesBtn.activeSelf);

		Press("UI-CANCEL", 1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(Alex.PlayerMeshRenderer[0].enabled);
		Assert.False(Welmerio_YesOrNoPrompt.Instance.IsVisible);
		NoErrors();
	}

	// ---------- stairs ----------

	[Fact]
	public void TheStairsAskThenPlayTheirShot()
	{
		Play();
		PlayableDirector director = null;
		// The director of the shot created here is kept so its play state can be checked. Its
		// duration is set to 2 seconds.
		Welmerio_StairsTrigger stairs = Place<Welmerio_StairsTrigger>("Stairs", 1f, s =>
		{
			s.AskQuestion = true;
			s.QuestionDir = Welmerio_StairsTrigger.Question.Down;
			s.Cutscene = Host.Add<Welmerio_SceneShot>(Host.Obj("StairsShot"));
			director = s.Cutscene.ShotDirector;
			director.duration = 2.0;
		});
		Enter(stairs);
		PressIn(stairs, "UI-ACCEPT");
		Assert.Equal("Stairs go down", Question);
		Press("UI-CANCEL");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		// Declining leaves the director paused and the game in Playing.
		Assert.Equal(PlayState.Paused, director.state);

		PressIn(stairs, "UI-ACCEPT");
		Press("UI-ACCEPT");
		// Accepting starts the shot and puts the game in Cutscene.
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, State);
		Assert.Equal(PlayState.Playing, director.state);
		NoErrors();
	}
}
