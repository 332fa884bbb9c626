/*
 * Brings a level up after loading. StartScene stores an optional callback and runs showObjects,
 * which activates the flagged SceneObjects in batches and then calls SpawnPlayer. SpawnPlayer
 * places the player at a spawn transform chosen from the current and previous scene. After that,
 * showObjects sets up the profile camera, invokes the callback and, 2.5 s later, hides the loading
 * screen. Along the way SpawnPlayer sets the shadow type of every light to match the profile,
 * restores the battery charger to the inventory, posts ambience events and starts one-time music.
 * The static Instance points to the most recent starter, and HideScene deactivates the same
 * objects in batches.
 */
using UnityEngine;
using System.Collections;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.Interaction;
using Welmerio.Menu;

namespace Welmerio.Scene
{


    public class Welmerio_SceneStarter : MonoBehaviour
    {
        public Camera SceneCamera;
        public GameObject Alexander;
        public GameObject SceneRoot;
        [Space(20)]
        public static Welmerio_SceneStarter Instance; //The instance variable will take a reference to this class

        [HideInInspector]      
        public SceneObjects[] SceneObjects; //Objectos que participam da cena

        [Space(20)]

        [Header("Player Spawn Positions")]
        [Header("House")]
        public Transform PSP_HouseSaveSpot;
        public Transform PSP_HouseKitchenInside;
        public Transform PSP_HouseSubterrain;

        [Header("Backyard")]
        public Transform PSP_BackyardKitchen;
        public Transform PSP_BackyardWeel;
        public Transform PSP_BackyardGate;


        [Header("Forest")]
        public Transform PSP_ForestGate;
        public Transform PSP_SubterrainDoor;
        public Transform PSP_ForestSave;

        [Header("Subterrain")]
        public Transform PSP_SubWeelEntrance;
        public Transform PSP_SubForestDoor;
        public Transform PSP_SubHouseBasement;
        public Transform PSP_SubSaveMainTemple;

        /// <summary>
        /// Stored by StartScene and used once showObjects finishes, through MonoBehaviour.Invoke
        /// with a 0.1 s delay. Both must be set for the call to happen.
        /// </summary>
        private  MonoBehaviour callbackObj;
        private string callbackMethod = string.Empty;

        /// <summary>
        /// Yield instructions cached once and reused by every coroutine here. wait pauses the batch
        /// loops for at least a frame, and waitss holds the loading screen 2.5 s after spawning.
        /// </summary>
        private WaitForEndOfFrame frame = new WaitForEndOfFrame();
        private WaitForSeconds wait = new WaitForSeconds(0.001f);
        private WaitForSeconds waitss = new WaitForSeconds(2.5f);

        private void Awake()
        {
            //Se já existir uma referencia Instance da classe Welmerio_SceneStarter, destroi essa referencia
            //e passa a usar esta
            if (Instance != null)
                Destroy(Instance);


            // Destroy(Instance) above removes only the previous starter component, not its
            // GameObject, before this one takes its place.
            Instance = this;

        }




        public void StartScene(MonoBehaviour callback = null, string cMethod = null)
        {
            // Cancels any show, hide or music coroutine still running on this component, so
            // repeated calls don't overlap. Pending playSceneMusic posts are cancelled as well.
            StopAllCoroutines();

            callbackObj = callback;
            callbackMethod = cMethod;
            StartCoroutine(showObjects(this.SceneObjects));
        }




        [ExecuteInEditMode]
        public void ShowScene()
        {
            // This calls showObjects, which activates the objects flagged Active.
            StartCoroutine(showObjects(this.SceneObjects));
        }

        [ExecuteInEditMode]
        public void HideScene()
        {
            // Runs without the spawn, callback or loading-screen steps that showObjects performs.
            StartCoroutine(hideObjects(this.SceneObjects));
        }

