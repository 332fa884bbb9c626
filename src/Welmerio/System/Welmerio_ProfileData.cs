/*
 * Save data for five profile slots. ProfileData wraps a fixed array of Welmerio_Profile
 * references, and each Welmerio_Profile records progress, location, health, play statistics,
 * collected items, glyph and door states, puzzles and enemy progress. Its list fields start empty,
 * so entries can be added on a new profile without a null check. Several fields store enum values
 * directly, so their meaning depends on the current order of those enums.
 */
using System;
using System.Collections.Generic;
using Welmerio.Puzzles;
using Welmerio.Scene;
using UnityEngine;

namespace Welmerio.System
{
	[Serializable]
	public class ProfileData
	{
		/// <summary>
		/// Length five is fixed at construction, so slot indexes must stay within 0 to 4. An unused
		/// slot is a null element, not a default profile.
		/// </summary>
		public Welmerio_Profile[] Data = new Welmerio_Profile[5];
	}

	[Serializable]
	public class Welmerio_Profile
	{
		/// <summary>
		/// Defaults to 2 on new instances; it is serialized with the other fields, so a stored
		/// profile carries its own value.
		/// </summary>
		public int Version = 2;

		public string Name = string.Empty;
		public int Progression;
		public Welmerio_SystemManager.Language Language;
		public Welmerio_SystemStates.Scenes LastScene = Welmerio_SystemStates.Scenes.D_House;
		public Welmerio_SystemStates.Location LastLocation = Welmerio_SystemStates.Location.None;

		/// <summary>
		/// A new profile starts with four health slots and 200 current health.
		/// </summary>
		public int HealthSlots = 4;
		public float CurrentHealth = 200.0f;
		[Header("Player data")]
		public float PlayedTime = 0.0f;
		/// <summary>
		/// Holds DateTime.MinValue, the default for DateTime, until assigned.
		/// </summary>
		public DateTime LastTimeSaved;

		public int TotalDeath;
		public int TotalEnds;
		public int TotalSaves;

		public float FlahsLightCurrentEnergy = 100.0f;
		public float AmuletCurrentInsanity = 0.0f;

		public bool SkippedCutscene;
		public bool HouseBasementSubDoorIsOpen;
		public bool SubterrainForestGateIsOpen;
		public int PointingDollState;
		public bool GeneratorOneHasFuel;
		public bool GeneratorTwoHasFuel;

		[Header("Objects and Pages")]
		public List<int> CollectedPages = new List<int>();
		public List<Welmerio_ProfileObject> Objects = new List<Welmerio_ProfileObject>();
		public List<int> Orbs = new List<int>();
		public List<int> HStrings = new List<int>();
		public List<int> CutScenes = new List<int>();
		/// <summary>
		/// Saved by enum value, so reordering Welmerio_SceneEvent.EventId changes the meaning of
		/// stored data.
		/// </summary>
		public List<Welmerio_SceneEvent.EventId> EventsExcuted = new List<Welmerio_SceneEvent.EventId>();
		public List<string> MisticElementsLocked = new List<string>();
		public List<string> GuidesAndTips = new List<string>();
		public List<int> SceneEvents = new List<int>();

		[Header("Glyphs")]
		public int SelectedGlyph = 2;
		public List<Welmerio_ProfileGlyphs> Glyphs = new List<Welmerio_ProfileGlyphs>();

		[Header("Doors")]
		public List<Welmerio_ProfileDoor> GameDoors = new List<Welmerio_ProfileDoor>();

		[Header("Shelf Books")]
		public int[] ShelfBooksPosition;

		[Header("Puzzles")]
		public List<Welmerio_Puzzle.PuzzleId> SolvedPuzzles = new List<Welmerio_Puzzle.PuzzleId>();
		public List<int> HiddenImages = new List<int>();

		[Header("Painting Frames")]
		public bool WallFrame1OnTheWall = false;
		public bool WallFrame2OnTheWall = false;
		public bool WallFrame3OnTheWall = false;
		public bool WallFrame4OnTheWall = false;
		public string WallFrame1OnTheWallId = string.Empty;
		public string WallFrame2OnTheWallId = string.Empty;
		public string WallFrame3OnTheWallId = string.Empty;
		public string WallFrame4OnTheWallId = string.Empty;
		public List<string> MusicPlayed = new List<string>();

		[Header("Enemys")]
		public float BFInstantiatorMinutesPassed;
		public int TotalBlueFairyDefeated;
		public int TotalThebesDefeated;
		public int TotalMoonchildDefeated;
		/// <summary>
		/// On a new profile MoonchildAlive is true, while MoonchildStarted and ThebesDefeated are
		/// false.
		/// </summary>
		public bool MoonchildAlive = true;
		public bool MoonchildStarted = false;
		public bool ThebesDefeated = false;
		public int BlueFairyTale;
		public int BlueFairyRespawns;
		public string BlueFairyTaleLastId = string.Empty;

		public int SavePoint;
	}
}
