using UnityEngine;
using System;
using System.IO;
using Steamworks;

namespace Welmerio.System
{
    /*
     * Manages all the logic behind the Achievements(Steam)
     * https://partner.steamgames.com/index.php/doc/store/features/achievements/implementing_in_game_actions
     */
    [DisallowMultipleComponent]
    public class Welmerio_Achievements : MonoBehaviour
    {

        /// <summary>
        /// This is a singleton. Any later copy is destroyed in Awake, and the first survives scene
        /// loads.
        /// </summary>
        public static Welmerio_Achievements Instance;

        /// <summary>
        /// Only STEAM is handled. Other values set local flags only, and none skips Update
        /// entirely.
        /// </summary>
        public AchievementSystem CurrentSystem; //system where the game is deployed (STEAM, PLAYSTATION, XBOX, iOS)

        [Header("Conquistas")] public AchItem[] Achievements;

        private bool m_RequestedStatus = false;
        private bool m_StoreStats = false;
        private CGameID m_SteamGameID;

        // Steam callbacks
        protected Callback<UserStatsReceived_t> c_SteamUserStatsReceived;
        protected Callback<UserStatsStored_t> c_SteamUserStatsStored;
        protected Callback<UserAchievementStored_t> c_SteamUserAchievementStored;



        /// <summary>
        /// The member names double as Steam API names, so renaming one breaks its unlock.
        /// </summary>
        public enum Achievement
        {
            IT_STARTS,
            NEVER_LOSE_CONTROL,
            COLLECT_ALL_NOTES,
            COLLECT_ALL_TEXT,
            SOLVE_STASHES,
            DEFEAT_BLUE_FAIRY,
            DEFEAT_KING_OF_THEBES,
            MOONCHILD_DEATH,
            PUPPET_STRINGS,
            ORB_SHARDS,
            SON_OF_MOON,
            TEMPLE_PUZZLE,
            PLAYER_DEATH,
            ALL_GLYPHS,
            SWORD_ROOM,
            OUTSIDE_GARDEN,
            NO_SKIPPING,
            THE_SHACK,
            GAME_COMPLETED,
        };

        /// <summary>
        /// The member names are sent as Steam stat names.
        /// </summary>
        public enum Progression
        {
            JEWELLRY_BOX_PUZZLE,
            PROJECTOR_PUZZLE,
            PAINTINGS_PUZZLE,
            LIVING_PUPPETS_PUZZLE,
            SHELF_BOOK_PUZZLE,
            KING_OF_THEBES,
            TEMPLE_ENTRANCE_PUZZLE,
            PILLAR_TELLURIAN,
            PILLAR_GOLDEN_WOMB,
            PILLAR_BURNING_CRIMSON,
            PILLAR_MOONCHILD,
            GET_SWORD,
            VIKING_STATUE,
            GET_SWAN_HEART,
            DEFEAT_TELLURIAN,
        };

        // sistem platform for achievements
        public enum AchievementSystem
        {
            STEAM,      // where 0 means steam
            PSN,
            XBOX,
            none
        };

        // Our achievement list

        [Serializable]
        public class AchItem
        {
            public int UID;                                 // Perhaps used as index in data base
            public bool Achieved;                           // player already achieved
            public string ApiName = string.Empty;           // systems api name
            public string Title = string.Empty;             // Title of the Achievement 
            public string Description = string.Empty;       // The description itself
        }

        void Awake()
        {
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }

            // The inspector array is always rebuilt from the enum, one entry per member, with UID
            // equal to the enum position.
            Achievement[] allListedAchievements = Enum.GetValues(typeof(Achievement)) as Achievement[];

            Achievements = new AchItem[allListedAchievements.Length]; // must be equal or bigger than enum count 

            // iterate and set values
            for (int i = 0; i < allListedAchievements.Length; i++)
            {
                AchItem newAchievement = new AchItem();
                newAchievement.Achieved = false;
                newAchievement.ApiName = Enum.GetName(typeof(Achievement), allListedAchievements[i]); // internally given name, dash or underscore for whitespaces
                newAchievement.UID = i;
                Achievements[i] = newAchievement; // append
                newAchievement = null;
            }

        }

        /// <summary>
        /// Callbacks are registered only if Steam is already initialized. If not, they are never
        /// registered later.
        /// </summary>
        void OnEnable()
        {
            switch (CurrentSystem)
            {
                case AchievementSystem.STEAM:
                    steam_Setup();
                    break;
            }
        }


        // Update is called once per frame
        void Update()
        {
            if (CurrentSystem == AchievementSystem.none) return;
            if (!SteamManager.Initialized)
                return;

            // Stats are requested until the call reports success, retrying every frame.
            if (!m_RequestedStatus)
            {
                switch (CurrentSystem)
                {
                    case AchievementSystem.STEAM:
                        steam_requestStatus();  //Request user stats 
                        break;
                }
            }

            // A store is retried every frame until StoreStats returns true.
            if (m_StoreStats)
            {
                // Store stats in the Steam database.
                // https://partner.steamgames.com/index.php/doc/api/ISteamUserStats#StoreStats
                switch (CurrentSystem)
                {
                    case AchievementSystem.STEAM:
                        steam_storeStats();
                        break;
                }
            }
        }


