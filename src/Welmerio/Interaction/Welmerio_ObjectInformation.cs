/*
 * Shows a localized description when the player inspects a scene object, chosen by the Information
 * value set in the Inspector. While a collider tagged "Player" stays in this object's trigger and
 * the player faces it within 85 degrees, interact hands this component to the player's action
 * handler and sets CanShowObjInfo. Leaving the trigger, or any game state other than Playing,
 * clears that flag. ShowInformation reads the matching string from the language definition,
 * sometimes posts a one-time sound, and shows the text in one of two ways. Without CameraPosition
 * it shows a subtitle at once; with it, the camera moves to a fixed view, the player model is
 * hidden, and a back prompt later calls ExitInfoCamera to restore Playing state. Showing the text
 * can also start a scare event in the current profile once.
 */
using UnityEngine;
using System.Collections;

namespace Welmerio.Interaction
{
	/// <summary>
	/// One component per inspectable object. The fields playedSFX and isShowing live on this
	/// instance, so two objects with the same Information keep separate sound and showing flags.
	/// </summary>
	public class Welmerio_ObjectInformation : MonoBehaviour 
	{
		#region Enums
		/// <summary>
		/// Each value picks one field of Game_Interactions in ShowInformation's switch. Unity
		/// stores an enum field on a scene object as its underlying number, so inserting or
		/// reordering values here shifts the Information already saved on existing objects; new
		/// values are safest appended at the end.
		/// </summary>
		public enum InformationType
		{
			LockedDoor,
			LockedDoorBySymbol,
			NeedKeyToOpen,
			PillsMessage,
			InputJack,
			NothingUseful,
			NothingUsefulDeux,
			TheLifePuppet,
			OldPics,
			JustAChair,
			OldBooks,
			DressingTable,
			CannotPickYet,
			StillCharging,
			NeedBattery,
			NoBatteries,
			NoPagesInFile,
			HouseToBackyardQuestion,
			HouseToSubterrainQuestion,
			BackyardToHouseQuestion,
			BackyardToForestQuestion,
			BackyardToSubterrainQuestion,
			ForestToBackyardQuestion,
			ForestToSubterrainQuestion,
			SubterrainToForestQuestion,
			SubterrainToHouseQuestion,
			NoHealthStrings,
			Generators,
			OutsideWindows,
			Plants,
			MoonchildStatues,
			MoonchildStatuesDefeat,
			MoonchildStatuesRubble,
			MoonchildChains,
			GrandmaMirror,
			GrandmaGuyPainting,
			GrandmaChair,
			GrandmaBed,
			PuzzleJewelbox,
			GuestSwanLamp,
			FlowerPaintings,
			MissingPaintingFrame,
			TakePaintingFrameQuestion,
			GuestBed,
			TheChains,
			TchaikovskyPaintingFrame,
			TheCricketPainting,
			BathTheMirror,
			BathTheToilette,
			BathTheShower,
			GrandmaPaintingFrame,
			OldPaintingFrames,
			LowCorCoats,
			LockedAndWillNeverOpen,
			LowCorPaintingSea,
			OldTelephone,
			ArtRoomCentre,
			ArtRoomBoxes,
			DiningCabinet,
			DiningSwordPlace,
			DiningProj,
			LivingBookshelfLeftDoor,
			LivingBookshelfFrontDoor,
			LivingBookshelfLeftPuzzle,
			LivingBookshelfEnd,
			LivingJournalDesk,
			LivingSofas,
			OldTv,
			OldOven,
			KitchenSink,
			KitchenTable,
			KitchenBin,
			KitchenBlight,
			BasementBathtub,
			BasementSwanbox,
			BasementWashingMachine,
			BackShackDoor,
			BackPlantsandTreeLeft,
			BackTableandChairs,
			BackPlantsBlocking,
			BackGreenhouseEntrance,
			BackGreenhouseChainsFailure,
			BackCinderblocks,
			BackTheWell,
			FrontDoor, 
			FrontTheCar,
			FrontRubbletotheLeft,
			PuzzlePlant,
			GeneratorComputer,
			PileofBoxesbyComputer,
			ForestBCStatue,
			ForestLadyStatue,
			ForestRaiderStatue,
			ForestMoonchildStatue,
			ForestTellurianStatue,
			ForestBackTempleEntrance,
			TempleMainDoor,
			TempleBothContraptionShortcutDoors,
			TempleSacrificialPit,
			TempleSwordAltar,
			TempleDoorMainHallRight,
			TempleDoorMainHallLeft,
			TempleTellurianPillarBefore,
			TempleTellurianPillarAfter,
			TempleLadyPillarAfter,
			TempleElevator,
			TempleLadyStatue,
			TempleBeds,
			TempleVines,
			TempleTools,
			TempleRandomStuffintheFirstRoom,
			TempleBurningCrimsonDoor,
			TempleBurningCrimsonPillar,
			TempleBlockingChains,
			TempleSarcophagus,
			TemplePitandInscriptions,
			TempleMoonchildPillar,
			TapestryLady,
			TapestryRaider,
			TapestryUniverse,
			TapestryCrimson,
			TapestryCult,
			TapestryRitual,
			TapestryMoonchild,
			TapestrySilent,
			TapestrySleepingGod,
			TapestryBattle,
			TapestrySphinx,
			TempleChurchAltar,
			TempleSwordDoor,
			TempleBenches,
			TemplePuzzleDoorsInside,
			GrannyDeath,
			XmasBlackboard,
			DissolvedTeddyXmasCard,
			XmasTreeCorridor,
			XmasKitchenGifts,
			XmasTreeDining,
			XmasTreeLiving,
			XmasGiftsLiving,
			XmasChest,
			XmasHangedBlueFairy,
			XmasWholeTeddy,
			MomAndDad,
			TellurianStatue,
			MoonchildStatuesMainDoor,
			GoldenPots,
			BookShelvesTemple,
		}
		#endregion
		#region Public Members
		/// <summary>
		/// When set, ShowInformation asks the profile manager to activate ScareEventId, but only if
		/// the current profile's SceneEvents does not already contain that id. This makes the event
		/// fire at most once per profile.
		/// </summary>
		[Header("-- Ativar um Scare Event --")]
		public bool ActivateScareEvent;
		/// <summary>
		/// Checked against CurrentProfile.SceneEvents and passed to ActivateEvent. It is ignored
		/// unless ActivateScareEvent is true.
		/// </summary>
		public int ScareEventId;
		/// <summary>
		/// If assigned, ShowInformation switches to the Question state and moves the player camera
		/// here with a duration of 0. It also hides the player model and delays both the subtitle
		/// and the back prompt. If left null, only a subtitle is shown and gameplay continues.
		/// </summary>
		[Header("-- Camera LookAt --")]
		public Transform CameraPosition;
		/// <summary>
		/// Replaces whatever text was found with "..." after the empty-text check. The object
		/// therefore still needs a non-empty localized line to show anything. "..." is 3 characters
		/// long, so it always gets the 3 second display time.
		/// </summary>
		public bool EmptyText;
		/// <summary>
		/// Passed with DOF_Aperture to the player camera's SetDOFSettings, and only in the
		/// CameraPosition branch when a player camera instance exists.
		/// </summary>
		public float DOF_Distance;
		/// <summary>
		/// Second argument of SetDOFSettings. It has no effect when CameraPosition is null.
		/// </summary>
		public float DOF_Aperture;
		#endregion
		#region Private Members
		/// <summary>
		/// Guards ShowInformation and OnTriggerStay. Within this class, the only write is in
		/// showMessageDelay, which sets it to false 1.5 seconds after the coroutine starts.
		/// </summary>
		private bool isShowing;
		/// <summary>
		/// Cached in Start. isPlayerFacingObject returns false while it is still null, so an object
		/// cannot be inspected before its Start has run.
		/// </summary>
		private Transform infoTransform;
		/// <summary>
		/// Public although listed under private members, so it appears in the Inspector. It selects
		/// both the localized string and any special rule, such as a sound or an early return.
		/// </summary>
		public InformationType Information;
		/// <summary>
		/// One flag shared by all cases that post a sound. Each object has a single Information
		/// value, so in practice it makes that object's sound play only the first time its text is
		/// built. It is not stored in the profile.
		/// </summary>
		private bool playedSFX;
		#endregion
		
