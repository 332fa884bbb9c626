namespace Welmerio.Interaction
{
	/// <summary>
	/// Doors whose lock and open state the profile keeps; GameDoors holds one entry per value,
	/// indexed by it, so values run from 0 without gaps and new doors go at the end.
	/// </summary>
	public enum DoorId
	{
		HouseBasementSub,
		OutsideGreenHouseDoor,
		HouseBasement,
		HouseArtRoom,
		OutsideShackDoor,
		HouseDinningRoom,
		Subterrain2andFloorLeverDoor,
		OutsideMainDoor,
		HOUSE_BASEMENT_FROM_MAIN_ROOM_WOODEN_DOOR,
		HOUSE_MAIN_ROOM_TO_MONOLITHS_ROOM_STAIRS,
		PARK_GATE,
		MONOLITH_PARK_LOCK
	}
}
