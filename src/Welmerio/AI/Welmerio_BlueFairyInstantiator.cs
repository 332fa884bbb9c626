/*
 * Spawns and tracks one Blue Fairy instance from BlueFairyPrefab. Once a player exists, and unless
 * SwanHeart is collected, a coroutine wakes every 30 seconds while the player lives and counts
 * ticks on the profile. After SelectedTimeOut ticks it tries a random respawn point outside the
 * player's current location. CurrentState becomes InGame on spawn and returns to Waiting only
 * through BlueFairyKilled, which also clears BlueFairyAI so spawning can resume.
 */
namespace Welmerio.AI 
{
    using UnityEngine;
    using global::System.Collections;
    using Welmerio.System;
    using GARVALIX.Scheme.Base.Brain;
    using Welmerio.Interaction;
    using IGUI;
    using Puzzles;
    using Player;

    #pragma warning disable 649

    public class Welmerio_BlueFairyInstantiator : MonoBehaviour
    {
        public static Welmerio_BlueFairyInstantiator Instance;

        /// <summary>
        /// Waiting while ticks are counted, Trying during a tryRespawn retry chain, and InGame from
        /// spawn until BlueFairyKilled; spawns are refused while InGame.
        /// </summary>
        public RespawnState CurrentState;

        public enum RespawnState
        {
            Waiting,
            Trying,
            InGame,
        }

        /// <summary>
        /// Candidate tick counts for SelectedTimeOut: Start takes element 0 and each reset draws
        /// one at random, so the array must not be empty.
        /// </summary>
        [HeaderAttribute("Timers")]
        public float[] TimeOuts;

        /// <summary>
        /// Ticks spent in Waiting before a spawn attempt; with 3 the attempt comes about 90 s of
        /// Playing time after a reset.
        /// </summary>
        public float SelectedTimeOut = 3;

        /// <summary>
        /// Picks left in the current tryRespawn chain; reset to 4 before each chain and on a kill,
        /// so one attempt tries at most four random points.
        /// </summary>
        private int tryOut = 4;

        private WaitForSeconds ts = new WaitForSeconds(30);

        /// <summary>
        /// While this is non-null no new spawn is made.
        /// </summary>
        [HeaderAttribute("Prefab")]
        [HideInInspector]
        public GARVALIX.GARVALIX BlueFairyAI;

        [HideInInspector]
        public GARVALIX_BrainBlueFairy BlueFairyBrain;

        public GameObject BlueFairyPrefab;

        public GARVALIX.GARVALIX_PatrolManager PatrolManager;

        [HeaderAttribute("Respawn")]
        public DollRespawPoint[] RespawnPoints;

        [HeaderAttribute("First Respawn")]
        public DollRespawPoint FirstRespawnPoint;

        [global::System.Serializable]
        public class DollRespawPoint
        {
            public Welmerio_SystemStates.Location HouseLocation;

            public GARVALIX_BrainBlueFairy.Respawns Mode;

            public Transform Position;
        }

        /// <summary>
        /// Makes Update launch the poll once per enable; OnEnable clears it and OnDisable stops all
        /// coroutines, so re-enabling restarts the poll.
        /// </summary>
        private bool started;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(this);
                return;
            }