		// --------------------------------
		// INITIALIZATION
		// --------------------------------
		void Start()
		{
			// Caches the transform used as the target point in the facing test.
			this.infoTransform = this.transform;
		}
		
		
		// --------------------------------
		// SHOW INFO
		// --------------------------------
		public void ShowInformation ()
		{
			// Returns immediately while an earlier showing is still marked active, before any
			// string is looked up or any sound posted.
			if(this.isShowing)
				return;

			// Stays empty for any Information value without a case below, which makes the length
			// check further down return without showing anything.
			string currentMessage = string.Empty;

			// Once the profile records SubterrainForestGateIsOpen, the back temple entrance gives
			// no text at all. This also skips the camera change and the scare event. The profile
			// is only dereferenced for this one Information value, because && stops early.
			if(this.Information == InformationType.ForestBackTempleEntrance && System.Welmerio_ProfileManager.Instance.CurrentProfile.SubterrainForestGateIsOpen)
				return;

			// Maps each enum value to the field of the same name in the current language's
			// Game_Interactions. A new value needs a matching field there and a case here, or it
			// silently shows nothing. A few cases also post a Wwise event on the player's
			// GameObject the first time they run.
			switch (this.Information)
			{
				case InformationType.LockedDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedDoor;
					break;
				case InformationType.LockedDoorBySymbol:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedDoorBySymbol;
					break;
				case InformationType.NeedKeyToOpen:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NeedKeyToOpen;
					break;
				case InformationType.PillsMessage:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PillsMessage;
					break;
				case InformationType.InputJack:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.InputJack;
					break;
				case InformationType.NothingUseful:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NothingUseful;
					break;
				case InformationType.NothingUsefulDeux:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NothingUsefulDeux;
					break;
				case InformationType.TheLifePuppet:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TheLifePuppet;
					break;
				case InformationType.OldPics:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldPics;
					break;
				case InformationType.JustAChair:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.JustAChair;
					break;
				case InformationType.OldBooks:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldBooks;
					break;
				case InformationType.DressingTable:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DressingTable;
					break;
				case InformationType.CannotPickYet:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.CannotPickYet;
					break;
				case InformationType.StillCharging:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.StillCharging;
					break;
				case InformationType.NeedBattery:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NeedBattery;
					break;
				case InformationType.NoBatteries:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NoBatteries;
					break;
				case InformationType.NoPagesInFile:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NoPagesInFile;
					break;
				case InformationType.HouseToBackyardQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.HouseToBackyardQuestion;
					break;
				case InformationType.HouseToSubterrainQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.HouseToSubterrainQuestion;
					break;
				case InformationType.BackyardToHouseQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToHouseQuestion;
					break;
				case InformationType.BackyardToForestQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToForestQuestion;
					break;
				case InformationType.BackyardToSubterrainQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToSubterrainQuestion;
					break;
				case InformationType.ForestToBackyardQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestToBackyardQuestion;
					break;
				case InformationType.ForestToSubterrainQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestToSubterrainQuestion;
					break;
				case InformationType.SubterrainToForestQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToForestQuestion;
					break;
				case InformationType.SubterrainToHouseQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToHouseQuestion;
					break;
				case InformationType.NoHealthStrings:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NoHealthStrings;
					break;
				case InformationType.Generators:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.Generators;
					break;
				case InformationType.OutsideWindows:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OutsideWindows;
					break;
				case InformationType.Plants:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.Plants;
					break;
				case InformationType.MoonchildStatues:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MoonchildStatues;
					break;
				case InformationType.MoonchildStatuesDefeat:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MoonchildStatuesDefeat;
					break;
				case InformationType.MoonchildStatuesRubble:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MoonchildStatuesRubble;
					break;
				case InformationType.MoonchildChains:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MoonchildChains;
					break;
				case InformationType.GrandmaMirror:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrandmaMirror;
					break;
				case InformationType.GrandmaGuyPainting:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrandmaGuyPainting;
					break;
				case InformationType.GrandmaChair:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrandmaChair;
					break;
				case InformationType.GrandmaBed:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrandmaBed;
					break;
				case InformationType.PuzzleJewelbox:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PuzzleJewelbox;
					break;
				case InformationType.GuestSwanLamp:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GuestSwanLamp;
					break;
				case InformationType.FlowerPaintings:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.FlowerPaintings;
					break;
				case InformationType.MissingPaintingFrame:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MissingPaintingFrame;
					break;
				case InformationType.TakePaintingFrameQuestion:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TakePaintingFrameQuestion;
					break;
				case InformationType.GuestBed:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GuestBed;
					break;
				case InformationType.TheChains:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TheChains;
					break;
				case InformationType.TchaikovskyPaintingFrame:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TchaikovskyPaintingFrame;
					break;
				case InformationType.TheCricketPainting:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TheCricketPainting;
					break;
				case InformationType.BathTheMirror:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BathTheMirror;
					break;
				case InformationType.BathTheToilette:
					// Besides reading the text, this case posts a voice event once, guarded by
					// playedSFX.
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BathTheToilette;
					// playedSFX is set before posting so the sound fires once even if
					// ShowInformation is called many times. The sound is posted before the later
					// empty-text and XmasBlackboard checks, so it can play even when no text ends
					// up shown.
					if(!this.playedSFX)
					{
						this.playedSFX = true;
						AkSoundEngine.PostEvent("play_vx_alex_wild_blood", Player.Welmerio_PlayerControl.Instance.gameObject);	
					}
					break;
				case InformationType.BathTheShower:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BathTheShower;
					break;
				case InformationType.GrandmaPaintingFrame:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrandmaPaintingFrame;
					break;
				case InformationType.OldPaintingFrames:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldPaintingFrames;
					break;
				case InformationType.LowCorCoats:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LowCorCoats;
					break;
				case InformationType.LockedAndWillNeverOpen:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedAndWillNeverOpen;
					break;
				case InformationType.LowCorPaintingSea:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LowCorPaintingSea;
					break;
				case InformationType.OldTelephone:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldTelephone;
					break;
				case InformationType.ArtRoomCentre:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ArtRoomCentre;
					break;
				case InformationType.ArtRoomBoxes:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ArtRoomBoxes;
					break;
				case InformationType.DiningCabinet:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DiningCabinet;
					break;
				case InformationType.DiningProj:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DiningProj;
					break;
				case InformationType.DiningSwordPlace:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DiningSwordPlace;
					break;
				case InformationType.LivingBookshelfLeftDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingBookshelfLeftDoor;
					break;
				case InformationType.LivingBookshelfFrontDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingBookshelfFrontDoor;
					break;
				case InformationType.LivingBookshelfLeftPuzzle:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingBookshelfLeftPuzzle;
					break;
				case InformationType.LivingBookshelfEnd:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingBookshelfEnd;
					break;
				case InformationType.LivingJournalDesk:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingJournalDesk;
					break;
				case InformationType.LivingSofas:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingSofas;
					break;
				case InformationType.OldTv:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldTv;
					break;
				case InformationType.OldOven:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.OldOven;
					break;
				case InformationType.KitchenSink:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.KitchenSink;
					break;
				case InformationType.KitchenTable:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.KitchenTable;
					break;
				case InformationType.KitchenBin:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.KitchenBin;
					break;
				case InformationType.KitchenBlight:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.KitchenBlight;
					break;
				case InformationType.BasementBathtub:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BasementBathtub;
					break;
				case InformationType.BasementSwanbox:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BasementSwanbox;
					break;
				case InformationType.BasementWashingMachine:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BasementWashingMachine;
					break;
				case InformationType.BackShackDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackShackDoor;
					break;
				case InformationType.BackPlantsandTreeLeft:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackPlantsandTreeLeft;
					break;
				case InformationType.BackTableandChairs:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackTableandChairs;
					break;
				case InformationType.BackPlantsBlocking:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackPlantsBlocking;
					break;
				case InformationType.BackGreenhouseEntrance:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackGreenhouseEntrance;
					break;
				case InformationType.BackGreenhouseChainsFailure:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackGreenhouseChainsFailure;
					break;
				case InformationType.BackCinderblocks:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackCinderblocks;
					break;
				case InformationType.BackTheWell:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackTheWell;
					break;
				case InformationType.FrontDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.FrontDoor;
					break;
				case InformationType.FrontTheCar:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.FrontTheCar;
					// Same once-only sound rule as the bathroom toilet case, with a different
					// Wwise event name.
					if(!this.playedSFX)
					{
						this.playedSFX = true;
						AkSoundEngine.PostEvent("play_vx_0000043008", Player.Welmerio_PlayerControl.Instance.gameObject);	
					}
					break;
				case InformationType.FrontRubbletotheLeft:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.FrontRubbletotheLeft;
					break;
				case InformationType.PuzzlePlant:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PuzzlePlant;
					break;
				case InformationType.GeneratorComputer:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GeneratorComputer;
					break;
				case InformationType.PileofBoxesbyComputer:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PileofBoxesbyComputer;
					break;
				case InformationType.ForestBCStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestBCStatue;
					break;
				case InformationType.ForestLadyStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestLadyStatue;
					break;
				case InformationType.ForestRaiderStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestRaiderStatue;
					break;
				case InformationType.ForestMoonchildStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestMoonchildStatue;
					break;
				case InformationType.ForestTellurianStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestTellurianStatue;
					break;
				case InformationType.ForestBackTempleEntrance:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestBackTempleEntrance;
					break;
				case InformationType.TempleMainDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleMainDoor;
					break;
				case InformationType.TempleBothContraptionShortcutDoors:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBothContraptionShortcutDoors;
					break;
				case InformationType.TempleSacrificialPit:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleSacrificialPit;
					break;
				case InformationType.TempleSwordAltar:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleSwordAltar;
					break;
				case InformationType.TempleDoorMainHallRight:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleDoorMainHallRight;
					break;
				case InformationType.TempleDoorMainHallLeft:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleDoorMainHallLeft;
					break;
				case InformationType.TempleTellurianPillarBefore:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleTellurianPillarBefore;
					break;
				case InformationType.TempleTellurianPillarAfter:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleTellurianPillarAfter;
					break;
				case InformationType.TempleLadyPillarAfter:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleLadyPillarAfter;
					break;
				case InformationType.TempleElevator:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleElevator;
					break;
				case InformationType.TempleLadyStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleLadyStatue;
					break;
				case InformationType.TempleBeds:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBeds;
					break;
				case InformationType.TempleVines:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleVines;
					break;
				case InformationType.TempleTools:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleTools;
					break;
				case InformationType.TempleRandomStuffintheFirstRoom:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleRandomStuffintheFirstRoom;
					break;
				case InformationType.TempleBurningCrimsonDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBurningCrimsonDoor;
					break;
				case InformationType.TempleBurningCrimsonPillar:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBurningCrimsonPillar;
					break;
				case InformationType.TempleBlockingChains:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBlockingChains;
					break;
				case InformationType.TempleSarcophagus:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleSarcophagus;
					break;
				case InformationType.TemplePitandInscriptions:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TemplePitandInscriptions;
					break;
				case InformationType.TempleMoonchildPillar:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleMoonchildPillar;
					break;
				case InformationType.TapestryLady:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryLady;
					break;
				case InformationType.TapestryRaider:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryRaider;
					break;
				case InformationType.TapestryUniverse:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryUniverse;
					break;
				case InformationType.TapestryCrimson:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryCrimson;
					break;
				case InformationType.TapestryCult:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryCult;
					break;
				case InformationType.TapestryRitual:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryRitual;
					break;
				case InformationType.TapestryMoonchild:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryMoonchild;
					break;
				case InformationType.TapestrySilent:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestrySilent;
					break;
				case InformationType.TapestrySleepingGod:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestrySleepingGod;
					break;
				case InformationType.TapestryBattle:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestryBattle;
					break;
				case InformationType.TapestrySphinx:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TapestrySphinx;
					break;
				case InformationType.TempleChurchAltar:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleChurchAltar;
					break;
				// The death text comes with its own once-only voice event, guarded by the shared
				// playedSFX flag.
				case InformationType.GrannyDeath:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GrannyDeath;
					if(!this.playedSFX)
					{
						this.playedSFX = true;
						AkSoundEngine.PostEvent("play_vx_0000042240", Player.Welmerio_PlayerControl.Instance.gameObject);	
					}
					break;
				case InformationType.TempleSwordDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleSwordDoor;
					break;
				case InformationType.TempleBenches:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleBenches;
					break;
				case InformationType.TemplePuzzleDoorsInside:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TemplePuzzleDoorsInside;
					break;
				case InformationType.XmasBlackboard:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasBlackboard;
					// This sound is posted inside the switch, before the puzzle check that may
					// suppress the blackboard text. On the first look after the puzzle is solved,
					// the sound can still play although no subtitle appears.
					if(!this.playedSFX)
					{
						this.playedSFX = true;
						AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Player.Welmerio_PlayerControl.Instance.gameObject);	
					}
					break;
				case InformationType.DissolvedTeddyXmasCard:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DissolvedTeddyXmasCard;
					break;
				case InformationType.XmasTreeCorridor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasTreeCorridor;
					break;
				case InformationType.XmasKitchenGifts:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasKitchenGifts;
					break;
				case InformationType.XmasTreeDining:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasTreeDining;
					break;
				case InformationType.XmasTreeLiving:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasTreeLiving;
					break;
				case InformationType.XmasGiftsLiving:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasGiftsLiving;
					break;
				case InformationType.XmasChest:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasChest;
					break;
				case InformationType.XmasHangedBlueFairy:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasHangedBlueFairy;
					break;
				case InformationType.XmasWholeTeddy:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.XmasWholeTeddy;
					break;
				// The enum value is MomAndDad but the language field is spelled MomandDad, so
				// renaming either one means updating this line by hand.
				case InformationType.MomAndDad:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MomandDad;
					break;
				case InformationType.TellurianStatue:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TellurianStatue;
					break;
				case InformationType.MoonchildStatuesMainDoor:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MoonchildStatuesMainDoor;
					break;
				case InformationType.GoldenPots:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GoldenPots;
					break;
				case InformationType.BookShelvesTemple:
					currentMessage = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BookShelvesTemple;
					break;
			}

