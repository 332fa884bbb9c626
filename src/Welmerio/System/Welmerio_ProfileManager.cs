using UnityEngine;
using System.Collections.Generic;
using System;
using Welmerio;
using Welmerio.Player;
using Welmerio.SceneShots;
using Welmerio.Interaction;
using Welmerio.Scene;
using Welmerio.Puzzles;
using System.Linq;

namespace Welmerio.System
{
    /**
	* Esta clase administra los slots de guardado durante el juego y
	*  en la pantalla de carga los archivos de guardado. Aqui se copian los datos
	* del ProfileData del usuario para diferentes instancias de uso pero es aqui donde
	* el guardado a disco realmente se lleva a cabo.
	*/
    [DisallowMultipleComponent]
    public class Welmerio_ProfileManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads; set by the first Awake and never cleared here,
        /// so a destroyed duplicate never replaces it.
        /// </summary>
        public static Welmerio_ProfileManager Instance = null;
        /// <summary>
        /// Set before the save request is handed over and never reset in this class, so until
        /// something else clears it every later SaveProfileInGame call returns without saving.
        /// </summary>
        public static bool IsSavingProfile = false;
        [HideInInspector]
        public ProfileData ProfileSaveData;

        public int CurrentSaveSlot;
        public Welmerio_Profile CurrentProfile;
        public Welmerio_ProfileCfg CurrentProfileCfg;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

            }
            else
            {
                // A second manager brought in by a newly loaded scene removes itself, so only the
                // first one's state survives; the return skips the data reset and
                // DontDestroyOnLoad for the duplicate.
                GameObject.Destroy(gameObject);

                return;
            }
            ProfileSaveData = new ProfileData();

            GameObject.DontDestroyOnLoad(gameObject);
        }
        /// <summary>
        /// Clona un perfil de datos en este sistema que queda como cache en
        /// la memoria.
        /// </summary>
        /// <param name="s">El perfil fuente de datos.</param>
        /// <param name="d">El perfil de datos clonados.</param>
        public void CloneProfileData(Welmerio_Profile s,Welmerio_Profile d)
        {

            // Assigning a new profile to d changes only the local parameter, so a caller passing
            // null gets nothing back and the copy is lost; pass an existing instance.
            if (d == null)
            {
                d = new Welmerio_Profile();

            }

            d.Progression = s.Progression;
            d.Language = s.Language;
            d.LastScene = s.LastScene;
            d.LastLocation = s.LastLocation;
            d.PlayedTime = s.PlayedTime;
            d.LastTimeSaved = s.LastTimeSaved;
            d.TotalDeath = s.TotalDeath;
            d.TotalEnds = s.TotalEnds;
            d.TotalSaves = s.TotalSaves;
            d.HealthSlots = s.HealthSlots;
            d.CurrentHealth = s.CurrentHealth;
            d.FlahsLightCurrentEnergy = s.FlahsLightCurrentEnergy;
            d.AmuletCurrentInsanity = s.AmuletCurrentInsanity;

            // Lists and element objects are rebuilt instead of shared, so later edits to the copy
            // do not change the source, and the other way round.
            d.CollectedPages = new List<int>();

            foreach (int v in s.CollectedPages)
            {
                d.CollectedPages.Add(v);
            }

            d.Objects = new List<Welmerio_ProfileObject>();

            foreach (Welmerio_ProfileObject o in s.Objects)
            {
                Welmerio_ProfileObject p = new Welmerio_ProfileObject();
                p.Id = o.Id;
                p.Count = o.Count;
                p.AtInventory = o.AtInventory;
                p.Collected = o.Collected;
                d.Objects.Add(p);
            }

            d.Orbs = new List<int>(s.Orbs);
            d.HStrings = new List<int>(s.HStrings);
            d.CutScenes = new List<int>(s.CutScenes);
            d.EventsExcuted = new List<Welmerio_SceneEvent.EventId>(s.EventsExcuted);
            d.MisticElementsLocked = new List<string>(s.MisticElementsLocked);
            d.GuidesAndTips =  new List<string>(s.GuidesAndTips);
            d.SceneEvents =  new List<int>(s.SceneEvents);
            d.SkippedCutscene = s.SkippedCutscene;
            d.SelectedGlyph = s.SelectedGlyph;

            d.Glyphs = new List<Welmerio_ProfileGlyphs>();

            foreach (Welmerio_ProfileGlyphs p in s.Glyphs)
            {
                Welmerio_ProfileGlyphs c = new Welmerio_ProfileGlyphs();
                c.Id = p.Id;
                c.Unlocked = p.Unlocked;

                d.Glyphs.Add(c);
            }

            d.GameDoors = new List<Welmerio_ProfileDoor>();

            foreach (Welmerio_ProfileDoor door in s.GameDoors)
            {
                Welmerio_ProfileDoor r = new Welmerio_ProfileDoor();
                r.Id = door.Id;
                r.IsLocked = door.IsLocked;
                r.IsOpen = door.IsOpen;

                d.GameDoors.Add(r);
            }

            d.HouseBasementSubDoorIsOpen = s.HouseBasementSubDoorIsOpen;
            d.SubterrainForestGateIsOpen = s.SubterrainForestGateIsOpen;
            d.SolvedPuzzles = new List<Welmerio_Puzzle.PuzzleId>();

            foreach (Welmerio_Puzzle.PuzzleId id in s.SolvedPuzzles)
            {
                d.SolvedPuzzles.Add(id);
            }

            d.HiddenImages = new List<int>(s.HiddenImages);
            d.PointingDollState = s.PointingDollState;
            d.GeneratorOneHasFuel = s.GeneratorOneHasFuel;
            d.GeneratorTwoHasFuel = s.GeneratorTwoHasFuel;
            // ShelfBooksPosition is an array and is assigned by reference, so both profiles share
            // the same array after the copy.
            d.ShelfBooksPosition = s.ShelfBooksPosition;

            d.WallFrame1OnTheWall = s.WallFrame1OnTheWall;
            d.WallFrame1OnTheWallId = s.WallFrame1OnTheWallId;
            d.WallFrame2OnTheWall = s.WallFrame2OnTheWall;
            d.WallFrame2OnTheWallId = s.WallFrame2OnTheWallId;
            d.WallFrame3OnTheWall = s.WallFrame3OnTheWall;
            d.WallFrame3OnTheWallId = s.WallFrame3OnTheWallId;
            d.WallFrame4OnTheWall = s.WallFrame4OnTheWall;
            d.WallFrame4OnTheWallId = s.WallFrame4OnTheWallId;

            d.MusicPlayed = new List<string>();

            foreach (string ms in s.MusicPlayed)
            {
                d.MusicPlayed.Add(ms);
            }

            d.BFInstantiatorMinutesPassed = s.BFInstantiatorMinutesPassed;
            d.TotalBlueFairyDefeated = s.TotalBlueFairyDefeated;
            d.TotalThebesDefeated = s.TotalThebesDefeated;
            d.TotalMoonchildDefeated = s.TotalMoonchildDefeated;
            d.MoonchildStarted = s.MoonchildStarted;
            d.MoonchildAlive = s.MoonchildAlive;
            d.ThebesDefeated = s.ThebesDefeated;
            d.BlueFairyTale = s.BlueFairyTale;
            d.BlueFairyTaleLastId = s.BlueFairyTaleLastId;
            d.BlueFairyRespawns = s.BlueFairyRespawns;

            d.SavePoint = s.SavePoint;
        }
        /// <summary>
        /// Resetea los parametros del perfil actual a los por defecto para
        /// un juego nuevo.
        /// </summary>
        public void ClearProfile()
        {
            // A fresh profile replaces the old one entirely; anything holding the previous
            // reference keeps the old data.
            CurrentProfile = null;
            CurrentProfile = new Welmerio_Profile();
            Welmerio_ProgressionTip.Instance.Clear();
            CurrentProfile.Progression = 0;
            CurrentProfile.LastScene = Welmerio_SystemStates.Scenes.D_House;
            CurrentProfile.LastLocation = Welmerio_SystemStates.Location.House_GrandmaRoom;
            CurrentProfile.CurrentHealth = 200;
            CurrentProfile.AmuletCurrentInsanity = 0f;
            CurrentProfile.HealthSlots = 4;
            CurrentProfile.TotalSaves = 0;
            CurrentProfile.TotalDeath = 0;
            CurrentProfile.TotalEnds = 0;
            CurrentProfile.EventsExcuted = new List<Welmerio_SceneEvent.EventId>();
            CurrentProfile.CutScenes = new List<int>();
            CurrentProfile.GuidesAndTips = new List<string>();
            CurrentProfile.Objects = new List<Welmerio_ProfileObject>();
            CurrentProfile.CollectedPages = new List<int>();
            CurrentProfile.MisticElementsLocked = new List<string>();
            CurrentProfile.SceneEvents = new List<int>();
            CurrentProfile.HiddenImages = new List<int>();
            // The capacity of 10 only presizes the list; the loop below adds one entry per DoorId
            // value, however many there are.
            CurrentProfile.GameDoors = new List<Welmerio_ProfileDoor>(10);
            CurrentProfile.Glyphs = new List<Welmerio_ProfileGlyphs>();
            CurrentProfile.Orbs = new List<int>();
            CurrentProfile.HStrings = new List<int>();
            CurrentProfile.SelectedGlyph = ((int)Glyphs.Blood);

            // Glyph entries are created so that list index equals the enum value; HasGlyph,
            // UnlockGlyph and HasAllGlyphs index by (int)id and rely on this, which holds only
            // while Glyphs values run from 0 without gaps.
            for (int i = 0; i < Enum.GetValues(typeof(Glyphs)).Length; i++)
            {

                Welmerio_ProfileGlyphs gp = new Welmerio_ProfileGlyphs();
                gp.Id = i;
                gp.Unlocked = false;

                if(i == (int)Glyphs.Blood || i == (int)Glyphs.Darkness)
                {
                    gp.Unlocked = true;
                }

                CurrentProfile.Glyphs.Add(gp);
            }

            // These ids are compared with the loop index, so they must match the positions of the
            // flashlight and amulet in Welmerio_Object.Id.
            int FLASHLIGHT_ID = 23;
            int AMULET_ID = 1;

            // As with glyphs, Objects[i] must hold the object with Id i; every object lookup below
            // indexes the list directly by the enum value.
            for (int i = 0; i < Enum.GetValues(typeof(Welmerio_Object.Id)).Length; i++)
            {

                Welmerio_ProfileObject p = new Welmerio_ProfileObject();
                p.Id = i;
                p.Collected = false;
                p.AtInventory = false;
                p.Count = 0;

                if(i == FLASHLIGHT_ID || i == AMULET_ID)
                {
                    p.Collected = true;
                    p.AtInventory = true;

                    if(i == FLASHLIGHT_ID)
                    {
                        // A new game starts with both items collected and in the inventory, with a
                        // count of 3 for the flashlight and 1 for the amulet.
                        p.Count = 3;
                    }
                    else
                    {
                        p.Count = 1;
                    }
                    
                }

                CurrentProfile.Objects.Add(p);
            }

            // GameDoors is indexed by door id, so the order here must follow DoorId; only the four
            // doors listed start unlocked.
            for (int i = 0; i < Enum.GetValues(typeof(DoorId)).Length; i++)
            {

                Welmerio_ProfileDoor d = new Welmerio_ProfileDoor();
                d.Id = i;

                switch (i)
                {
                    case (int)DoorId.HOUSE_BASEMENT_FROM_MAIN_ROOM_WOODEN_DOOR:
                    case (int)DoorId.HOUSE_MAIN_ROOM_TO_MONOLITHS_ROOM_STAIRS:
                    case (int)DoorId.PARK_GATE:
                    case (int)DoorId.MONOLITH_PARK_LOCK:
                        d.IsLocked = false;
                        break;
                    default:
                        d.IsLocked = true;
                        break;
                }

                d.IsOpen = false;

                CurrentProfile.GameDoors.Add(d);
            }

            CurrentProfile.HouseBasementSubDoorIsOpen = false;
            CurrentProfile.SubterrainForestGateIsOpen = false;
            CurrentProfile.SolvedPuzzles = new  List<Welmerio_Puzzle.PuzzleId>();
            CurrentProfile.ShelfBooksPosition = null;


            CurrentProfile.GeneratorOneHasFuel = false;
            CurrentProfile.GeneratorTwoHasFuel = false;
            CurrentProfile.PointingDollState = 0;
            // The flashlight starts with a quarter of its energy, and the moonchild starts alive.
            CurrentProfile.FlahsLightCurrentEnergy = 0.25f;

            CurrentProfile.WallFrame1OnTheWall = false;
            CurrentProfile.WallFrame2OnTheWall = false;
            CurrentProfile.WallFrame3OnTheWall = false;
            CurrentProfile.WallFrame4OnTheWall = false;

            CurrentProfile.WallFrame1OnTheWallId = string.Empty;
            CurrentProfile.WallFrame2OnTheWallId = string.Empty;
            CurrentProfile.WallFrame3OnTheWallId = string.Empty;
            CurrentProfile.WallFrame4OnTheWallId = string.Empty;

            CurrentProfile.TotalMoonchildDefeated = 0;
            CurrentProfile.MoonchildStarted = false;
            CurrentProfile.MoonchildAlive = true;
            CurrentProfile.ThebesDefeated = false;
            CurrentProfile.TotalThebesDefeated = 0;
            CurrentProfile.TotalBlueFairyDefeated = 0;
            CurrentProfile.BlueFairyTaleLastId = string.Empty;
            CurrentProfile.BlueFairyTale = 0;
            CurrentProfile.BlueFairyRespawns = 0;

            CurrentProfile.PlayedTime = 0;
            CurrentProfile.MusicPlayed = new List<string>();
            CurrentProfile.SkippedCutscene = false;

            CurrentProfile.SavePoint = 0;

        }

        /// <summary>
        /// Define si una cutscena ya ha sido vista.
        /// </summary>
        /// <param name="id">El identificador de la escena.</param>
        public bool VisualizedShot(Welmerio_SceneShot.Shots id)
        {
            if(CurrentProfile == null)
            {
                return false;
            }

            // The list is not guarded here: a profile whose CutScenes is null throws instead of
            // returning false.
            return CurrentProfile.CutScenes.Contains((int)id);
        }
        /// <summary>
        /// Registra la cutscena como vista cuando termina de ejecutarse.
        /// </summary>
        /// <param name="id">El identificador de la cutscena.</param>
        public void VisualizeShot(Welmerio_SceneShot.Shots id)
        {
            if (CurrentProfile == null)
            {
                return;
            }

            if (CurrentProfile.CutScenes == null)
            {
                CurrentProfile.CutScenes = new List<int>();
            }

            // There is no duplicate check, so watching a cutscene twice adds two entries; Contains
            // still answers correctly.
            CurrentProfile.CutScenes.Add((int)id);
        }

        /// <summary>
        /// Define si la imagen oculta activada por "look at" ya ha sido vista.
        /// </summary>
        /// <param name="id">El identificador de la imagen oculta.</param>
        public bool VisualizedHiddenImage(int id)
        {
            if (CurrentProfile == null)
            {
                return false;
            }

            // HiddenImages is not null-checked here, unlike in VisualizeHiddenImage.
            return CurrentProfile.HiddenImages.Contains(id);
        }
        /// <summary>
        /// Registra la imagen oculta activable  por "look at" como vista 
        /// cuando termina de mostrarse.
        /// </summary>
        /// <param name="id">El identificador de la imagen oculta.</param>
        public void VisualizeHiddenImage(int id)
        {
            if (CurrentProfile != null)
            {

                if (CurrentProfile.HiddenImages == null)
                {
                    CurrentProfile.HiddenImages = new List<int>();
                }

                CurrentProfile.HiddenImages.Add(id);
            }
        }

        
        /// <summary>
        /// Marks a guide or tip as already shown. Repeated ids are added again.
        /// </summary>
        public void VisualizeGuide(String id)
        {
            if (CurrentProfile != null)
            {

                if (CurrentProfile.GuidesAndTips == null)
                {
                    CurrentProfile.GuidesAndTips = new List<string>();
                }

                CurrentProfile.GuidesAndTips.Add(id);
            }
        }

        /// <summary>
        /// Returns whether a guide or tip was shown; false when there is no profile.
        /// </summary>
        public bool VisualizedGuide(String id)
        {
            if (CurrentProfile == null)
            {
                return false;
            }

            return CurrentProfile.GuidesAndTips.Contains(id);
        }

        /// <summary>
        /// Define si una parte del amuleto mistico ya fue recolectada.
        /// La parte se identifica por su nombre de script.
        /// </summary>
        /// <param name="id">El identificador del script de la parte.</param>
        public bool MistcElementLocked(string id)
        {
            if (CurrentProfile == null)
            {
                return false;
            }

            return CurrentProfile.MisticElementsLocked.Contains(id);
        }

        /// <summary>
        /// Define si el glifo esta desbloqueado en el amuleto en la parte actual.
        /// </summary>
        /// <param name="id">El identificador del glifo.</param>
        public bool HasGlyph(Glyphs id)
        {
            if(CurrentProfile != null)
            {
                if(CurrentProfile.Glyphs == null || CurrentProfile.Glyphs.Count< 1)
                {
                    return false;
                }
                // An id at or past the list length throws; an empty or null list returns false.
                return CurrentProfile.Glyphs[(int)id].Unlocked;
            }

            return false;
        }

        
        /// <summary>
        /// True only when all seven glyphs listed below are unlocked. Glyphs must be filled,
        /// because each one is indexed directly.
        /// </summary>
        public bool HasAllGlyphs()
        {
            if (CurrentProfile != null)
            {
                bool all = true;
                if (!CurrentProfile.Glyphs[(int)Glyphs.Light].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Moon].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Blood].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Life].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Ancient].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Eye].Unlocked)
                {
                    all = false;
                }
                if (!CurrentProfile.Glyphs[(int)Glyphs.Darkness].Unlocked)
                {
                    all = false;
                }

                return all;
            }

            return false;
        }


        /// <summary>
        /// Returns true only if this music name was recorded for the current profile.
        /// </summary>
        public bool HasMusicPlayed(string music)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.MusicPlayed == null || CurrentProfile.MusicPlayed.Count < 1)
                {
                    return false;
                }

                if (CurrentProfile.MusicPlayed.Contains(music))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the other record methods, this one keeps each name only once.
        /// </summary>
        public void SaveMusicPlayed(string music)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.MusicPlayed == null)
                {
                    CurrentProfile.MusicPlayed = new List<string>();
                }

                if (!CurrentProfile.MusicPlayed.Contains(music))
                {
                    CurrentProfile.MusicPlayed.Add(music);
                }
            }
        }

         

        /// <summary>
        /// Desbloquea la puerta identificada y disponible
        /// para entrar y salir todas las veces.
        /// </summary>
        /// <param name="id">El identificador de la puerta.</param>
        public void UnlockDoor(int id)
        {
            if(CurrentProfile != null)
            {

                if(CurrentProfile == null || CurrentProfile.GameDoors == null || CurrentProfile.GameDoors.Count < 1)
                {
                    return;
                }
                // The id is used as a list index with no range check, so an id outside the door
                // list throws.
                CurrentProfile.GameDoors[id].IsLocked = false;
            }
            
        }

        /// <summary>
        /// Cierra la puerta identificada y la cierra no disponible para entrar y salir
        /// todas las veces.
        /// </summary>
        /// <param name="id">El identificador de la puerta.</param>
        public void LockDoor(int id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile == null || CurrentProfile.GameDoors == null || CurrentProfile.GameDoors.Count < 1)
                {
                    return;
                }
                CurrentProfile.GameDoors[id].IsLocked = true;
            }
        }

        /// <summary>
        /// Desbloquea un glifo en el amuleto.
        /// </summary>
        /// <param name="id">El identificador del glifo.</param>
        public void UnlockGlyph(Glyphs id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile == null || CurrentProfile.Glyphs == null || CurrentProfile.Glyphs.Count< 1)
                {
                    return;
                }
                CurrentProfile.Glyphs[(int)id].Unlocked = true;
            }

        }

        /// <summary>
        /// Bloquea un glifo en el amuleto.
        /// </summary>
        /// <param name="id">El identificador del glifo.</param>
        public void LockGlyph(Glyphs id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile == null || CurrentProfile.Glyphs == null || CurrentProfile.Glyphs.Count < 1)
                {
                    return;
                }
                CurrentProfile.Glyphs[(int)id].Unlocked = false;
            }
        }

        /// <summary>
        /// Verifica si una puerta ha sido bloqueada.
        /// </summary>
        /// <param name="id">Identificador de la puerta.</param>
        /// <returns>true si la puerta esta bloqueda, false en caso contrario.</returns>
        public bool CheckLockedDoor(int id)
        {
            // CurrentProfile is dereferenced before its null check below, so a null profile throws
            // here instead of giving false.
            if (CurrentProfile.GameDoors == null || CurrentProfile.GameDoors.Count < 1)
            {
                return false;
            }

            bool isLocked = false;

            if (CurrentProfile != null)
            {
                isLocked = CurrentProfile.GameDoors[id].IsLocked;
            }

            return isLocked;
        }

        /// <summary>
        /// Define si una puerta ha sido abierta o no.
        /// </summary>
        /// <param name="id">Identificador de la puerta.</param>
        /// <param name="isOpen">True si esta abierta, false en caso contrario.</param>
        public void SetDoorOpen(int id, bool isOpen)
        {
            if (CurrentProfile != null)
            {
                // No null or range check on GameDoors; the id must be a valid index.
                CurrentProfile.GameDoors[id].IsOpen = isOpen;
            }
        }

        /// <summary>
        /// Registra una secuencia de puzzle como terminada.
        /// </summary>
        /// <param name="id">Identificador del puzzle.</param>
        public void SolvePuzzle(Welmerio_Puzzle.PuzzleId id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.SolvedPuzzles == null)
                {
                    CurrentProfile.SolvedPuzzles = new List<Welmerio_Puzzle.PuzzleId>();
                }

                // Duplicates are allowed; IsPuzzleSolved only tests whether the id is present.
                CurrentProfile.SolvedPuzzles.Add(id);
            }
        }
        /// <summary>
        /// Define si un puzzle ya ha sido resulto.
        /// </summary>
        /// <param name="id">El identificador del puzzle.</param>
        /// <returns>True si ya fue resulto, false en caso contrario.</returns>
        public bool IsPuzzleSolved(Welmerio_Puzzle.PuzzleId id)
        {
            // Requires a profile with a non-null SolvedPuzzles list; either null throws.
            if (CurrentProfile.SolvedPuzzles.Contains(id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verifica el progreso de los puzzles del juego y desbloquea
        /// los glifos correspondientes.
        /// </summary>
        public void CheckPuzzles()
        {
            // Safe to call repeatedly: glyphs are only ever set to unlocked here, never locked.
            if (IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ShelfBooks))
            {
                UnlockGlyph(Glyphs.Moon);
            }

            if (IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall))
            {
                UnlockGlyph(Glyphs.Life);
            }

            // The blood glyph also needs the pointing doll to be past state 3, not only the solved
            // puzzle.
            if (IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.LivingDolls) && CurrentProfile.PointingDollState > 3)
            {
                UnlockGlyph(Glyphs.Blood);
            }

            if (IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ProjectorDisks))
            {
                UnlockGlyph(Glyphs.Light);
            }

            if (IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.DarknessAndLight))
            {
                UnlockGlyph(Glyphs.Darkness);
            }

        }

        /// <summary>
        /// Registra un evento de escena cuando se ejecuta, este no se vuelve a ejecutar en el juego.
        /// </summary>
        /// <param name="id">Identificador del evento a registrar.</param>
        public void ExecuteEvent(Welmerio_SceneEvent.EventId id)
        {
            if (CurrentProfile != null)
            {

                if (CurrentProfile.EventsExcuted == null)
                {
                    CurrentProfile.EventsExcuted = new List<Welmerio_SceneEvent.EventId>();
                }

                CurrentProfile.EventsExcuted.Add(id);
            }
        }
        /// <summary>
        /// Verifica si un evento ya se ejecuto
        /// </summary>
        /// <param name="id">Identificador del evento a verificar.</param>
        /// <returns>True si ya se ejecuto, false en caso contrario.</returns>
        public bool IsEventExcuted(Welmerio_SceneEvent.EventId id)
        {
            // Requires a non-null profile and EventsExcuted list, as ClearProfile provides.
            if (CurrentProfile.EventsExcuted.Contains(id))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Verifica si un objeto(llave) ya fue colectado en el perfil.
        /// </summary>
        /// <param name="id">El identificador del objeto.</param>
        /// <returns>True si se esta colectado algunas vez, false en caso contrario.</returns>
        /// <remarks>Este se utiliza actualmente para las llaves, por la forma en que lo buscan las puertas</remarks>
        public bool HasKey(Welmerio_Object.Id id)
        {
            return CollectedObject(id);
        }
        /// <summary>
        /// Verifica si un objeto ya fue colectado en el perfil.
        /// No necesariamente tiene que estar colectado al momento de preguntar por el.
        /// </summary>
        /// <param name="id">El identificador del objeto.</param>
        /// <returns>True si se esta colectado algunas vez, false en caso contrario.</returns>
        public bool CollectedObject(Welmerio_Object.Id id)
        {
            // Collected stays true after the object is used up, so this answers whether it was
            // ever picked up, not whether the player holds it now.
            if (CurrentProfile.Objects == null || CurrentProfile.Objects.Count < 1)
            {
                return false;
            }

            int iid = (int)id;

            if (CurrentProfile.Objects[iid].Collected)
            {
                return true;
            }


            return false;
        }
        /// <summary>
        /// Verifica si un objeto ya fue colectado en el perfil en algun momento del juego anteriormente.
        /// </summary>
        /// <param name="id">El identificador del objeto.</param>
        /// <returns>True si se esta colectado algunas vez, false en caso contrario.</returns>
        public bool CollectedObject(int id)
        {
            if (CurrentProfile.Objects == null || CurrentProfile.Objects.Count < 1)
            {
                return false;
            }

            // The integer id is used directly as a list index, so it must be within the object
            // list.
            if (CurrentProfile.Objects[id].Collected)
            {
                return true;
            }


            return false;
        }
        /// <summary>
        /// Verifica si un orbe ya fue colectado por el perfil,
        /// </summary>
        /// <param name="id">Identificador del orbe.</param>
        /// <returns>True si ya fue colectado, false en caso contrario.</returns>
        public bool CollectedOrb(int id)
        {
            if (CurrentProfile.Orbs == null || CurrentProfile.Orbs.Count < 1)
            {
                return false;
            }

            if (CurrentProfile.Orbs.Contains(id))
            {
                return true;
            }


            return false;
        }
        /// <summary>
        /// Verifica si un health string ya fue colectado por el perfil,
        /// </summary>
        /// <param name="id">Identificador del health string.</param>
        /// <returns>True si ya fue colectado, false en caso contrario.</returns>
        public bool CollectedHString(int id)
        {
            if (CurrentProfile.HStrings == null || CurrentProfile.HStrings.Count < 1)
            {
                return false;
            }

            if (CurrentProfile.HStrings.Contains(id))
            {
                return true;
            }


            return false;
        }

        public bool CollectedPage(int id)
        {
            // This guard tests Objects, not CollectedPages, so a null CollectedPages list still
            // throws.
            if (CurrentProfile.Objects == null || CurrentProfile.Objects.Count < 1)
            {
                return false;
            }

            if (CurrentProfile.CollectedPages.Contains(id))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Verificar si el objeto ya fue colectado y se encuentra actualmente en el inventario del jugador.
        /// </summary>
        /// <param name="id">El identificador del objeto.</param>
        /// <returns>True si se esta colectado y en el inventario, false en caso contrario.</returns>
        public bool IsObjectAtInventory(Welmerio_Object.Id id)
        {
            if (CurrentProfile.Objects == null || CurrentProfile.Objects.Count < 1)
            {
                return false;
            }

            int iid = (int)id;

            // All three must hold: collected, flagged in inventory and a count above zero.
            if (CurrentProfile.Objects[iid].Collected && CurrentProfile.Objects[iid].AtInventory && CurrentProfile.Objects[iid].Count > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Verifica si el jugador tiene al menos uno de los libros necesarios
        /// en el inventario para completar el puzzle en progreso.
        /// </summary>
        /// <returns>True si tiene al menos 1, false en caso contrario.</returns>
        public bool HasAtLeastOneBookAtInventory()
        {
            if (IsObjectAtInventory(Welmerio_Object.Id.Book1))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.Book2))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.Book3))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.Book4))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Verifica si el jugador tiene al menos uno de los tottems necesarios
        /// en el inventario para completar el puzzle en progreso.
        /// </summary>
        /// <returns>True si tiene al menos 1, false en caso contrario.</returns>
        public bool HasAtLeastOneTotem()
        {
            if (IsObjectAtInventory(Welmerio_Object.Id.BurningCrimsonTotem))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.TellurianTotem))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.GoldenWombTotem))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.MoonchildTotem))
            {
                return true;
            }

            return false;
        }

        public bool HasAtLeastOneSwanPartAtInventory()
        {
            if (IsObjectAtInventory(Welmerio_Object.Id.SwanAmuletPart1))
            {
                return true;
            }
            if (IsObjectAtInventory(Welmerio_Object.Id.SwanAmuletPart2))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Haciendo esto el objeto sale del inventario del jugador.
        /// </summary>
        /// <param name="id">El identificador del objeto (Welmerio_Object.Id)</param>
        /// <returns>Verdadero si pudo usarse el objeto.</returns>
        public bool UseObject(Welmerio_Object.Id id)
        {
            int iid = (int)id;

            if (CurrentProfile.Objects[iid].Collected && CurrentProfile.Objects[iid].AtInventory && CurrentProfile.Objects[iid].Count > 0)
            {
                // Once the count reaches zero the item leaves the inventory, but Collected stays
                // true.
                CurrentProfile.Objects[iid].Count--;

                if (CurrentProfile.Objects[iid].Count < 1)
                {
                    CurrentProfile.Objects[iid].AtInventory = false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verifica si el jugador colecto las tres partes del orbe 
        /// para poder usarlo en el siguiente puzzle.
        /// </summary>
        /// <returns>True si tiene todas las partes del orbe, false en caso contrario.</returns>
        public bool HasAllOrbParts()
        {
            // Each half is counted by GetObjectCount, which returns 0 for parts that were never
            // collected.
            if (GetObjectCount(Welmerio_Object.Id.OrbHalf1) > 0 && GetObjectCount(Welmerio_Object.Id.OrbHalf2) > 0 &&
                GetObjectCount(Welmerio_Object.Id.OrbHalf3) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Pone un objeto del perfil en el inventario.
        /// </summary>
        /// <param name="id">El identificador del objeto (Welmerio_Object.Id)</param>
        /// <param name="inInventory">True si se pone en el inventario, false en caso contrario.</param>
        public void SetObjectInventory(Welmerio_Object.Id id, bool inInventory)
        {
            int iid = (int)id;

            if (inInventory)
            {
                // Placing an item that is not already in the inventory sets its count to 1; an
                // item already there keeps its count. Removing an item always zeroes the count.
                if (!CurrentProfile.Objects[iid].AtInventory)
                {
                    CurrentProfile.Objects[iid].Count = 1;
                }
            }

            CurrentProfile.Objects[iid].AtInventory = inInventory;

            if (!inInventory)
            {
                CurrentProfile.Objects[iid].Count = 0;
            }
        }

        /// <summary>
        /// Haciendo esto el objeto queda colectado y en el inventario del jugador, y entonces ya podra hacer uso de este.
        /// </summary>
        /// <param name="id">El identificador del objeto (Welmerio_Object.Id)</param>
        /// <param name="count">La cantidad de objetos, en el caso de los objetos acumulables, estos pueden ser mas de uno por objeto.</param>
        public void CollectObject(Welmerio_Object.Id id, int count = 1)
        {
            if (CurrentProfile != null)
            {
                int iid = (int)id;

                CurrentProfile.Objects[iid].Collected = true;
                CurrentProfile.Objects[iid].AtInventory = true;

                // Only these stackable items add the count. Any other item is set to 1, whatever
                // count is passed.
                if (id == Welmerio_Object.Id.GasGallon || id == Welmerio_Object.Id.HealthString || 
                    id == Welmerio_Object.Id.Sword || id == Welmerio_Object.Id.OrbHalf1 ||
                    id == Welmerio_Object.Id.OrbHalf2 || id == Welmerio_Object.Id.OrbHalf3)
                {
                    CurrentProfile.Objects[iid].Count += count;
                }
                else
                {
                    CurrentProfile.Objects[iid].Count = 1;
                }
            }
        }

        /// <summary>
        /// Retorna el numero de objetos colectados por el perfil actual.
        /// </summary>
        /// <param name="id"> El identificador del objeto a verificar.</param>
        /// <returns>El numero de objetos que se han colectado en el perfil actual.</returns>
        public int GetObjectCount(Welmerio_Object.Id id)
        {
            if (CurrentProfile == null)
            {
                return 0;
            }

            if (CurrentProfile.Objects == null || CurrentProfile.Objects.Count < 1)
            {
                return 0;
            }

            // HealthString returns its stored count even when it was never marked as collected.
            if (id != Welmerio_Object.Id.HealthString)
            {
                if (!CurrentProfile.Objects[(int)id].Collected)
                {
                    return 0;
                }
            }

            return CurrentProfile.Objects[(int)id].Count;
        }

        /// <summary>
        /// Guarda la posicion y estado actual de los libros en la biblioteca durante la solucion
        /// del puzzle del estante de libros para poder volver a reconstruirlo cuando el juego debe
        /// de reubicar las escenas.
        /// </summary>
        /// <param name="pos">Arreglo con la informacion de estado de cada libro del estante.</param>
        public void SetShelfBooksPosition(int[] pos)
        {

            // This temporary 12-element array is replaced straight away by pos, so the stored
            // value is always the caller's array, shared by reference, including null.
            if (CurrentProfile.ShelfBooksPosition == null)
            {
                CurrentProfile.ShelfBooksPosition = new int[12];
            }

            CurrentProfile.ShelfBooksPosition = pos;
        }

        /// <summary>
        /// Retorna el arreglo con la posicion/estado de los libros en la biblioteca
        /// durante la resolucion del puzzle correspondiente.
        /// </summary>
        public int[] GetShelfBooksPosition()
        {
            return CurrentProfile.ShelfBooksPosition;
        }

        /// <summary>
        /// Se registra el orbe como ya colectado en el perfil actual.
        /// </summary>
        /// <param name="id">Identificador del orbe.</param>
        public void CollectOrb(int id)
        {
            // Unlike the page and event methods, a null list is not created here, so the orb is
            // silently not recorded.
            if (CurrentProfile.Orbs == null)
            {
                return;
            }

            CurrentProfile.Orbs.Add(id);
        }
        /// <summary>
        /// Se registra el health string como ya colectado en el perfil actual.
        /// </summary>
        /// <param name="id">Identificador del health string.</param>
        public void CollectHString(int id)
        {
            if (CurrentProfile.HStrings == null)
            {
                return;
            }

            CurrentProfile.HStrings.Add(id);
        }

        /// <summary>
        /// Se registra la pagina de texto como ya colectada en el perfil actual.
        /// </summary>
        /// <param name="id">El identificador de la pagina de texto.</param>
        public void CollectPage(int id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.CollectedPages == null)
                {
                    CurrentProfile.CollectedPages = new List<int>();
                }

                CurrentProfile.CollectedPages.Add(id);

                // Checked on every add, so after 40 pages each further page calls the unlock
                // again. Duplicate ids also count toward the total.
                if (CurrentProfile.CollectedPages.Count >= 40)
                {
                    if (Welmerio_Achievements.Instance != null)
                    {
                        Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.COLLECT_ALL_NOTES);
                    }
                }


                // The full-text achievement needs 68 pages plus all seven listed sphinx puzzles
                // solved.
                if (CurrentProfile.CollectedPages.Count >= 68 && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_Coder)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_Dreamer)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_First)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_Head)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_LeftArm)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_RightArm)
                    && IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_Trovador))
                {
                    if (Welmerio_Achievements.Instance != null)
                    {
                        Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.COLLECT_ALL_TEXT);
                    }
                }
            }
        }

        /// <summary>
        /// Se registra la cutscene como ya vista en el perfil actual.
        /// </summary>
        /// <param name="id">El identificador de la cutscene.</param>
        public void CollectCutscene(int id)
        {

            if (CurrentProfile != null)
            {
                if (CurrentProfile.CutScenes == null)
                {
                    CurrentProfile.CutScenes = new List<int>();
                }

                CurrentProfile.CutScenes.Add(id);
            }
        }


        /// <summary>
        /// Se registra el evento de escena como activado en la escena actual.
        /// </summary>
        /// <param name="id">El identificador del evento de escena.</param>
        public void ActivateEvent(int id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.SceneEvents == null)
                {
                    CurrentProfile.SceneEvents = new List<int>();
                }

                CurrentProfile.SceneEvents.Add(id);
            }
        }

        /// <summary>
        /// Desbloquea una parte del amuleto MISTICO en el perfil del usuario,
        /// la parte se identifica por su nombre de clase/script.
        /// </summary>
        /// <param name="id">El identificador del nombre de clase del script controlador.</param>
        public void UnlockMisticElement(string id)
        {
            if (CurrentProfile != null)
            {
                if (CurrentProfile.MisticElementsLocked == null)
                {
                    CurrentProfile.MisticElementsLocked = new List<string>();
                }

                CurrentProfile.MisticElementsLocked.Add(id);
            }
        }

        /// <summary>
        /// Se guarda el perfil actual en un slot
        /// de guardado durante el juego.
        /// </summary>
        public void SaveProfileInGame(int slot)
        {
            // Blocks overlapping save requests while one is still in progress.
            if (IsSavingProfile)
            {
                return;
            }

            // Live values from the player and the scene state are copied into the profile before
            // the save is handed off. They must be gathered before the flag is set and the save is
            // requested.
            collectSavingData();

            IsSavingProfile = true;


            Welmerio_SystemManager.Instance.SaveProfile(slot);
        }

        private void collectSavingData()
        {
            // Requires the player control, its amulet and flashlight, and the system state
            // instance to exist, which means this is called during gameplay.
            CurrentProfile.AmuletCurrentInsanity = Welmerio_PlayerControl.Instance.PAmulet.CurrentInsanity;
            CurrentProfile.FlahsLightCurrentEnergy = Welmerio_PlayerControl.Instance.PFlashLight.CurrentEnergy;
            CurrentProfile.LastScene = Welmerio_SystemStates.Instance.CurrentScene;
        }


    }
}
