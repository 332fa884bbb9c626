/*
 * Boots and runs the game as one persistent singleton. On Start it finds the "_UI" root, makes
 * sure the Wwise audio and Rewired event-system objects exist, creates the profile manager, picks
 * a text language from the OS and builds the UI under the root. One second later it starts a
 * chain: ReadSettingsData, then ReadProfileData, then finishSetup. Each stage loads a binary file
 * from persistentDataPath, or writes a default one and reads it back, and quits outside the editor
 * if writing fails. Values in Welmerio_ProfileManager.Instance.CurrentProfileCfg are pushed into
 * quality, screen, shadow, post-processing and Wwise volume settings, and scene changes are handed
 * to Welmerio_SceneLoader.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using Rewired;
using Welmerio.Scene;
using Welmerio.Menu;

namespace Welmerio.System
{
	public class Welmerio_SystemManager: MonoBehaviour
	{
		#region Singleton
		/// <summary>
		/// Set by the first Awake that runs. Any later copy destroys only its own component, not
		/// its GameObject, and returns, so Instance keeps pointing at the first one.
		/// </summary>
		public static Welmerio_SystemManager Instance;
		/// <summary>
		/// Recomputed on every OnGUI call by detectHardware and exposed through GetInputState.
		/// </summary>
		public enum InputState
		{
			MouseKeyboard,
			Joystick
		}
		/// <summary>
		/// Member names double as language file names: SetTextLanguage passes Enum.GetName, so BR
		/// makes LoadLanguageFile look for Data/Lang/BR.xml, then Lang/BR.xml, then a Resources
		/// text asset named BR.
		/// </summary>
		public enum Language{
			EN, BR, SE, ES
		};

		/// <summary>
		/// Shared base name for both save files: settings go to
		/// persistentDataPath/welmerio_legacy.settings and profiles to the same name with .profile.
		/// Reads take the first file found with the extension, whatever its base name.
		/// </summary>
		private static readonly string FileName 			= "welmerio_legacy";
		private static readonly string PorfileExtension		= ".profile";
		private static readonly string SettingsExtension	= ".settings";

		public string GAME_VERSION = "0.21.3";
		public bool SHOW_FPS = false;
		/// <summary>
		/// OnGUI keeps UI_SaveStatus active exactly while this is true.
		/// </summary>
		public bool SHOW_STS = false;
		/// <summary>
		/// When true, finishSetup does not load the main menu; it hides the loading screen and sets
		/// up the camera of the scene already open.
		/// </summary>
		public bool DEV_MODE = false;

		[Header("** Language **")]
		public Language CurrentTextLanguage;
		public Language CurrentVoiceLanguage;
		/// <summary>
		/// Replaced on every LoadLanguageFile call, and by an empty definition when loading fails.
		/// </summary>
		public Welmerio_LanguageDefinition	LanguageDefinition;

		[Header("** InGame Prefabs **")]
		public GameObject	WWiseAudioPrefab;
		public GameObject 	EventSystemPrefab;

		/// <summary>
		/// Each of these prefabs except UI_SaveStatus is instantiated once by the setup methods and
		/// parented under the _UI root; the instances are kept in the private fields below.
		/// </summary>
		[Header("** UI Prefabs **")]
		public GameObject 	GameOptionsMenuPrefab;
		public GameObject	UI_PlayerHUD;
		public GameObject 	UI_HelpMessagesPrefab; 
		public GameObject	UI_YesOrNoQuestionPrefab; 
		public GameObject	UI_CollectItemsCanvasPrefab;
		public GameObject 	UI_MenuIngamePrefab;
		public GameObject	UI_SymbolCanvasPrefab;
		public GameObject	UI_InventoryCanvasPrefab;
		public GameObject	UI_GameOverPrefab;
		public GameObject 	UI_Console;
		public GameObject	UI_SaveSlots;
		/// <summary>
		/// Not instantiated: OnGUI calls SetActive on this object directly.
		/// </summary>
		public GameObject	UI_SaveStatus;

		/// <summary>
		/// EnableIngameUI toggles six of these instances and destroyGameObjects destroys nine;
		/// _uiSaveSlots is touched by neither.
		/// </summary>
		private GameObject	_uiPlayerHUD;
		private GameObject 	_uiHelpMessages;
		private GameObject 	_uiYesOrNoQuestion;
		private GameObject	_uiCollectItemsCanvas;
		private GameObject 	_uiMenuIngame;
		private GameObject	_uiSymbolCanvas;
		private GameObject	_uiInventoryCanvas;
		private GameObject	_uiGameOverCanvas;
		private GameObject	_uiConsoleCanvas;
		private GameObject	_uiSaveSlots;

		/// <summary>
		/// Found by name in Start and kept across scene loads, so every UI object parented under it
		/// survives scene changes too. If it is missing, setupInGameUI and setupSaveSlots create
		/// nothing.
		/// </summary>
		private GameObject 	_uiGO;
		private InputState	m_InputState;

		/// <summary>
		/// Taken from the scene camera's PostProcessingBehaviour in SetupProfileCamera;
		/// applyPostProccessProfile and ApplyBrightness write the player's options into it.
		/// </summary>
		private PostProcessingProfile _profile;

		#endregion
		public PostProcessingProfile	PostProccess
		{
			get {
				return _profile;
			}
		}
	
		private void Awake()
		{
			if (Instance != null)
			{
				UnityEngine.Object.Destroy(this);
				return;
			}

			Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// _uiGO must be found before SetupGameStart, because the setup steps parent their objects
		/// under it. ReadSettingsData is invoked by name one second later while the black loading
		/// screen is showing.
		/// </summary>
		private void Start()
		{
			_uiGO = GameObject.Find("_UI");
			UnityEngine.Object.DontDestroyOnLoad(_uiGO);

			setupWwiseAuidioSystem();
			setupEventSystem();
			SetupGameStart();

			if (Welmerio_Loading.Instance != null)
			{
				Welmerio_Loading.Instance.ShowBlackLoading();
			}

			Invoke("ReadSettingsData", 1.0f);
		}

		/// <summary>
		/// Does nothing in the editor, in the main menu or while loading. Otherwise losing focus
		/// freezes time and posts the pause sound event, and regaining focus sets timeScale to 1
		/// whatever its value was before.
		/// </summary>
		private void OnApplicationFocus(bool hasFocus)
		{
			if (Welmerio_SystemStates.Instance == null)
			{
				return;
			}

			if (UnityEngine.Application.isEditor || Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.MainMenu ||
				Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Loading)
			{
				return;
			}
			
			if (hasFocus)
			{
				Time.timeScale = 1.0f;
				AkSoundEngine.PostEvent("resume_all_sound", this.gameObject);
			}
			else
			{
				Time.timeScale = 0.0f;
				AkSoundEngine.PostEvent("pause_all_sound", this.gameObject);
			}
		}

		/// <summary>
		/// Same rules as OnApplicationFocus with the flag inverted: true pauses time and sound,
		/// false resumes both.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (Welmerio_SystemStates.Instance == null)
			{
				return;
			}

			if (UnityEngine.Application.isEditor || Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.MainMenu ||
				Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Loading)
			{
				return;
			}
			
			if (pauseStatus)
			{
				Time.timeScale = 0.0f;
				AkSoundEngine.PostEvent("pause_all_sound", this.gameObject);
			}
			else
			{
				Time.timeScale = 1.0f;
				AkSoundEngine.PostEvent("resume_all_sound", this.gameObject);
			}
		}

		/// <summary>
		/// Stops every sound event, unloads the sound banks and, when Steam is running, shuts it
		/// down, ignoring any error from that. CancelQuit at the end keeps the application alive so
		/// DelayedQuit can shut the sound engine down and then end the process itself.
		/// </summary>
		private void OnApplicationQuit()
		{
			Welmerio_SystemStates.Instance.CurrentState = Welmerio_SystemStates.GameState.PauseMenu;
		
			AkSoundEngine.PostEvent("stop_all_sound", this.gameObject);
			AkSoundEngine.PostEvent("stop_all_sound_gameobject", this.gameObject);
			AkSoundEngine.PostEvent("stop_all_amb", this.gameObject);
			Welmerio_WiseBankLoader.Instance.UnloadAll();

			StartCoroutine(DelayedQuit());

			try
			{
				if (Welmerio_Achievements.Instance != null && SteamManager.Initialized && Steamworks.SteamAPI.IsSteamRunning())
				{
					Steamworks.SteamAPI.Shutdown();
				}
			}
			catch (Exception)
			{

			}

			UnityEngine.Application.CancelQuit();
		}

		/// <summary>
		/// Waits one second so the stop events can play out, terminates the sound engine and waits
		/// for the end of the frame. Outside the editor it then kills the process; in the editor
		/// nothing more happens.
		/// </summary>
		private global::System.Collections.IEnumerator DelayedQuit()
		{
			yield return new WaitForSeconds(1.0f);
			AkSoundEngineController.Instance.Terminate();
			yield return new WaitForEndOfFrame();

			if (!UnityEngine.Application.isEditor)
			{
				global::System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}

		#region GameManager Functions

		/// <summary>
		/// OnGUI can run several times per frame, so input detection and the save-status toggle run
		/// on every GUI event. activeSelf is checked first so SetActive is only called when the
		/// state actually changes.
		/// </summary>
		private void OnGUI()
		{
			detectHardware();
			
			if (SHOW_STS && !UI_SaveStatus.activeSelf)
			{
				UI_SaveStatus.SetActive(true);
			}
			if (!SHOW_STS && UI_SaveStatus.activeSelf)
			{
				UI_SaveStatus.SetActive(false);
			}
		}

		#endregion
		public InputState	GetInputState()
		{
			return m_InputState;
		}

		/// <summary>
		/// Uses the last active controller of Rewired player 0, or the first joystick or the
		/// keyboard when none is active yet. A joystick switches the state to Joystick, and a mouse
		/// or keyboard switches it back; other controller types leave it as it was. For example,
		/// joystick input followed by a mouse move gives Joystick, then MouseKeyboard.
		/// </summary>
		private void detectHardware()
		{
			Rewired.Player	p = ReInput.players.GetPlayer(0);
			Controller c = p.controllers.GetLastActiveController();

			if (c == null)
			{
				if (p.controllers.joystickCount > 0)
				{
					c = p.controllers.Joysticks[0];
				}
				else
				{
					c = p.controllers.Keyboard;
				}
			}

			if (c.type == ControllerType.Joystick && m_InputState == InputState.MouseKeyboard)
			{
				m_InputState = InputState.Joystick;
			}
			if (m_InputState == InputState.Joystick)
			{
				if (c.type == ControllerType.Mouse || c.type == ControllerType.Keyboard)
				{
					m_InputState = InputState.MouseKeyboard;
				}
			}
		}

		/// <summary>
		/// Last step of the startup chain, reached from ReadProfileData.
		/// </summary>
		private void finishSetup()
		{
			if (!DEV_MODE)
			{
				LoadMainMenu();
			}
			else
			{
				if (Welmerio_Loading.Instance != null)
				{
					Welmerio_Loading.Instance.HideLoading(0.1f);
					Welmerio_Loading.Instance.HideLoadingIcon();
				}
				SetupProfileCamera();
			}
		}

		/// <summary>
		/// Instantiates new objects on every call, so calling it again after Start duplicates the
		/// profile manager and the UI.
		/// </summary>
		public void SetupGameStart()
		{
			#region Profile Manager
			setupProfileManager();
			#endregion
			#region Language
			detectLanguage();
			#endregion
			#region Settings
			setupGameOptions();
			#endregion

			#region In Game UI
			setupInGameUI();
			#endregion
			#region Save Slots UI
			setupSaveSlots();
			#endregion
		}

		private void setupProfileManager()
		{
			// A fresh GameObject is created on each call; the ProfileManager component added here
			// is what Welmerio_ProfileManager.Instance is expected to point to later.
			GameObject ob = new GameObject();
			ob.name = "_ProfileManager";
			ob.AddComponent<Welmerio_ProfileManager>();
		}

		private void setupEventSystem()
		{
			#region Event System
			// Reuses an existing scene object with this name, otherwise instantiates the prefab;
			// either way the object is kept across scene loads.
			GameObject go = GameObject.Find("_RewiredEventSystem");
			if (go == null)
			{
				go = UnityEngine.MonoBehaviour.Instantiate(EventSystemPrefab);
			}
			UnityEngine.Object.DontDestroyOnLoad(go);
			#endregion
		}

		private void setupWwiseAuidioSystem()
		{
			GameObject wwiseAudio = GameObject.Find("_WwiseAudio");
			if (wwiseAudio == null)
			{
				wwiseAudio = UnityEngine.MonoBehaviour.Instantiate(WWiseAudioPrefab);
			}
			UnityEngine.Object.DontDestroyOnLoad(wwiseAudio);
		}

		/// <summary>
		/// Returns quietly when there is no scene starter or camera. _profile is replaced and the
		/// options re-applied only when the camera carries a PostProcessingBehaviour.
		/// </summary>
		public void SetupProfileCamera()
		{
			if (Welmerio_SceneStarter.Instance == null)
			{
				return;
			}

			if (Welmerio_SceneStarter.Instance.SceneCamera == null)
			{
				return;
			}

			Camera sceneCamera = Welmerio_SceneStarter.Instance.SceneCamera;
			if (sceneCamera != null)
			{
	            var behaviour = sceneCamera.GetComponent<PostProcessingBehaviour>();
	            if (behaviour != null)
	            {
	            	_profile = behaviour.profile;
	            	applyPostProccessProfile();
	            }	            
	        }
		}

		/// <summary>
		/// Reuses a scene object named _GameOptions or instantiates the prefab. Parenting it under
		/// _UI keeps it alive across scene loads.
		/// </summary>
		private void setupGameOptions()
		{
			#region Game Options
			GameObject go = GameObject.Find("_GameOptions");
			if (go == null)
			{
				go = UnityEngine.MonoBehaviour.Instantiate(GameOptionsMenuPrefab) as GameObject;
			}
			go.transform.SetParent(_uiGO.transform);
			#endregion
		}

		private void setupInGameUI()
		{
			if (_uiGO != null)
			{
				#region HUD
				_uiPlayerHUD = UnityEngine.MonoBehaviour.Instantiate(UI_PlayerHUD) as GameObject;
				_uiPlayerHUD.transform.SetParent(_uiGO.transform);
				#endregion

				#region Help Messages UI
				_uiHelpMessages = UnityEngine.MonoBehaviour.Instantiate(UI_HelpMessagesPrefab) as GameObject;
				_uiHelpMessages.transform.SetParent(_uiGO.transform);
				#endregion

				#region Collectible Items UI
				_uiCollectItemsCanvas = UnityEngine.MonoBehaviour.Instantiate(UI_CollectItemsCanvasPrefab) as GameObject;
				_uiCollectItemsCanvas.transform.SetParent(_uiGO.transform);
				#endregion

				#region Questions UI
				_uiYesOrNoQuestion = UnityEngine.MonoBehaviour.Instantiate(UI_YesOrNoQuestionPrefab) as GameObject;
				_uiYesOrNoQuestion.transform.SetParent(_uiGO.transform);
				#endregion

				#region Inventory UI
				_uiInventoryCanvas = UnityEngine.MonoBehaviour.Instantiate(UI_InventoryCanvasPrefab) as GameObject;
				_uiInventoryCanvas.transform.SetParent(_uiGO.transform);
				#endregion

				#region Ingame Menu UI
				_uiMenuIngame = UnityEngine.MonoBehaviour.Instantiate(UI_MenuIngamePrefab) as GameObject;
				_uiMenuIngame.transform.SetParent(_uiGO.transform);
				#endregion

				#region Symbol's Canvas
				_uiSymbolCanvas = UnityEngine.MonoBehaviour.Instantiate(UI_SymbolCanvasPrefab) as GameObject;
				_uiSymbolCanvas.transform.SetParent(_uiGO.transform);
				#endregion

				#region GameOver Canvas
				_uiGameOverCanvas = UnityEngine.MonoBehaviour.Instantiate(UI_GameOverPrefab) as GameObject;
				_uiGameOverCanvas.transform.SetParent(_uiGO.transform);
				#endregion

				#region Console Canvas
				_uiConsoleCanvas = UnityEngine.MonoBehaviour.Instantiate(UI_Console) as GameObject;
				_uiConsoleCanvas.transform.SetParent(_uiGO.transform);
				#endregion
			}
		}

		private void setupSaveSlots()
		{
			if (_uiGO != null)
			{
				_uiSaveSlots = UnityEngine.MonoBehaviour.Instantiate(UI_SaveSlots) as GameObject;
				_uiSaveSlots.transform.SetParent(_uiGO.transform);
			}
		}

		/// <summary>
		/// Destruction is delayed by the one-second wait inside destroyGameObjects.
		/// </summary>
		private void removeDontDestroyObjects()
		{
			StartCoroutine(destroyGameObjects());
		}

		/// <summary>
		/// Needs setupInGameUI to have run with _UI present, or these fields are null. Help
		/// messages, questions, inventory and save slots are left as they are.
		/// </summary>
		public void EnableIngameUI(bool e)
		{
			_uiPlayerHUD.SetActive(e);
			_uiCollectItemsCanvas.SetActive(e);
			_uiMenuIngame.SetActive(e);
			_uiSymbolCanvas.SetActive(e);
			_uiGameOverCanvas.SetActive(e);
			_uiConsoleCanvas.SetActive(e);
		}

		/// <summary>
		/// After one second, destroys all nine in-game UI instances; the save-slot and game-options
		/// objects are kept. The fields still hold the destroyed objects afterwards.
		/// </summary>
		global::System.Collections.IEnumerator destroyGameObjects()
		{
			yield return new WaitForSeconds(1.0f);
			Destroy(_uiPlayerHUD);
			Destroy(_uiHelpMessages);
			Destroy(_uiYesOrNoQuestion);
			Destroy(_uiCollectItemsCanvas);
			Destroy(_uiMenuIngame);
			Destroy(_uiSymbolCanvas);
			Destroy(_uiInventoryCanvas);
			Destroy(_uiGameOverCanvas);
			Destroy(_uiConsoleCanvas);
		}

		#region Language
		/// <summary>
		/// Maps the OS language to a game language, for example Swedish gives SE and Portuguese
		/// gives BR; any other language falls back to EN.
		/// </summary>
		private void detectLanguage()
		{
			Language lg = Language.EN;
			switch (UnityEngine.Application.systemLanguage)
			{
				case SystemLanguage.Spanish: 
					lg = Language.ES;
					break;

				case SystemLanguage.Portuguese: 
					lg = Language.BR;
					break;

				case SystemLanguage.Swedish: 
					lg = Language.SE;
					break;

				default:
					lg = Language.EN;
					break;
			}

			SetTextLanguage(lg);
		}

		/// <summary>
		/// Stores the choice and reloads the text, so SetTextLanguage(Language.ES) ends up calling
		/// LoadLanguageFile("ES").
		/// </summary>
		public void SetTextLanguage(Language lg) 
		{
			CurrentTextLanguage 	= lg;
			
			LoadLanguageFile(Enum.GetName(typeof(Language), CurrentTextLanguage));
		}

		public void SetVoiceLanguage(Language flg) 
		{
			Language lg = Language.EN;
			
			CurrentVoiceLanguage = lg;
		}

		/// <summary>
		/// Looks on disk in the relative paths Data/Lang and then Lang, with fallbacks under the
		/// current directory. If no file is found, it parses a Resources TextAsset with the bare
		/// name. Any exception, including a missing resource, leaves an empty definition instead.
		/// </summary>
		public void LoadLanguageFile (string filename = "EN")
		{
	        try
	        {
	            global::System.Xml.Serialization.XmlSerializer reader = new global::System.Xml.Serialization.XmlSerializer(typeof(Welmerio_LanguageDefinition));

	            bool isFileSystem	= true;
				string fileName		= "";
				string dataFilename = "Data/Lang/" + filename + ".xml";
				string runtimeFilename = "Lang/" + filename + ".xml";

				if (!global::System.IO.File.Exists(dataFilename))
				{
					if (!global::System.IO.File.Exists(runtimeFilename))
					{
						fileName = global::System.IO.Path.Combine(global::System.IO.Directory.GetCurrentDirectory(), "Data/Lang/" + filename + ".xml");
						if (!global::System.IO.File.Exists(dataFilename))
						{
							fileName	= global::System.IO.Path.Combine(global::System.IO.Directory.GetCurrentDirectory(), "Lang/" + filename + ".xml");
						}
					}
					else
					{
						fileName = runtimeFilename;
					}
				}
				else
				{
					fileName = dataFilename;
				}
				
				// From here on, when isFileSystem is false, fileName holds the XML text of the
				// resource rather than a path.
				if (!global::System.IO.File.Exists(fileName))
				{
					isFileSystem = false;
					TextAsset textAsset = Resources.Load<TextAsset>(filename);
					fileName = textAsset.text;
					Resources.UnloadAsset(textAsset);
				}
				
	            if (isFileSystem)
	            {
		            global::System.IO.FileStream file = new global::System.IO.FileStream(fileName, global::System.IO.FileMode.Open);
		            global::System.Xml.XmlReader xmlreader = global::System.Xml.XmlReader.Create(file);

	                Welmerio_LanguageDefinition languageFileXML = (Welmerio_LanguageDefinition)reader.Deserialize(xmlreader);
		            file.Close();

					LanguageDefinition				= languageFileXML;
					languageFileXML					= null;
	            }
	            else
	            {
		            // Resource text is parsed from memory through a StringReader, because there is
		            // no file to open.
		            global::System.IO.TextReader text	= new global::System.IO.StringReader(fileName);
	            	global::System.Xml.XmlReader xmlreader	= global::System.Xml.XmlReader.Create(text);

	                Welmerio_LanguageDefinition languageFileXML = (Welmerio_LanguageDefinition)reader.Deserialize(xmlreader);

					LanguageDefinition				= languageFileXML;
					languageFileXML					= null;
				}
	        }
	        catch(Exception)
	        {
	            // A failed load still replaces LanguageDefinition, with a default-constructed
	            // object, so the previous language's text does not stay in place.
	            LanguageDefinition = new Welmerio_LanguageDefinition();
	        }
		}
		#endregion

		#region Settings
		/// <summary>
		/// Shows the black loading screen, copies both languages from the active settings, reloads
		/// the text and renames the option texts. The rest of the settings are applied half a
		/// second later by applySettingsDelayed, which also hides the loading screen.
		/// </summary>
		public void ApplyProfileSettings()
		{
			#region Show loading
			if (Welmerio_Loading.Instance != null)
			{
				Welmerio_Loading.Instance.ShowBlackLoading();
			}
			#endregion

			CurrentTextLanguage = Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage;
			CurrentVoiceLanguage = Welmerio_ProfileManager.Instance.CurrentProfileCfg.VoiceLanguage;
			SetTextLanguage(CurrentTextLanguage);
			SetVoiceLanguage(CurrentTextLanguage);
			if (Welmerio_GameOptions.Instance != null)
			{
				Welmerio_GameOptions.Instance.RenameTextsByLanguage();
			}

			StartCoroutine(applySettingsDelayed());
		}
	
		/// <summary>
		/// Applies the current settings in order: quality, resolution, vsync, post-processing,
		/// shadows, volumes, saving and light shadow type, then hides the loading screen after a
		/// further half second. Both waits use scaled time.
		/// </summary>
		private global::System.Collections.IEnumerator applySettingsDelayed()
		{
			yield return new WaitForSeconds(0.5f);

			if (QualitySettings.GetQualityLevel() != Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality)
			{
				// false skips the expensive changes, such as antialiasing, when the level changes.
				QualitySettings.SetQualityLevel(Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality, false);
			}

			Screen.SetResolution(
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth, 
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight, 
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen,
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate
			);

			Screen.fullScreen = Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen;

			// 1 syncs to every vertical blank and 0 turns vsync off.
			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.VSync)
			{
				QualitySettings.vSyncCount = 1;
			}
			else
			{
				QualitySettings.vSyncCount = 0;
			}

			applyPostProccessProfile();

			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Shadows)
			{		
				QualitySettings.shadows = ShadowQuality.All;

				// ShadowsResolution 0 to 3 maps to VeryHigh at 150, High at 100, Medium at 50 and
				// Low at 20 units. Any other value turns shadows on but keeps the previous
				// resolution and distance.
				if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 0)
				{
					QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
					QualitySettings.shadowDistance = 150.0f;
				}
				else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 1)
				{
					QualitySettings.shadowResolution = ShadowResolution.High;
					QualitySettings.shadowDistance = 100.0f;
				}
				else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 2)
				{
					QualitySettings.shadowResolution = ShadowResolution.Medium;
					QualitySettings.shadowDistance = 50.0f;
				}
				else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 3)
				{
					QualitySettings.shadowResolution = ShadowResolution.Low;
					QualitySettings.shadowDistance = 20.0f;
				}
			}
			else
			{
				QualitySettings.shadowResolution = ShadowResolution.Low;
				QualitySettings.shadowDistance = 0.0f;
				QualitySettings.shadows = ShadowQuality.Disable;
			}	

			AkSoundEngine.SetRTPCValue("sx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.SFXVolume);
			AkSoundEngine.SetRTPCValue("mx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.MusicVolume);
			AkSoundEngine.SetRTPCValue("dx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.DialogueVolume);

			// Written before the light loop, so the settings are saved with Changed set even if
			// that loop throws.
			SaveSettings();

			// Change shadow type
			Light[] ls = GameObject.FindObjectsOfType<Light>();
			bool soft = true;
			// Levels 0 and 1 give soft shadows and higher levels give hard ones. With level 2, a
			// light with Soft shadows becomes Hard, while lights with no shadows are never
			// switched on.
			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution > 1)
			{
				soft = false;
			}
			for (int c = 0; c < ls.Length; c++)
			{
				if (ls[c].shadows != LightShadows.None)
				{
					if (soft)
					{
						if (ls[c].shadows != LightShadows.Soft)
						{
							ls[c].shadows = LightShadows.Soft;
						}
					}
					if (!soft)
					{
						if (ls[c].shadows == LightShadows.Soft)
						{
							ls[c].shadows = LightShadows.Hard;		
						}
					}
				}
			}

			#region Hide Loaging
			yield return new WaitForSeconds(0.5f);

			if (Welmerio_Loading.Instance != null)
			{
				Welmerio_Loading.Instance.HideLoading(0.1f);
			}
			#endregion
		}

		/// <summary>
		/// Expects _profile to have been set by SetupProfileCamera. Antialiasing 0 disables it, 1
		/// to 4 pick FXAA presets from ExtremePerformance up to ExtremeQuality, and other values
		/// enable it with its existing settings.
		/// </summary>
		private void applyPostProccessProfile()
		{
			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg == null)
			{
				return;
			}

			if (Welmerio_SceneStarter.Instance != null)
			{
				Welmerio_SceneStarter.Instance.SceneCamera.allowHDR = Welmerio_ProfileManager.Instance.CurrentProfileCfg.HDR;
			}

			ApplyBrightness(Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness);

			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 0)
			{
				_profile.antialiasing.enabled = false;
			}
			else
			{
				_profile.antialiasing.enabled = true;
				if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 1)
				{
					// A new Settings value is built in each case instead of editing the profile's
					// current one, so fields not set here do not carry over.
					var 	settings = new AntialiasingModel.Settings();
        			
        			settings.method 							= AntialiasingModel.Method.Fxaa;
					settings.fxaaSettings.preset 				= AntialiasingModel.FxaaPreset.ExtremePerformance;
					
					_profile.antialiasing.settings 				= settings;
				}
				if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 2)
				{
					var 	settings = new AntialiasingModel.Settings();
        			
        			settings.method 							= AntialiasingModel.Method.Fxaa;
					settings.fxaaSettings.preset 				= AntialiasingModel.FxaaPreset.Performance;
					
					_profile.antialiasing.settings 				= settings;
				}
				if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 3)
				{
					var 	settings = new AntialiasingModel.Settings();
        			
        			settings.method 							= AntialiasingModel.Method.Fxaa;
					settings.fxaaSettings.preset 				= AntialiasingModel.FxaaPreset.Quality;
					
					_profile.antialiasing.settings 				= settings;
				}
				if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 4)
				{
					var 	settings = new AntialiasingModel.Settings();
        			
        			settings.method 							= AntialiasingModel.Method.Fxaa;
					settings.fxaaSettings.preset 				= AntialiasingModel.FxaaPreset.ExtremeQuality;
					
					_profile.antialiasing.settings 				= settings;
				}
			}
			
			// The Reflections option only switches realtime reflection probes; screen-space
			// reflections are always turned off.
			QualitySettings.realtimeReflectionProbes			= Welmerio_ProfileManager.Instance.CurrentProfileCfg.Reflections;
			_profile.screenSpaceReflection.enabled				= false;

			_profile.ambientOcclusion.enabled					= Welmerio_ProfileManager.Instance.CurrentProfileCfg.AmbientOcclusion;

			_profile.motionBlur.enabled							= Welmerio_ProfileManager.Instance.CurrentProfileCfg.MotionBlur;

			_profile.depthOfField.enabled						= Welmerio_ProfileManager.Instance.CurrentProfileCfg.DepthOfField;

			_profile.grain.enabled								= Welmerio_ProfileManager.Instance.CurrentProfileCfg.NoiseAndGrain;

			_profile.bloom.enabled								= Welmerio_ProfileManager.Instance.CurrentProfileCfg.Bloom;
			Screen.SetResolution(
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth, 
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight, 
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen,
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate
			);
		}

		/// <summary>
		/// Same delayed apply as ApplyProfileSettings, but without reloading languages or showing
		/// the loading screen first.
		/// </summary>
		public void ApplySettingsMainMenu()
		{
			StartCoroutine(applySettingsDelayed());
		}

		/// <summary>
		/// Does nothing until both the settings and _profile exist. The colour-grading settings and
		/// their basic block are edited as copies and assigned back level by level, so the new
		/// exposure reaches the profile. val is used directly as postExposure.
		/// </summary>
		public void ApplyBrightness(float val)
		{
			if (Welmerio_ProfileManager.Instance.CurrentProfileCfg == null || _profile == null)
			{
				return;
			}
			var	settings				= _profile.colorGrading.settings;
			var	basic					= settings.basic;

			basic.postExposure			= val;
			settings.basic				= basic;
			_profile.colorGrading.settings = settings;
		}
		#endregion

		#region Scene Manager Functions
		/// <summary>
		/// The in-game UI is hidden two seconds later, by name, through disableInGameUI.
		/// </summary>
		public void LoadMainMenu()
		{
			Welmerio_SceneLoader.Instance.MainMenu(null, null);
			Invoke("disableInGameUI", 2.0f);
		}

		private void disableInGameUI()
		{
			EnableIngameUI(false);
		}

		/// <summary>
		/// A profile with at least one save resumes at its LastScene; with TotalSaves at 0 a new
		/// game starts.
		/// </summary>
		public void LoadNewGame()
		{
			if (Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 0)
			{
				Welmerio_SceneLoader.Instance.LoadScene(Welmerio_ProfileManager.Instance.CurrentProfile.LastScene, null, null);
			}
			else
			{
				Welmerio_SceneLoader.Instance.NewGame(null, null);
			}
		}

		public void LoadHouse()
		{			
			Welmerio_SceneLoader.Instance.House(null, null);
		}

		public void LoadCredits()
		{
			Welmerio_SceneLoader.Instance.Credits(null, null);
		}
		#endregion
	
		/// <summary>
		/// Every read and write below assumes persistentDataPath exists, so this runs before
		/// directory listings.
		/// </summary>
		private void checkDirectory()
		{
	    	if (!global::System.IO.Directory.Exists(UnityEngine.Application.persistentDataPath))
			{
	    		global::System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
			}	
	    }

		#region Settings methods
		/// <summary>
		/// Uses the first *.settings file found. If it loads, it becomes the current settings and
		/// the profile is read next. If it does not load, it is deleted (a failed delete is
		/// ignored), a default file is written and read back, and the volume values are pushed to
		/// Wwise. If the default cannot be written, the game quits outside the editor and nothing
		/// further runs.
		/// </summary>
		public void ReadSettingsData()
		{
			// If not exists will create file
			checkDirectory();
	    	string[] SettingsFiles = global::System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath, "*" + SettingsExtension);
	
			if (SettingsFiles.Length > 0)
			{
				Welmerio_ProfileCfg profileCfg = loadSettings(SettingsFiles[0]);
				if (profileCfg != null)
				{	
					Welmerio_ProfileManager.Instance.CurrentProfileCfg = profileCfg;
					ReadProfileData();
					return;
				}

				try
				{
					global::System.IO.File.Delete(SettingsFiles[0]);
				}
				catch (Exception)
				{

				}
			}

			if (!CreateSettings())
			{
				if (!UnityEngine.Application.isEditor)
				{
					UnityEngine.Application.Quit();
				}
				return;
			}

			Welmerio_ProfileManager ProfileManager						= Welmerio_ProfileManager.Instance;

			// Reads back the file CreateSettings just wrote, so the stored settings and the
			// in-memory ones match.
			ProfileManager.CurrentProfileCfg	                     	= loadSettings(UnityEngine.Application.persistentDataPath + "/" + FileName + SettingsExtension);
			
			AkSoundEngine.SetRTPCValue("sx_volume", ProfileManager.CurrentProfileCfg.SFXVolume);
			AkSoundEngine.SetRTPCValue("mx_volume", ProfileManager.CurrentProfileCfg.MusicVolume);
			AkSoundEngine.SetRTPCValue("dx_volume", ProfileManager.CurrentProfileCfg.DialogueVolume);
			ReadProfileData();
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be deserialized, and closes the stream
		/// in both outcomes. On success it also applies the stored text and voice languages.
		/// </summary>
		private Welmerio_ProfileCfg loadSettings(string fileName)
		{
			global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = null;
			global::System.IO.FileStream 										fileStream		= null;
			Welmerio_ProfileCfg profileCfg										= null;
			
			if (global::System.IO.File.Exists(fileName))
			{
				try
				{
					binaryFormatter 									= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					fileStream 											= global::System.IO.File.Open(fileName, global::System.IO.FileMode.Open);
					profileCfg 											= (Welmerio_ProfileCfg)binaryFormatter.Deserialize(fileStream);
					fileStream.Close();

					SetTextLanguage(profileCfg.SubtitleLanguage);
					SetVoiceLanguage(profileCfg.VoiceLanguage);		

				}
				catch (Exception)
				{
					profileCfg 				= null;
					if (fileStream != null) fileStream.Close();
				}		
			}
			
			return profileCfg;
		}
		
		/// <summary>
		/// Defaults come from the current languages and the desktop resolution and refresh rate;
		/// subtitles are switched off when the OS language is English. Returns false on any
		/// exception, which makes ReadSettingsData quit.
		/// </summary>
		public bool CreateSettings()
		{
			try
			{
				Welmerio_ProfileCfg profileCfg									= new Welmerio_ProfileCfg();
		
				// Custom Default values
				profileCfg.SubtitleLanguage 									= CurrentTextLanguage;
				profileCfg.VoiceLanguage										= CurrentVoiceLanguage;
				profileCfg.ResolutionWidth										= Screen.currentResolution.width;
				profileCfg.ResolutionHeight										= Screen.currentResolution.height;
				profileCfg.ResolutionRefreshRate								= Screen.currentResolution.refreshRate;

				if (UnityEngine.Application.systemLanguage == SystemLanguage.English)
				{
					profileCfg.ShowSubtitle										= false;
				}

				global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter 	bf	= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				
		        // Create the file
		        global::System.IO.FileStream file 								= global::System.IO.File.Open(UnityEngine.Application.persistentDataPath + "/" + FileName + SettingsExtension, global::System.IO.FileMode.OpenOrCreate);
		        
		        bf.Serialize(file, profileCfg);
		        file.Close();

		        return true;
			}
			catch (Exception)
			{

			}
			
			return false;
		}

		/// <summary>
		/// Marks the settings as Changed before writing them over the fixed settings path. Any
		/// failure is ignored.
		/// </summary>
		public void SaveSettings()
		{
			try
			{
				string fileName														= global::System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, FileName + SettingsExtension);
            
				global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter 	bf	= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				global::System.IO.FileStream									file= global::System.IO.File.Open(fileName, global::System.IO.FileMode.OpenOrCreate);
				Welmerio_ProfileManager.Instance.CurrentProfileCfg.Changed		= true;
				bf.Serialize(file, Welmerio_ProfileManager.Instance.CurrentProfileCfg);
				file.Close();
			}
			catch (Exception)
			{

			}
		}
		#endregion

		
		#region Profile methods
		/// <summary>
		/// Mirrors ReadSettingsData for the .profile file. A profile that loads always leads to
		/// finishSetup. A freshly created profile leads to finishSetup only when the state object
		/// exists and the game is not in GameOverMenu or PauseMenu.
		/// </summary>
		public void ReadProfileData()
		{
			// If not exists will create file
			checkDirectory();
	    	string[] Files = global::System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath, "*" + PorfileExtension);
	
			if (Files.Length > 0)
			{
				ProfileData profile = loadProfile(Files[0]);
				if (profile != null)
				{	
					Welmerio_ProfileManager.Instance.ProfileSaveData	= profile;
					
					finishSetup();
					return;
				}

				try
				{
					global::System.IO.File.Delete(Files[0]);
				}
				catch (Exception)
				{

				}
			}

			if (!CreateProfile())
			{
				if (!UnityEngine.Application.isEditor)
				{
					UnityEngine.Application.Quit();
				}
				return;
			}
			Welmerio_ProfileManager ProfileManager							= Welmerio_ProfileManager.Instance;

			ProfileManager.ProfileSaveData	                     			= loadProfile(UnityEngine.Application.persistentDataPath + "/" + FileName + PorfileExtension);
			if (Welmerio_SystemStates.Instance != null){
				if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.GameOverMenu &&
					Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.PauseMenu) 
				{
					finishSetup();
				}
			}				
		}

		/// <summary>
		/// Returns null for a missing or unreadable file, closing the stream either way.
		/// </summary>
		private ProfileData loadProfile(string fileName)
		{
			global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = null;
			global::System.IO.FileStream 										fileStream		= null;
			ProfileData 														profile			= null;
			
			if (global::System.IO.File.Exists(fileName))
			{
				try
				{
					binaryFormatter 											= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					fileStream 													= global::System.IO.File.Open(fileName, global::System.IO.FileMode.Open);
					profile 													= (ProfileData)binaryFormatter.Deserialize(fileStream);
					fileStream.Close();
				}
				catch (Exception)
				{
					profile 		= null;
					if (fileStream != null) fileStream.Close();
				}			
			}
			
			return profile;
		}

		/// <summary>
		/// Creates five empty save slots, so SaveProfile accepts slot indexes 0 to 4.
		/// </summary>
		public bool CreateProfile()
		{
			try
			{
				ProfileData profile									= new ProfileData();
				profile.Data										= new Welmerio_Profile[5];
				for (int c = 0; c < 5; c++)
				{
					profile.Data[c]									= new Welmerio_Profile();
				}

				global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter 	bf	= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				
		        global::System.IO.FileStream file 								= global::System.IO.File.Open(UnityEngine.Application.persistentDataPath + "/" + FileName + PorfileExtension, global::System.IO.FileMode.OpenOrCreate);
		        
		        bf.Serialize(file, profile);
		        file.Close();

		        return true;
			}
			catch (Exception)
			{

			}
			
			return false;
		}

		/// <summary>
		/// Stamps the time and increments TotalSaves before copying, so the slot receives the
		/// updated values. The current profile is cloned into ProfileSaveData.Data[slot] and the
		/// whole file is rewritten; slot 2, for example, overwrites the third entry and sets
		/// CurrentSaveSlot to 2. Nothing is written when no matching file exists.
		/// </summary>
		public void SaveProfile(int slot)
		{
			try
			{
				string[] files														= global::System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath, "*" + FileName + PorfileExtension);

				if (files.Length > 0)
				{
					global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter 	bf	= new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					global::System.IO.FileStream									file= global::System.IO.File.Open(files[0], global::System.IO.FileMode.Open);

					Welmerio_ProfileManager.Instance.CurrentProfile.LastTimeSaved = DateTime.Now;

					Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves ++;

					Welmerio_ProfileManager.Instance.CloneProfileData(Welmerio_ProfileManager.Instance.CurrentProfile, Welmerio_ProfileManager.Instance.ProfileSaveData.Data[slot]);
					Welmerio_ProfileManager.Instance.CurrentSaveSlot								= slot;
					
					bf.Serialize(file, Welmerio_ProfileManager.Instance.ProfileSaveData);
					file.Close();
				}
			}
			catch (Exception)
			{

			}

			// Cleared after every attempt, successful or not, so code waiting on IsSavingProfile
			// is released.
			Welmerio_ProfileManager.IsSavingProfile			= false;
		}
		#endregion
	}
}