			// After the XmasDissolveTeddyBear puzzle is solved, the blackboard shows no text, no
			// camera view and no scare event. Because this check runs after the switch, it does
			// not stop that case's sound.
			if (this.Information == InformationType.XmasBlackboard && System.Welmerio_ProfileManager.Instance.IsPuzzleSolved(Puzzles.Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear))
				return;
				
			// Missing or blank localized strings stop here, so an object with no text for the
			// current language does nothing visible. This happens before EmptyText is applied, so
			// "..." never replaces a missing string.
			if (currentMessage == null || currentMessage.Length < 1)
				return;
			
			if(this.EmptyText == true)
				currentMessage = "...";
			
			// The initial 2 is always overwritten below. The display time is really chosen only by
			// text length.
			float showTime = 2f;
			
			// Longer text stays on screen longer. A 21-character message gets 5 seconds, while a
			// message of exactly 20 characters, or the 3-character "...", gets 3 seconds.
			if(currentMessage.Length > 20)
			{
				showTime = 5f;
			} else {
				showTime = 3f;
			}

			// Chooses between a staged camera view and a plain subtitle.
			if(this.CameraPosition != null)
			{
				// If no player camera exists, the state, camera, depth of field and player
				// visibility are left unchanged and no back button is scheduled. The delayed
				// subtitle below still runs.
				if(Player.Welmerio_PlayerCamera.Instance != null)
				{
					// Setting the Question state first means interact, called from OnTriggerStay,
					// sees a non-Playing state on the next physics steps. It then clears
					// CanShowObjInfo while the view is open.
					System.Welmerio_SystemStates.Instance.SetState(System.Welmerio_SystemStates.GameState.Question);

					// A duration of 0 makes the move instant. The subtitle is delayed by half a
					// second in showMessageDelay.
					Player.Welmerio_PlayerCamera.Instance.GoToPosition(this.CameraPosition, 0f);
					Player.Welmerio_PlayerCamera.Instance.SetDOFSettings(this.DOF_Distance, this.DOF_Aperture);
					// The player model is hidden for the staged view. ExitInfoCamera turns it back
					// on.
					Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
					// The back button appears one second later. This is the only exit from the
					// Question state set above that is shown here.
					StartCoroutine(this.showBackButton());
				}

					// Runs whenever CameraPosition is set, with or without a player camera.
					// Besides showing the text after 0.5 seconds, this coroutine is what clears
					// isShowing afterwards.
					StartCoroutine(this.showMessageDelay(currentMessage, showTime));
			}
			else
			{
				// The plain path shows the subtitle immediately and starts no coroutine, so
				// isShowing is not touched here.
				IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(currentMessage, showTime);
			}


				
			// Activate a scare event?
			if(this.ActivateScareEvent && System.Welmerio_ProfileManager.Instance != null && System.Welmerio_ProfileManager.Instance.CurrentProfile != null)
			{
				// SceneEvents is checked first so that looking at the object again does not
				// restart an event already in the profile. The surrounding condition skips this
				// entirely when no profile manager or current profile exists.
				if(!System.Welmerio_ProfileManager.Instance.CurrentProfile.SceneEvents.Contains(this.ScareEventId))
					System.Welmerio_ProfileManager.Instance.ActivateEvent(this.ScareEventId);	
			}
			
		}