            Instance = this;
        }

        private void Start()
        {
            SelectedTimeOut = TimeOuts[0];
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnEnable()
        {
            started = false;
        }

        /// <summary>
        /// Polling waits for the player control singleton because waitTimeOut reads it; with
        /// SwanHeart already collected, no poll runs until the next enable.
        /// </summary>
        private void Update()
        {
            if (!started)
            {
                if (Player.Welmerio_PlayerControl.Instance != null)
                {
                    started = true;
                    if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.SwanHeart))
                    {
                        StartCoroutine(waitTimeOut());
                    }
                }
            }
        }

        public void FirstRespawn()
        {
            // Needs state other than InGame, no recorded defeats and the Light glyph; BlueFairyAI
            // is not checked on this path.
            if (CurrentState != RespawnState.InGame && 
                Welmerio_ProfileManager.Instance.CurrentProfile.TotalBlueFairyDefeated < 1 &&
                Welmerio_ProfileManager.Instance.HasGlyph(Glyphs.Light))
            {
                CurrentState = RespawnState.InGame;
                respawn(FirstRespawnPoint.Position, GARVALIX_BrainBlueFairy.Respawns.Normal);
                Invoke("someoneThereSFX", 3f);
            }
        }

        private bool playedSFX;

        private void someoneThereSFX()
        {
            AkSoundEngine.PostEvent("play_vx_alex_wild_someone_there", Welmerio_PlayerControl.Instance.gameObject);
            Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.someone_there_01, 2.0f);
        }

        /// <summary>
        /// Puts the instantiator back in Waiting: restores the retry budget, zeroes the profile
        /// counter, forgets the instance so the spawn guards open, draws a new timeout, counts the
        /// defeat and unloads the bank that respawn loaded.
        /// </summary>
        public void BlueFairyKilled()
        {
            tryOut = 4;
            if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
            {
                Welmerio_ProfileManager.Instance.CurrentProfile.BFInstantiatorMinutesPassed = 0;
            }
            BlueFairyAI = null;
            BlueFairyBrain = null;
            CurrentState = RespawnState.Waiting;
            SelectedTimeOut = TimeOuts[UnityEngine.Random.Range(0, TimeOuts.Length)];
            Welmerio_ProfileManager.Instance.CurrentProfile.TotalBlueFairyDefeated++;
            Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.npc_bluefairy);
            if (!Welmerio_ProfileManager.Instance.VisualizedGuide("ListenTip"))
            {
                string m = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.ListenTip;
                Welmerio_HelperMessage.Instance.ShowTipText(m, 15);
                Welmerio_ProfileManager.Instance.VisualizeGuide("ListenTip");
            }
        }

        /// <summary>
        /// Editor-triggered spawn in a fixed mode; like the four below, it goes through
        /// customRespawn and does nothing while an instance exists or when no point has that mode.
        /// </summary>
        [ExposeMethodInEditor]
        public void RespawnNormal()
        {
            customRespawn(GARVALIX_BrainBlueFairy.Respawns.Normal);
        }

        [ExposeMethodInEditor]
        public void RespawnNursing()
        {
            customRespawn(GARVALIX_BrainBlueFairy.Respawns.NursingBaby);
        }

        [ExposeMethodInEditor]
        public void RespawnBangingHead()
        {
            customRespawn(GARVALIX_BrainBlueFairy.Respawns.BangingHead);
        }

        [ExposeMethodInEditor]
        public void RespawnAmbush()
        {
            customRespawn(GARVALIX_BrainBlueFairy.Respawns.Ambush);
        }

        [ExposeMethodInEditor]
        public void RespawnInPieces()
        {
            customRespawn(GARVALIX_BrainBlueFairy.Respawns.InPieces);
        }

        [ExposeMethodInEditor]
        public void KillBF()
        {
            if (BlueFairyAI != null)
            {
                BlueFairyAI.Brain.Die();
            }
        }

        /// <summary>
        /// The loop does not stop at a match, so the last point with the mode wins: with A Normal,
        /// B Ambush, C Normal, a Normal request spawns at C. With no match, nothing changes.
        /// </summary>
        private void customRespawn(GARVALIX_BrainBlueFairy.Respawns mode)
        {
            if (CurrentState == RespawnState.InGame || BlueFairyAI != null)
            {
                return;
            }

            DollRespawPoint respawnPos = null;
            foreach (DollRespawPoint p in RespawnPoints)
            {
                if (p.Mode == mode)
                {
                    respawnPos = p;
                }
            }

            if (respawnPos != null)
            {
                CurrentState = RespawnState.InGame;
                respawn(respawnPos.Position, respawnPos.Mode);
            }
        }

        /// <summary>
        /// With no player instance at start the coroutine ends at once; otherwise it runs until the
        /// player is dead or the component is disabled.
        /// </summary>
        private IEnumerator waitTimeOut()
        {
            if (Player.Welmerio_PlayerControl.Instance != null)
            {
                while (!Player.Welmerio_PlayerControl.Instance.PStates.IsDead)
                {
                    yield return ts;

                    if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
                    {
                        continue;
                    }

                    if (
                        CurrentState != RespawnState.InGame && 
                        CurrentState != RespawnState.Trying && 
                        Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) && 
                        Welmerio_ProfileManager.Instance.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ProjectorDisks)
                        )
                    {
                        if (CurrentState == RespawnState.Waiting)
                        {
                            // The counter is kept on the profile, not here, and is cleared both
                            // below and in BlueFairyKilled.
                            if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
                            {
                                Welmerio_ProfileManager.Instance.CurrentProfile.BFInstantiatorMinutesPassed++;
                            }
                        }

                        float minutes = 0;
                        if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
                        {
                            minutes = Welmerio_ProfileManager.Instance.CurrentProfile.BFInstantiatorMinutesPassed;
                        }

                        // Example: SelectedTimeOut 3 and counter 0; ticks raise it to 1, 2, 3, and
                        // on the third tick 3 >= 3 resets it and calls tryRespawn.
                        if (CurrentState == RespawnState.Waiting && minutes >= SelectedTimeOut)
                        {
                            if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
                            {
                                Welmerio_ProfileManager.Instance.CurrentProfile.BFInstantiatorMinutesPassed = 0;
                            }
                            tryOut = 4;
                            tryRespawn();
                            SelectedTimeOut = TimeOuts[UnityEngine.Random.Range(0, TimeOuts.Length)];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A pick in the player's current location spends one try and recurses in Trying; after
        /// four rejections (4 to 3, 2, 1, 0) state returns to Waiting. An accepted pick spawns only
        /// when a prefab is set.
        /// </summary>
        private void tryRespawn()
        {
            if (BlueFairyAI != null || CurrentState == RespawnState.InGame)
            {
                return;
            }

            var rndRespawn = RespawnPoints[UnityEngine.Random.Range(0, RespawnPoints.Length)];
            if (rndRespawn.HouseLocation == Welmerio_SystemStates.Instance.CurrentLocation)
            {
                tryOut--;
                if (tryOut > 0)
                {
                    CurrentState = RespawnState.Trying;
                    tryRespawn();
                }
                else
                {
                    CurrentState = RespawnState.Waiting;
                }
                return;
            }
            if (BlueFairyPrefab != null)
            {
                CurrentState = RespawnState.InGame;
                respawn(rndRespawn.Position, rndRespawn.Mode);
                if (rndRespawn.HouseLocation == Welmerio_SystemStates.Location.House_Kitchen || rndRespawn.HouseLocation == Welmerio_SystemStates.Location.House_GuestRoom)
                {
                    Invoke("playAlexSFX", 4);
                }
            }
        }

        /// <summary>
        /// Toggles before testing, so the event posts on every second call: the first call sets
        /// playedSFX true and plays nothing, the second sets it false and plays.
        /// </summary>
        private void playAlexSFX()
        {
            playedSFX = !playedSFX;
            if (!playedSFX)
            {
                AkSoundEngine.PostEvent("play_vx_0000043264", Welmerio_PlayerControl.Instance.gameObject);
            }
        }

        /// <summary>
        /// The NursingBaby tip shows once per profile. The instance is named from the defeat count,
        /// e.g. BlueFairy_2 after two defeats, and the prefab must carry a GARVALIX component.
        /// </summary>
        private void respawn(Transform point, GARVALIX_BrainBlueFairy.Respawns mode)
        {
            if (mode == GARVALIX_BrainBlueFairy.Respawns.NursingBaby)
            {
                if (!Welmerio_ProfileManager.Instance.VisualizedGuide("BlueFairyTip"))
                {
                    string m = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.BlueFairyTip;
                    Welmerio_HelperMessage.Instance.ShowTipText(m, 15);
                    Welmerio_ProfileManager.Instance.VisualizeGuide("BlueFairyTip");
                }
            }

            Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.npc_bluefairy);

            var aux = Instantiate(BlueFairyPrefab, point.position, point.rotation);
            aux.name = "BlueFairy_" + Welmerio_ProfileManager.Instance.CurrentProfile.TotalBlueFairyDefeated.ToString();
            BlueFairyAI = aux.GetComponent<GARVALIX.GARVALIX>();
            BlueFairyAI.RespawnPoint = point;
            BlueFairyAI.PatrolManager = PatrolManager;
            StartCoroutine(waitToGetBrain(mode));
        }

        private WaitForSeconds w = new WaitForSeconds(0.3f);

        /// <summary>
        /// Waits 0.3 s before reading the brain; the spawned creature's Brain must be a
        /// GARVALIX_BrainBlueFairy for the mode to be set.
        /// </summary>
        private IEnumerator waitToGetBrain(GARVALIX_BrainBlueFairy.Respawns mode)
        {
            yield return w;
            BlueFairyBrain = BlueFairyAI.Brain as GARVALIX_BrainBlueFairy;
            BlueFairyBrain.RespawnMode = mode;
        }

    }
}
