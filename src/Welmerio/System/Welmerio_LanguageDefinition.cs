/*
 * Holds all player-facing text for one language as a tree of plain public fields. The root carries
 * a Language tag and nine references, one for each text group: menus, instructions, interactions,
 * object names, glyph names, tips, inventory pages, voice-over subtitles and hidden messages.
 * Readers walk the tree directly, as Welmerio_Localizator does when it reads Game_Tips.CombatTip
 * through Welmerio_SystemManager's LanguageDefinition. Nothing here loads or checks the fields.
 * The group references start null and many strings have no initializer, so an instance must be
 * filled before such reads.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Welmerio.System
{
	[Serializable]
	[Obfuscation( Exclude = false)]
	public class Welmerio_LanguageDefinition
	{
		/// <summary>
		/// Language tag of the whole definition, "EN" on a new instance; it is separate from
		/// GameOptions.Language, which is only a label.
		/// </summary>
		public string Language = "EN";

		/// <summary>
		/// Menu, option and prompt labels. Their initial values mix languages, and fields without
		/// an initializer stay null until a full definition replaces them.
		/// </summary>
		public class GameOptions
		{
			//Save and loading
			public string Daily = "Diário";
			public string Page = "Página";
			public string Extras = "Extras";
			public string Objects = "Objects";
			public string Select = "Select";
			public string Use = "Use";
			public string Inspect = "Inspect";
			public string Press = "Press";
			public string Hold = "Hold";
			public string Save = "Salvar";
			public string Saving = "Salvando...";
			public string Loading = "Carregando...";
			public string Create = "Criar";
			public string Back = "Voltar";
			public string Skip = "Pular";
			/// <summary>
			/// OverwriteSave and NoData start as empty strings rather than null, unlike the
			/// uninitialized fields further down, so reading them on a new instance never gives
			/// null.
			/// </summary>
			public string OverwriteSave = string.Empty;
			public string NoData = string.Empty;
			//Pause Menu
			public string Options = "Opções";
			public string Credits = "Creditos";
			public string Exit = "Sair";
			//Main Menu
			public string NewGame = "Novo Jogo";
			public string Continue = "Continuar";
			public string LastCheckPoint = "Reiniciar último checkpoint";
			public string Inventory = "Inventário";
			//Language
			public string General = "General";
			public string Video = "Video";
			public string Graphics = "Graphics";
			public string Controls = "Controls";
			/// <summary>
			/// VoiceLanguage and SubtitleLanguage have no initializer and are null until assigned,
			/// so callers that format or measure them must allow for that.
			/// </summary>
			public string VoiceLanguage;
			public string SubtitleLanguage;
			//Options 
			public string LanguageOptions = "Opções de Idioma";
			/// <summary>
			/// Label for the language option, not the root Language tag.
			/// </summary>
			public string Language = "Idioma";
			/// <summary>
			/// Display names of the selectable languages; they hold no language code themselves.
			/// </summary>
			public string LanguageBR = "Português do Brasil";
			public string LanguageEN = "Inglês";
			public string LanguageSE = "Sueco";
			public string LanguageES = "Espanol";
			//Graphic Options
			public string GraphicOptions = "Opções Gráficas";
			public string GraphicQuallity = "Qualidade";
			public string GraphicQuallityLow = "Baixa";
			public string GraphicQuallityMedium = "Média";
			public string GraphicQuallityHigh = "Alta";
			public string GraphicQuallityUltra = "Ultra";
			public string AudioOptions = "Opções de Áudio";
			public string AudioMusicVolum = "Volume das Músicas";
			public string AudioFXVolum = "Volume dos Efeitos";
			public string MotionBlur = "Desfoque de movimento";
			public string NoiseAndGrain = "Ruido";
			public string AmbientOcclusion = "Oclusão de ambiente";
			public string DepthOfField = "Profundidade de campo";
			public string Bloom = "Bloom";
			/// <summary>
			/// The text names SMAA quality steps from Low to Ultra, one per field in the order 2x,
			/// 4x, 8x, 16x.
			/// </summary>
			public string Antialiasing2x = "SMAA Low";
			public string Antialiasing4x = "SMAA Medium";
			public string Antialiasing8x = "SMAA High";
			public string Antialiasing16x = "SMAA Ultra";
			public string AntialiasingOff = "Desligado";
			public string VolumetricLight = "Luz volumétrica";
			public string ToGoBack = "para voltar";
			//Contros options
			public string Forward = "Próximo";
			public string Backward = "Anterior";
			public string Brightness = "Brilho";
			/// <summary>
			/// Abbreviated labels for horizontal and vertical camera sensitivity.
			/// </summary>
			public string HorizontalCameraSens = "Hor";
			public string VerticalCameraSens = "Vert";
			public string Sound = "Som";
			/// <summary>
			/// From here to the end of GameOptions, except for the two confirmation prompts, every
			/// field is null until a definition supplies it.
			/// </summary>
			public string ShowSubtitles;
			public string SubtitleSize;
			public string DialogueVolume;
			public string MusicVolume;
			public string ScreenResolution;
			public string VSync;
			public string AdvancedOptions;
			public string VolumetricFog;
			public string HDR;
			public string Shadows;
			public string TextureResolution;
			public string ShadowResolution;
			public string Antialiasing;
			public string Resolution;
			public string AdjustBrightness;
			public string Yes;
			public string No;
			public string On;
			public string Off;
			public string Small;
			public string Normal;
			public string Large;
			public string Change;
			public string InvertHorizontal;
			public string InvertVertical;
			//Controls rebind
			public string CtrlMoviment;
			public string CtrlInventory;
			public string CtrlInteract;
			public string CtrlSymbol;
			public string CtrlRun;
			public string CtrlFlashlight;
			public string CtrlAmulet;
			public string CtrlCamera;
			public string CtrlFastSymbol;
			public string CtrlNextSymbol;
			public string CtrlPrevSymbol;
			public string CtrlCancel;
			public string CtrlPause;
			public string CtrlHeal;
			//StandbyScene
			public string GameBy;
			public string Presents;
			public string GameSaved;
			//Messages
			public string SaveGameConfirm = "Deseja salvar o seu progresso agora?";
			public string NewGameConfirm = "Are you sure you want to start a New Game? You will loose all the previous save data";
		}

		/// <summary>
		/// Inventory page texts as Welmerio_Text entries; the array is null until assigned, and
		/// whoever fills it sets its length.
		/// </summary>
		public class InventoryPages
		{
			public Welmerio_Text[] Pages;
		}

		/// <summary>
		/// Subtitle lines for voice-over, held as Welmerio_Text entries.
		/// </summary>
		public class VoiceOver
		{
			/// <summary>
			/// Null until assigned, like the other Welmerio_Text arrays here.
			/// </summary>
			public Welmerio_Text[] Subtitles;
		}

		/// <summary>
		/// Tip texts. The tips up to HealTip are null by default, while those from GazeTip on start
		/// empty, so code reading the early ones on a new instance must handle null.
		/// </summary>
		public class GameTips
		{
			public string TheStrandTip;
			public string AmuletTip;
			public string BatteriesTip;
			public string ExplorationTip;
			public string GlyphsTip;
			/// <summary>
			/// Shown by Welmerio_Localizator the first time the player enters the main corridor.
			/// </summary>
			public string CombatTip;
			public string BlueFairyTip;
			public string ListenTip;
			public string HealTip;
			public string GazeTip = string.Empty;
			public string BurningTip = string.Empty;
			public string GeneratorTip = string.Empty;
			public string SorryTip = string.Empty;
			public string SphinxTip = string.Empty;
			public string AllTip = string.Empty;
			public string SorryTipDeux = string.Empty;
			public string DoomedTip = string.Empty;
			public string DoomedTipTwo = string.Empty;
			public string DoomerTipThree = string.Empty;
			public string ProfileTip = string.Empty;
			public string HopeTip = string.Empty;
			public string UnTip = string.Empty;
			/// <summary>
			/// Sixteen numbered progression entries, ProgressionI through ProgressionXVI, each
			/// starting empty.
			/// </summary>
			public string ProgressionI = string.Empty;
			public string ProgressionII = string.Empty;
			public string ProgressionIII = string.Empty;
			public string ProgressionIV = string.Empty;
			public string ProgressionV = string.Empty;
			public string ProgressionVI = string.Empty;
			public string ProgressionVII = string.Empty;
			public string ProgressionVIII = string.Empty;
			public string ProgressionIX = string.Empty;
			public string ProgressionX = string.Empty;
			public string ProgressionXI = string.Empty;
			public string ProgressionXII = string.Empty;
			public string ProgressionXIII = string.Empty;
			public string ProgressionXIV = string.Empty;
			public string ProgressionXV = string.Empty;
			public string ProgressionXVI = string.Empty;
			public string SaveGame = string.Empty;
			public string TellurianMoonTip = string.Empty;
			public string MoonchildBanished = string.Empty;
			public string HouseBeckons = string.Empty;
			/// <summary>
			/// Fixed at three entries, each starting empty; an index past 2 throws unless a longer
			/// array has been assigned in its place.
			/// </summary>
			public string[] LoadingTips = new string[3] {string.Empty, string.Empty, string.Empty };
		}

		/// <summary>
		/// Control hint texts; each has an inline default except ChargerRemoval, which is null.
		/// </summary>
		public class GameInstructions
		{
			public string ChargerRemoval;
			public string Movement = "Para movimentar o Alexander.";
			public string FlashLigth = "Para ligar a lanterna.";
			public string Amulet = "Para ligar o amuleto.";
			public string Symbol = "para selecionar o símbolo do amuleto";
			public string Inventory = "para abrir o inventário.";
			public string Interact = "para interagir com os objetos.";
			public string DemoInfo = "Demo, Bugs";
			public string CantUseItRightNow = "Ainda não posso usar este item";
			public string FlashlightZoom = "para dar zoom com a lanterna";
			public string Run = "para correr";
			public string NextPrevGlyph = "Para trocar rapidamente os glyphs";
			public string Healing = "Para curar o Alexander";
		}

		/// <summary>
		/// Examine and prompt texts for objects, doors and places; every field in this group is
		/// null until assigned.
		/// </summary>
		public class GameInteractions
		{
			public string LockedDoor;
			public string LockedDoorBySymbol;
			public string NeedKeyToOpen;
			public string PillsMessage;
			public string InputJack;
			public string NothingUseful;
			public string NothingUsefulDeux;
			public string TheLifePuppet;
			public string OldPics;
			public string JustAChair;
			public string OldBooks;
			public string DressingTable;
			public string CannotPickYet;
			public string StillCharging;
			public string NeedBattery;
			public string NoBatteries;
			public string NoPagesInFile;
			/// <summary>
			/// Question texts, one for each ordered pair of areas named in the field, so
			/// HouseToBackyard and BackyardToHouse are separate entries.
			/// </summary>
			public string HouseToBackyardQuestion;
			public string HouseToSubterrainQuestion;
			public string BackyardToHouseQuestion;
			public string BackyardToForestQuestion;
			public string BackyardToSubterrainQuestion;
			public string ForestToBackyardQuestion;
			public string ForestToSubterrainQuestion;
			public string SubterrainToForestQuestion;
			public string SubterrainToHouseQuestion;
			public string NoHealthStrings;
			public string Generators;
			public string OutsideWindows;
			public string Plants;
			public string MoonchildStatues;
			public string MoonchildStatuesDefeat;
			public string MoonchildStatuesRubble;
			public string MoonchildChains;
			public string GrandmaMirror;
			public string GrandmaGuyPainting;
			public string GrandmaChair;
			public string GrandmaBed;
			public string PuzzleJewelbox;
			public string GuestSwanLamp;
			public string FlowerPaintings;
			public string MissingPaintingFrame;
			public string TakePaintingFrameQuestion;
			public string GuestBed;
			public string TheChains;
			public string TchaikovskyPaintingFrame;
			public string TheCricketPainting;
			public string BathTheMirror;
			public string BathTheToilette;
			public string BathTheShower;
			public string GrandmaPaintingFrame;
			public string OldPaintingFrames;
			public string LowCorCoats;
			public string LockedAndWillNeverOpen;
			public string LowCorPaintingSea;
			public string OldTelephone;
			public string ArtRoomCentre;
			public string ArtRoomBoxes;
			public string DiningCabinet;
			public string DiningSwordPlace;
			public string DiningProj;
			public string LivingBookshelfLeftDoor;
			public string LivingBookshelfFrontDoor;
			public string LivingBookshelfLeftPuzzle;
			public string LivingBookshelfEnd;
			public string LivingJournalDesk;
			public string LivingSofas;
			public string OldTv;
			public string OldOven;
			public string KitchenSink;
			public string KitchenTable;
			public string KitchenBin;
			public string KitchenBlight;
			public string BasementBathtub;
			public string BasementSwanbox;
			public string BasementWashingMachine;
			public string BackShackDoor;
			public string BackPlantsandTreeLeft;
			public string BackTableandChairs;
			public string BackPlantsBlocking;
			public string BackGreenhouseEntrance;
			public string BackGreenhouseChainsFailure;
			public string BackCinderblocks;
			public string BackTheWell;
			public string FrontDoor;
			public string FrontTheCar;
			public string FrontRubbletotheLeft;
			public string PuzzlePlant;
			public string GeneratorComputer;
			public string PileofBoxesbyComputer;
			public string ForestBCStatue;
			public string ForestLadyStatue;
			public string ForestRaiderStatue;
			public string ForestMoonchildStatue;
			public string ForestTellurianStatue;
			public string ForestBackTempleEntrance;
			public string TempleMainDoor;
			public string TempleBothContraptionShortcutDoors;
			public string TempleSacrificialPit;
			public string TempleSwordAltar;
			public string TempleDoorMainHallRight;
			public string TempleDoorMainHallLeft;
			public string TempleTellurianPillarBefore;
			public string TempleTellurianPillarAfter;
			public string TempleLadyPillarAfter;
			public string TempleElevator;
			public string TempleLadyStatue;
			public string TempleBeds;
			public string TempleVines;
			public string TempleTools;
			public string TempleRandomStuffintheFirstRoom;
			public string TempleBurningCrimsonDoor;
			public string TempleBurningCrimsonPillar;
			public string TempleBlockingChains;
			public string TempleSarcophagus;
			public string TemplePitandInscriptions;
			public string TempleMoonchildPillar;
			public string TapestryLady;
			public string TapestryRaider;
			public string TapestryUniverse;
			public string TapestryCrimson;
			public string TapestryCult;
			public string TapestryRitual;
			public string TapestryMoonchild;
			public string TapestrySilent;
			public string TapestrySleepingGod;
			public string TapestryBattle;
			public string TapestrySphinx;
			public string TempleMainDoorIdols;
			public string TempleChurchAltar;
			public string TemplePuzzleDoorsPower;
			public string TempleSwordDoor;
			public string TempleBenches;
			public string TemplePuzzleDoorsInside;
			public string TempleEntranceOldGodName;
			public string PullLever;
			public string GeneratorTurnOn;
			public string GrannyDeath;
			public string XmasBlackboard;
			public string DissolvedTeddyXmasCard;
			public string StairsGoUp;
			public string StairsGoDown;
			public string XmasTreeCorridor;
			public string XmasKitchenGifts;
			public string XmasTreeDining;
			public string XmasTreeLiving;
			public string XmasGiftsLiving;
			public string XmasChest;
			public string XmasHangedBlueFairy;
			public string XmasWholeTeddy;
			public string ElevatorOperate;
			public string MomandDad;
			public string TellurianStatue;
			public string MoonchildStatuesMainDoor;
			public string GoldenPots;
			public string BookShelvesTemple;
			/// <summary>
			/// The fields from vx_alex_0000042496 onward keep identifier-style names; like the rest
			/// of this group, they are plain strings with no default.
			/// </summary>
			public string vx_alex_0000042496;
			public string wild_hello_01;
			public string wild_question_location_01;
			public string someone_there_01;
			public string weird_song_01;
			public string vx_alex_0000043776;
			public string wild_woah_01;
			public string wild_what_01;
		}

		/// <summary>
		/// Item, glyph and hidden-message tables; each entry is a Welmerio_Text.
		/// </summary>
		public class ObjectNames
		{
			public Welmerio_Text[] Objects;
		}

		public class GlyphsNames
		{
			/// <summary>
			/// Glyph name entries, null until assigned.
			/// </summary>
			public Welmerio_Text[] Glyphs;
		}

		public class HiddenMessage
		{
			/// <summary>
			/// Hidden message entries, null until assigned.
			/// </summary>
			public Welmerio_Text[] Messages;
		}

		/// <summary>
		/// None of the nine group references has an initializer, so each is null on a new root. A
		/// reader such as Welmerio_Localizator, which goes through Game_Tips, throws a
		/// NullReferenceException unless that group was assigned first.
		/// </summary>
		public GameOptions Game_Options;
		public GameInstructions Game_Instructions;
		public GameInteractions Game_Interactions;
		public ObjectNames Object_Names;
		public GlyphsNames Glyph_Names;
		public GameTips Game_Tips;
		public InventoryPages IPages;
		public VoiceOver VoiceOvers;
		public HiddenMessage Game_HiddenMessages;
	}
}