		// --------------------------------
		// EXIT INFO CAMERA
		// --------------------------------
		public void ExitInfoCamera ()
		{
			// Reached through the back-only prompt, which is given this method's name as a string
			// in showBackButton; renaming the method means updating that string. It returns to the
			// Playing state so interact can set CanShowObjInfo again.
			System.Welmerio_SystemStates.Instance.SetPlayingState();
			// Undoes the RenderPlayerOnOff(false) from the camera branch of ShowInformation.
			Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			// Removes the subtitle even if its display time has not run out, so text does not
			// linger after leaving the view.
			IGUI.Welmerio_HelperMessage.Instance.KillAllMessages();
		}


		// --------------------------------
		// SHOW SUBTITLE
		// --------------------------------
		IEnumerator showMessageDelay (string text, float time)
		{
			// The half-second wait separates the subtitle from the camera move and back prompt
			// started in the same frame.
			yield return new WaitForSeconds(0.5f);
			
			// Uses the display time that ShowInformation chose from the text length, either 3 or 5
			// seconds.
			IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(text, time);
			
			// after 1 second you can interact again
			yield return new WaitForSeconds(1f);
			
			// Cleared 1.5 seconds after the coroutine starts, well before a 3 or 5 second subtitle
			// ends. Interaction can therefore resume while text is still on screen.
			this.isShowing = false;
		}