        /// <summary>
        /// Returns early, leaving the player where it is and the state unchanged, in these cases:
        /// there is no system state; the scene is a menu or editorial one; Alexander or the player
        /// control is missing; the player is going from C_RainHammersGlass to D_House; or the scene
        /// is one of the final ones. Only the full path reaches SetPlayingState.
        /// </summary>
        public void SpawnPlayer() {
            if (Welmerio_SystemStates.Instance == null)
                return;

            // Started before the scene checks, so shadows are adjusted in every scene that has a
            // system state, including the menu and editorial ones.
            StartCoroutine(SetLightSettings());
            //Se a cena for uma das editorials, não fazer verificações + spawns
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.None || Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.A_Menu || Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.B_TheStrand ||Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.C_RainHammersGlass || Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.O_Credits)
            {
                return;
            }

            //Se não existir Alexander na cena não fazer ações abaixo
            if (Alexander == null)
                return;

            //Se não existir PlayerControl. não fazer ações abaixo
            if (Welmerio_PlayerControl.Instance == null)
                return;

            Welmerio_ProfileManager.Instance.CheckPuzzles();
            // If the BatteryCharger was ever collected but is not in the inventory, it is put back
            // there on each spawn.
            if (Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.BatteryCharger))
                if(!Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger))
                    Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, true);

            //Verificar onde o player está inicialmente e setar conforme ultimo save point
            Welmerio_SystemStates systemState = Welmerio_SystemStates.Instance;
            Welmerio_PlayerControl player = Welmerio_PlayerControl.Instance;

            // These stay at zero and identity if no branch below assigns them. For example,
            // entering E_Backyard from a scene other than D_House, D_House_Xmas, F_Forest or
            // G_Subterrain moves the player to the world origin.
            Vector3 playerNewPosition = Vector3.zero;
            Quaternion playerNewRotation = Quaternion.identity;

            //Deixar uma exceção caso o player morra durante a que determina quando o player morreu na cela e ressurja em casa
            if (systemState.LastScene == Welmerio_SystemStates.Scenes.C_RainHammersGlass && systemState.CurrentScene == Welmerio_SystemStates.Scenes.D_House )
            {
                  return;
            }

            // Returns before the switch, so the final scenes keep their own placement and
            // SetPlayingState is not called here.
            if(systemState.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle || systemState.CurrentScene == Welmerio_SystemStates.Scenes.I_FinalCutscene)
                return;

            switch (systemState.CurrentScene)
            {
                case Welmerio_SystemStates.Scenes.D_House:
                {
                    // Arriving from E_Backyard puts the player in the kitchen. Any other previous
                    // scene uses the house save spot.
                    if (systemState.LastScene != Welmerio_SystemStates.Scenes.E_Backyard)
                    {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(200);
                        playerNewPosition = PSP_HouseSaveSpot.position;
                        playerNewRotation = PSP_HouseSaveSpot.rotation;
                    }
                    else
                    {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(-180);
                        playerNewPosition = PSP_HouseKitchenInside.position;
                        playerNewRotation = PSP_HouseKitchenInside.rotation;
                    }

                    break;
                }   

                case Welmerio_SystemStates.Scenes.E_Backyard:
                {
                    //Verificar se e de qual cena veio o player e mudar a posição e rotação de acordo
                    if (systemState.LastScene == Welmerio_SystemStates.Scenes.D_House || systemState.LastScene == Welmerio_SystemStates.Scenes.D_House_Xmas)
                    {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(-177);
                        playerNewPosition = PSP_BackyardKitchen.position;
                        playerNewRotation = PSP_BackyardKitchen.rotation;

                         // Music posted through playSceneMusic with save enabled is recorded in
                         // the profile, so HasMusicPlayed makes these one-time stings play only on
                         // the first entry.
                         if(!Welmerio_ProfileManager.Instance.HasMusicPlayed("play_mx_backyard_sti_enter"))
                            StartCoroutine(playSceneMusic("play_mx_backyard_sti_enter"));
                    }

                    if (systemState.LastScene == Welmerio_SystemStates.Scenes.F_Forest)
                    {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(107);
                        playerNewPosition = PSP_BackyardGate.position;
                        playerNewRotation = PSP_BackyardGate.rotation;
                    }

                    if (systemState.LastScene == Welmerio_SystemStates.Scenes.G_Subterrain)
                    
                    {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(5);
                        playerNewPosition = PSP_BackyardWeel.position;
                        playerNewRotation = PSP_BackyardWeel.rotation;
                    }

                    break;
                }   

                case Welmerio_SystemStates.Scenes.F_Forest:
                {
                    // Arriving from anywhere other than E_Backyard or G_Subterrain is treated as a
                    // respawn at the forest save spot.
                    if(systemState.LastScene != Welmerio_SystemStates.Scenes.E_Backyard && systemState.LastScene  != Welmerio_SystemStates.Scenes.G_Subterrain )
                    {
                        //Estou sendo spawnado na forest Save Spot
                        playerNewPosition = PSP_ForestSave.position;
                        playerNewRotation = PSP_ForestSave.rotation;
                    }
                    else {

                        if(systemState.LastScene == Welmerio_SystemStates.Scenes.E_Backyard)
                        {
                            Welmerio_PlayerCamera.Instance.SetManualRotation(-90);
                            playerNewPosition = PSP_ForestGate.position;
                            playerNewRotation = PSP_ForestGate.rotation;

                            if (!Welmerio_ProfileManager.Instance.HasMusicPlayed("play_mx_forest_sti_enter"))
                                StartCoroutine(playSceneMusic("play_mx_forest_sti_enter"));
                        }

                        if(systemState.LastScene == Welmerio_SystemStates.Scenes.G_Subterrain)
                        {
                            Welmerio_PlayerCamera.Instance.SetManualRotation(7);
                            playerNewPosition = PSP_SubterrainDoor.position;
                            playerNewRotation = PSP_SubterrainDoor.rotation;
                        }

                    }

                    

                    // Posted on every forest entry. With save set to false it is never recorded,
                    // so HasMusicPlayed never blocks it.
                    StartCoroutine(playSceneMusic("play_mx_forest_amb_generic",false));

                    break;
                }   

                case Welmerio_SystemStates.Scenes.G_Subterrain:
                {
                    //Se surgiu por completo do subterrâneo é calculado com qual save point ele inicializa
                    if (systemState.LastScene != Welmerio_SystemStates.Scenes.E_Backyard && systemState.LastScene != Welmerio_SystemStates.Scenes.F_Forest)
                    {
                        // A respawn lands at the main-temple save spot only when that is the
                        // profile's save point. Any other save point uses the house basement.
                        if (Welmerio_ProfileManager.Instance.CurrentProfile.SavePoint == Welmerio_SchemeManager.SavePonts.SaveMainTemple)
                        {
                            playerNewPosition = PSP_SubSaveMainTemple.position;
                            playerNewRotation = PSP_SubSaveMainTemple.rotation;
                            Welmerio_PlayerCamera.Instance.SetManualRotation(-180);
                        }
                        else
                        {
                            playerNewPosition = PSP_SubHouseBasement.position;
                            playerNewRotation = PSP_SubHouseBasement.rotation;
                            Welmerio_PlayerCamera.Instance.SetManualRotation(0);

                        }

                    }
                    else
                    {
                        //Volta pela escada ou pelo quintar ou pela floresta
                        if (systemState.LastScene == Welmerio_SystemStates.Scenes.E_Backyard)
                        {
                            Welmerio_PlayerCamera.Instance.SetManualRotation(150);
                            playerNewPosition = PSP_SubWeelEntrance.position;
                            playerNewRotation = PSP_SubWeelEntrance.rotation;
                        }

                        if (systemState.LastScene == Welmerio_SystemStates.Scenes.F_Forest)
                        {
                            Welmerio_PlayerCamera.Instance.SetManualRotation(180);
                            playerNewPosition = PSP_SubForestDoor.position;
                            playerNewRotation = PSP_SubForestDoor.rotation;
                        }
                    }


                    // These ambience events go straight to AkSoundEngine on the player's camera
                    // GameObject instead of through playSceneMusic. They play on every entry, with
                    // no half-second delay and no profile record.
                    if (Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
                        AkSoundEngine.PostEvent("play_mx_subterrain_amb_drone", player.PComponents.Camera.gameObject);

                    AkSoundEngine.PostEvent("play_mx_subterrain_amb_generic", player.PComponents.Camera.gameObject);

                    if (Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.SwanHeart))
                    {
                        AkSoundEngine.PostEvent("play_mx_subterrain_amb_final", player.PComponents.Camera.gameObject);
                    }
                   
                    break;
                }

                case Welmerio_SystemStates.Scenes.D_House_Xmas:
                {
                    //D_House_XMAS leva pra cozinha, olhar pra figueira grande e carregar a lanterna
                    Welmerio_PlayerCamera.Instance.SetManualRotation(-180);
                    playerNewPosition = PSP_HouseKitchenInside.position;
                    playerNewRotation = PSP_HouseKitchenInside.rotation;

                    // The saved profile energy and the live flashlight are both set to maximum, so
                    // the two agree after spawning.
                    Welmerio_ProfileManager.Instance.CurrentProfile.FlahsLightCurrentEnergy = player.PFlashLight.MaximumEnergy;
                    player.PFlashLight.CurrentEnergy = player.PFlashLight.MaximumEnergy;

                    break;
                }

                case Welmerio_SystemStates.Scenes.H_FinalBattle:
                {
                        
                    break;
                }

                default:
                {
                    getDefaultSaveRespawn(systemState.CurrentScene, out playerNewPosition, out playerNewRotation);
                    break;
                }
            }


          


            // Applied only after the switch, so the placement happens once with whichever pose the
            // branches left.
            player.PComponents.PTransform.position = playerNewPosition;
            player.PComponents.PTransform.rotation = playerNewRotation;

            Welmerio_SystemStates.Instance.SetPlayingState();
        }

        /// <summary>
        /// Maps D_House, E_Backyard, F_Forest and G_Subterrain to their save-spot transforms. Any
        /// other scene leaves p at zero and r at identity.
        /// </summary>
        void getDefaultSaveRespawn(Welmerio_SystemStates.Scenes scene, out Vector3 p, out Quaternion r)
        {
            p = Vector3.zero;
            r = Quaternion.Euler(Vector3.zero);
            switch (scene)
            {
                case Welmerio_SystemStates.Scenes.D_House:
                {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(200);
                        p = PSP_HouseSaveSpot.position;
                        r = PSP_HouseSaveSpot.rotation;
                        break;
                }

                case Welmerio_SystemStates.Scenes.E_Backyard:
                {
                    p = PSP_BackyardKitchen.position;
                    r = PSP_BackyardKitchen.rotation;
                    break;
                }

                case Welmerio_SystemStates.Scenes.F_Forest:
                {
                    p = PSP_ForestSave.position;
                    r = PSP_ForestSave.rotation;
                    break;
                }

                case Welmerio_SystemStates.Scenes.G_Subterrain:
                {
                        Welmerio_PlayerCamera.Instance.SetManualRotation(163);
                        p = PSP_SubSaveMainTemple.position;
                        r = PSP_SubSaveMainTemple.rotation;
                       
                    break;
                }

                    
                    
            }



        }

        /// <summary>
        /// Activates only entries flagged Active that are currently inactive and never deactivates
        /// anything. Every 300 entries it yields on wait to spread the work across frames. For
        /// example, 750 entries run as batches of 300, 300 and 150 with two pauses.
        /// </summary>
        IEnumerator showObjects(SceneObjects[] o)
        {
            //Ativar objetos da cena
            if (o!= null && o.Length > 0)
            {
                int limit = 0;
                for (int i = 0; i < o.Length; i++)
                {
                    if (o[i].Go != null)
                    {
                        //if startActive
                        if (o[i].Active && !o[i].Go.activeSelf)
                        {
                            o[i].Go.SetActive(true);
                        }
                    }

                    limit++;
                    if(limit >= 300)
                    {
                        limit = 0;
                        yield return wait;
                    }

                }
            }


            //Spawnar Jogador
            SpawnPlayer();

            // Runs after SpawnPlayer, so the profile camera is set up with the player already in
            // position.
            if (Welmerio_SystemManager.Instance != null)
                Welmerio_SystemManager.Instance.SetupProfileCamera();


            //Adicionar delegate no fim do selccionamento da cena/ UI
            if (callbackObj != null && !string.IsNullOrEmpty(callbackMethod))
                callbackObj.Invoke(callbackMethod,0.1f);

            // The loading screen stays up for 2.5 s after the spawn and callback, then HideLoading
            // is called with 0.8.
            yield return waitss;
            
            if(Welmerio_Loading.Instance != null)
                Welmerio_Loading.Instance.HideLoading(0.8f);
        }

        

        /// <summary>
        /// Deactivates every active Go whatever its Active flag, yielding after each 700 entries.
        /// It does not spawn the player, call back or touch the loading screen.
        /// </summary>
        IEnumerator hideObjects(SceneObjects[] o)
        {

            //Desativar objetos da cena
            if (o != null && o.Length > 0)
            {
                int limit = 0;
                for (int i = 0; i < o.Length; i++)
                {
                    if (o[i].Go != null)
                    {
                        if ( o[i].Go.activeSelf)
                        {
                            o[i].Go.SetActive(false);
                        }
                    }

                    limit++;
                    if (limit >= 700)
                    {
                        limit = 0;
                        yield return wait;
                    }
                        
                }
            }
        }

        //Se salvara ou não
        IEnumerator playSceneMusic(string music,bool save = true)
        {
            // Creates a new GameObject to carry the event, then posts the event 0.5 s later. When
            // save is true, the event name is stored in the profile, which is what HasMusicPlayed
            // checks on later entries.
            GameObject go = new GameObject("valnetix_music_FTO");

            yield return new WaitForSeconds(0.5f);
            AkSoundEngine.PostEvent(music, go);

            if (save)
                Welmerio_ProfileManager.Instance.SaveMusicPlayed(music);

            // The forest entry sting also unlocks an achievement. This depends on the exact event
            // string passed in.
            if (music == "play_mx_forest_sti_enter" && Welmerio_Achievements.Instance != null)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.OUTSIDE_GARDEN);
            }
        }

        /// <summary>
        /// A ShadowsResolution above 1 selects hard shadows, and anything else selects soft. Lights
        /// with shadows off stay off. In soft mode Hard becomes Soft, and in hard mode Soft becomes
        /// Hard. Example: 0 gives soft shadows, and 3 gives hard.
        /// </summary>
        IEnumerator SetLightSettings()
        {
            Light[] ls = FindObjectsOfType<Light>();

            //Faz essa escolha dependendo do valor de ShadowResolusion 
            // 1 == Softshadows
            // 2 == Hardshadows 
             bool soft = true;

            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution > 1)
            {
                soft = false;
            }

            for (int i = 0; i < ls.Length; i++)
            {
                if (ls[i].shadows != LightShadows.None)
                {
                    if (soft && ls[i].shadows != LightShadows.Soft)
                        ls[i].shadows = LightShadows.Soft;
                    else if(!soft && ls[i].shadows == LightShadows.Soft)
                        ls[i].shadows = LightShadows.Hard;
                }

            }

            // All changes are made before this single one-frame yield, so they take effect in the
            // frame the coroutine starts.
            yield return frame;
        }
    }
}
