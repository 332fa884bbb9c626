/*
 * Tests doors placed in front of the player. Door sets a lock mode, a key and fixed swing
 * settings. Each test presses Interact or sends trigger messages and fires the player animation's
 * events by name. It then checks the door state, the pivot angle, the subtitle, the game state,
 * posted sounds and the profile's lock and inventory records. A full 90-degree swing at 180
 * degrees per second takes half a second, which the one- and two-second waits cover.
 */
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.System;
using Xunit;

// Doors: "Interact" at the door, the door animation's events, locks kept in the profile.
public class DoorTests : ItemsTest
{
	/// <summary>
	/// The defaults give an unlocked door with no key. The door's GameObject is named from its id.
	/// </summary>
	Welmerio_Door Door(DoorId id, Welmerio_Door.LockMode lockedBy = Welmerio_Door.LockMode.None, Welmerio_Object.Id key = Welmerio_Object.Id.None)
	{
		return Place<Welmerio_Door>("Door" + id, 1f, d =>
		{
			d.DoorID = id;
			d.LockedBy = lockedBy;
			d.UnlockKey = key;
			d.MaxOpenAngle = 90f;
			d.AngleVelocity = 180f;
			d.TimeBeforeClosing = 1f;
		});
	}

	static string Subtitle
	{
		get { return Welmerio_HelperMessage.Instance.playerThoughtsText.text; }
	}

	[Fact]
	public void AnUnlockedDoorOpensAndClosesAgainAfterItsTime()
	{
		Play();
		Welmerio_Door door = Door(DoorId.HOUSE_BASEMENT_FROM_MAIN_ROOM_WOODEN_DOOR);
		Enter(door);
		Press("Interact");
		// Interact at an unlocked door sets the player's ActionId to 5 and holds the game in
		// Action until the events arrive.
		Assert.Equal(5, Alex.GetComponent<Animator>().GetInteger("ActionId"));
		Assert.Equal(Welmerio_SystemStates.GameState.Action, State);
		// The three values are sent in order, after which the player is no longer opening the
		// door.
		Event("_eventOpenDoor", 0, 1, 2);
		Assert.False(Alex.PStates.IsOpeningDoor);
		Assert.True(Posted("play_sx_env_door_wood_open"));
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_Door.DoorStates.IsOpen, door.CurrentState);
		// localEulerAngles reports angles from 0 to 360, so a swing the other way reads 270 rather
		// than -90.
		Assert.Equal(270f, door.DoorPivot.localEulerAngles.y, 1);