		/// <summary>
		/// Waits one second, then shows a prompt with only a back option. The prompt is told to
		/// call ExitInfoCamera on this object's GameObject.
		/// </summary>
		IEnumerator showBackButton()
		{
			yield return new WaitForSeconds(1f);
			// The target is passed as a GameObject plus a method name, so the method must stay on
			// a component of this GameObject under exactly this name.
			IGUI.Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject,"ExitInfoCamera");
		}
		
		// --------------------------------
		// FACING OBJECT
		// --------------------------------
		private bool isPlayerFacingObject ()
		{
			// Facing test used by interact; each missing reference makes it return false instead
			// of throwing. The angle is measured between the player's forward vector and the
			// vector from the player to this object's position. Height differences count too, so
			// an object far above or below can fail even when it is straight ahead on the ground
			// plane.
			if(Player.Welmerio_PlayerControl.Instance == null) return false;
			if(Player.Welmerio_PlayerControl.Instance.PComponents == null) return false;
			if(Player.Welmerio_PlayerControl.Instance.PComponents.PTransform == null) return false;
			// infoTransform is set in Start, so this also covers calls made before Start.
			if(this.infoTransform == null) return false;
			
			// get the direction from the player to this object
			Vector3 dir = this.infoTransform.position - Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			// calculate the angle between the player and the object
			float angle = Vector3.Angle(dir, Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			
			// The limit is strict and measured in degrees. An object straight ahead gives 0 and
			// passes, one at 84 degrees passes, and one directly to the side, at 90, fails.
			if(angle < 85f)
			{
				// Player is facing the object
				return true;
			}
			
			// Objects behind or beside the player fall through to false, which makes interact
			// clear CanShowObjInfo.
			return false;
		}
		
		
		
		// --------------------------------
		// TRIGGERS
		// --------------------------------
		void OnTriggerStay (Collider col)
		{
			// Runs on each physics step while the player's collider stays in this trigger. The
			// pickup flags are checked so that a pickable object the player is near or holding
			// takes priority over this description.
			if(col.tag == "Player")
			{
				// player is over the object
				if(!this.isShowing && !Player.Welmerio_PlayerControl.Instance.PStates.CanPickup && !Player.Welmerio_PlayerControl.Instance.PStates.IsPickingObject)
					this.interact();
			}
		}
		
		/// <summary>
		/// Called every physics step while the player is inside the trigger, so CanShowObjInfo
		/// follows the player's facing continuously instead of being set once on entry.
		/// </summary>
		void interact ()
		{
			// Any state other than Playing, such as the Question state set by ShowInformation,
			// turns the flag off and skips the facing test.
			if(System.Welmerio_SystemStates.Instance.CurrentState != System.Welmerio_SystemStates.GameState.Playing)
			{
				Player.Welmerio_PlayerControl.Instance.PStates.CanShowObjInfo = false;
				return;
			}
			
			// Only when facing does this object register itself. With several overlapping
			// triggers, the last one to run in a step sets the reference the player action holds.
			if(this.isPlayerFacingObject())
			{
				// Set the object information
				Player.Welmerio_PlayerControl.Instance.PActions.SetObjectInformation(this);
				// Set together with the reference above so the player side has both the permission
				// and the object to use.
				Player.Welmerio_PlayerControl.Instance.PStates.CanShowObjInfo = true;
			}
			else
			{
				// turn off the lock
				Player.Welmerio_PlayerControl.Instance.PStates.CanShowObjInfo = false;
			}
		}
		
		/// <summary>
		/// Leaving the trigger clears the flag. The object reference passed to SetObjectInformation
		/// is not cleared here; only the flag changes.
		/// </summary>
		void OnTriggerExit (Collider col)
		{
			// Colliders with any other tag are ignored, just as in OnTriggerStay.
			if(col.tag == "Player")
			{
				// turn off the lock
				Player.Welmerio_PlayerControl.Instance.PStates.CanShowObjInfo = false;
			}
		}
	}
}