        /// <summary>
        /// Unlock an achievement
        /// </summary>
        /// <param name="type">Achievement type</param>
        public void UnlockAchievement(Achievement type)
        {
            // The local flag is set even when no platform is active.
            updateAchievement(type, true);

            switch (CurrentSystem)
            {
                case AchievementSystem.STEAM:
                    SteamUserStats.SetAchievement(Enum.GetName(typeof(Achievement), type));
                    break;
            }

            // Store Achievement!
            m_StoreStats = true;
        }


        /// <summary>
        /// Handles all the progression achievements 
        /// </summary>
        public void SetProgression(Progression type, int progress = 1)
        {
            switch (CurrentSystem)
            {
                case AchievementSystem.STEAM:
                    // The stat is overwritten with progress, not added to.
                    SteamUserStats.SetStat(Enum.GetName(typeof(Progression), type), progress);
                    break;
            }

            // Should the achievement be saved 
            m_StoreStats = true;
        }

        // The way Steam handles this its all ur game data, not achir achievements not just adding a new key thats why it is empty
        public void ResetAllStats()
        {

        }

        private void updateAchievement(Achievement type, bool achieved = true)
        {
            foreach (AchItem achiev in Achievements)
            {
                if (achiev.ApiName == Enum.GetName(typeof(Achievement), type))
                {
                    // This always sets true and ignores the achieved argument.
                    achiev.Achieved = true;
                    break;
                }
            }
        }


        #region Steam Methods

        void steam_Setup()
        {
            if (!SteamManager.Initialized)
                return;

            // The app ID is cached so callbacks for other games can be filtered out.
            m_SteamGameID = new CGameID(SteamUtils.GetAppID());
            // Cache the GameID for use in the Callbacks
            c_SteamUserStatsReceived = Callback<UserStatsReceived_t>.Create(steam_OnUserStatsReceived);
            c_SteamUserStatsStored = Callback<UserStatsStored_t>.Create(steam_OnUserStatsStored);
            c_SteamUserAchievementStored = Callback<UserAchievementStored_t>.Create(steam_OnAchievementStored);

            // These need to be reset to get the stats upon an Assembly reload in the Editor.
            m_RequestedStatus = false;

        }

        private void steam_storeStats()
        {
            Debug.Log("steam_storeStats");
            var Success = SteamUserStats.StoreStats();
            // The store flag is only cleared when the call succeeded.
            m_StoreStats = !Success; // achievement unlocked or save progression
        }

        private void steam_requestStatus()
        {
            Debug.Log("steam_requestStatus");
            bool success = SteamUserStats.RequestCurrentStats();

            m_RequestedStatus = success; // stats recovered
        }

        #endregion



        #region Steam Callbacks

        private void steam_OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            if (!SteamManager.Initialized)
                return;

            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_SteamGameID != pCallback.m_nGameID)
            {
                return;
            }

            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                // Store Achievements 
                foreach (AchItem achievement in Achievements)
                {
                    // This fills Achieved straight from Steam, overriding any local unlock.
                    bool retrived = SteamUserStats.GetAchievement(achievement.ApiName, out achievement.Achieved);
                    if (retrived)
                    {
                        achievement.Title = SteamUserStats.GetAchievementDisplayAttribute(achievement.ApiName, "name");
                        achievement.Description = SteamUserStats.GetAchievementDisplayAttribute(achievement.ApiName, "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.ApiName +
                        "\nIs it registered in the Steam Partner site?");
                    }
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: Our stats data was stored!
        //-----------------------------------------------------------------------------
        private void steam_OnUserStatsStored(UserStatsStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_SteamGameID == pCallback.m_nGameID)
            {
                // Only an invalid-param result triggers a reload. Other failures are ignored.
                if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
                {
                    // One or more stats we set broke a constraint. They've been reverted,
                    // and we should re-iterate the values now to keep in sync.

                    // Fake up a callback here so that we re-load the values.
                    UserStatsReceived_t callback = new UserStatsReceived_t();
                    callback.m_eResult = EResult.k_EResultOK;
                    callback.m_nGameID = (ulong)m_SteamGameID;
                    steam_OnUserStatsReceived(callback);
                }
            }
        }

        //-----------------------------------------------------------------------------
        // Purpose: An achievement was stored
        //-----------------------------------------------------------------------------
        private void steam_OnAchievementStored(UserAchievementStored_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)m_SteamGameID == pCallback.m_nGameID)
            {
            }
        }

        #endregion



        public void Render()
        {
            if (!SteamManager.Initialized)
            {
                GUILayout.Label("Steamworks not Initialized");
                return;
            }
            GUILayout.Space(20f);
        }
    }
}