		// It stays open while anyone stands in it.
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_Door.DoorStates.IsOpen, door.CurrentState);
		// The door must stay open for the two seconds the player stands in it, and close within
		// two seconds of Leave.
		Leave(door);
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_Door.DoorStates.IsClosed, door.CurrentState);
		Assert.Equal(0f, door.DoorPivot.localEulerAngles.y, 1);
		Assert.True(Posted("play_sx_env_door_wood_close"));
		NoErrors();
	}

	[Fact]
	public void AJammedDoorSaysItWillNeverOpen()
	{
		Play();
		Welmerio_Door door = Door(DoorId.OutsideMainDoor);
		// IsJammed is set after placing but before Interact, and the door is expected to stay
		// closed with the game in Playing.
		door.IsJammed = true;
		Enter(door);
		Press("Interact");
		Assert.Equal("Locked and will never open", Subtitle);
		Assert.True(Posted("play_sx_int_front_door_locked"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.Equal(Welmerio_Door.DoorStates.IsClosed, door.CurrentState);
		NoErrors();
	}

	// A locked door plays the locked animation, whose events rattle it and say why it stays shut.
	[Theory]
	[InlineData(Welmerio_Door.LockedMessageType.GenericIsLocked, "Locked door")]
	[InlineData(Welmerio_Door.LockedMessageType.GenericIsLockedNeedKey, "Need key to open")]
	[InlineData(Welmerio_Door.LockedMessageType.ShackHouseIsLocked, "Back shack door")]
	[InlineData(Welmerio_Door.LockedMessageType.GreenHouseIsBlockedByChains, "Back greenhouse entrance")]
	public void ALockedDoorSaysWhyItStaysShut(Welmerio_Door.LockedMessageType message, string subtitle)
	{
		Play();
		// The key is named but never collected, so Interact plays the locked action (ActionId 8).
		Welmerio_Door door = Door(DoorId.HouseArtRoom, Welmerio_Door.LockMode.Key, Welmerio_Object.Id.ArtRoomKey);
		door.LockedMessage = message;
		Enter(door);
		Press("Interact");
		Assert.Equal(8, Alex.GetComponent<Animator>().GetInteger("ActionId"));
		Assert.True(Alex.PStates.IsInteracting);
		// After events 1, 2 and 3, the sound, the chosen message and the end of the interaction
		// are all expected.
		Event("_eventLockedDoor", 1, 2, 3);
		Assert.True(Posted("play_sx_env_door_wood_locked"));
		Assert.Equal(subtitle, Subtitle);
		Assert.False(Alex.PStates.IsInteracting);
		Assert.Equal(Welmerio_Door.DoorStates.IsClosed, door.CurrentState);
		NoErrors();
	}

	// With its key carried the door opens the inventory; the key used unlocks it for good and leaves the inventory.
	[Fact]
	public void TheKeyCarriedUnlocksItsDoorAndTheLockIsKeptInTheProfile()
	{
		Play();
		// The key is collected before the door is placed, so Interact opens the inventory instead
		// of the locked action.
		Profile.CollectObject(Welmerio_Object.Id.Shackkey);
		Welmerio_Door door = Door(DoorId.OutsideShackDoor, Welmerio_Door.LockMode.Key, Welmerio_Object.Id.Shackkey);
		Enter(door);
		Press("Interact");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		Assert.False(Alex.PStates.CanOpenDoor);

		// The inventory entry is clicked by the object's name, and the checks wait one second.
		Click("Shackkey");
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(door.IsLocked);
		// CheckLockedDoor takes the door id as an int.
		Assert.False(Profile.CheckLockedDoor((int)DoorId.OutsideShackDoor));
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.Shackkey));
		Assert.True(Posted("play_sx_env_door_wood_unlock"));
		// The achievement is looked up by the enum value's name.
		Assert.True(Steamworks.SteamUserStats.GetAchievement(Welmerio_Achievements.Achievement.THE_SHACK.ToString(), out bool achieved) && achieved);
		Assert.True(Alex.PStates.CanOpenDoor);

		// With the lock cleared, the next Interact opens the door (ActionId 5).
		Press("Interact");
		Assert.Equal(5, Alex.GetComponent<Animator>().GetInteger("ActionId"));
		NoErrors();
	}

	[Fact]
	public void AnotherKeyLeavesTheDoorLocked()
	{
		Play();
		Profile.CollectObject(Welmerio_Object.Id.Shackkey);
		Profile.CollectObject(Welmerio_Object.Id.KitchenKey);
		Welmerio_Door door = Door(DoorId.OutsideShackDoor, Welmerio_Door.LockMode.Key, Welmerio_Object.Id.Shackkey);
		Enter(door);
		Press("Interact");
		// A key that does not match leaves the lock on, keeps that key in the inventory and shows
		// the usage message.
		Click("KitchenKey");
		StandIn.Wait(0.3f);
		Assert.True(door.IsLocked);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.KitchenKey));
		Assert.Equal("Cant use it right now", Welmerio_Inventory.Instance.MessageUsageText.text);
		NoErrors();
	}

	// An enemy facing an unlocked door within reach opens it; a locked one holds.
	[Theory]
	[InlineData(DoorId.HOUSE_BASEMENT_FROM_MAIN_ROOM_WOODEN_DOOR, true)]
	[InlineData(DoorId.HouseDinningRoom, false)]
	public void AnEnemyOpensAnUnlockedDoor(DoorId id, bool opens)
	{
		Play();
		Welmerio_Door door = Door(id);
		// The enemy is tagged Enemy, one unit in front of the door along -z, with a collider that
		// is handed to the door's trigger by SendMessage.
		GameObject enemy = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("Moonchild");
			go.tag = "Enemy";
			go.transform.position = door.transform.position - Vector3.forward;
			go.AddComponent<CapsuleCollider>();
			return go;
		});
		door.gameObject.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		StandIn.Wait(1f);
		Assert.Equal(opens ? Welmerio_Door.DoorStates.IsOpen : Welmerio_Door.DoorStates.IsClosed, door.CurrentState);
		NoErrors();
	}

	// The basement's sub door never closes again: it stays open, and so it is on the next load.
	[Fact]
	public void TheBasementSubDoorStaysOpenAcrossLoads()
	{
		// The sub door is placed unlocked and opened through the same events as a normal door.
		Play();
		Welmerio_Door door = Door(DoorId.HouseBasementSub);
		StandIn.Wait(0.5f);
		Assert.False(door.IsLocked);
		Enter(door);
		Press("Interact");
		Event("_eventOpenDoor", 0, 1, 2);
		Leave(door);
		StandIn.Wait(3f);
		Assert.Equal(Welmerio_Door.DoorStates.IsOpen, door.CurrentState);
		Assert.True(Profile.CurrentProfile.HouseBasementSubDoorIsOpen);

		// A new door with the same id is placed, as a scene load would, and is expected to start
		// at 90 degrees from the saved flag.
		Welmerio_Door again = Door(DoorId.HouseBasementSub);
		StandIn.Wait(0.5f);
		Assert.Equal(90f, again.DoorPivot.localEulerAngles.y, 1);
		NoErrors();
	}
}
