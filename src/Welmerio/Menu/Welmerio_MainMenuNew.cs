/*
 * Runs the main menu screen. Awake hides its canvas group, and 1.5 seconds after Start it applies
 * the profile settings, reveals the menu and opens either the brightness panel or the main panel,
 * depending on the current profile config's Changed flag. The button handlers change State and
 * switch panels; while State is None, Update leaves the selection alone. Settings and save slots
 * receive this object and method names to call back (BackFromSettings, SuccessLoadGame,
 * BackFromContinue), and m_lastSelected remembers which button gets focus on return. Starting a
 * game or loading one goes through LoadNewGame, which stops the menu audio and unloads the menu
 * sound bank before the scene change.
 */
using Welmerio.System;
using Rewired;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Welmerio.Menu
{
    public class Welmerio_MainMenuNew : MonoBehaviour
    {
        [Header("Panels")]
        public GameObject MainMenuPanel;
        public GameObject BrightnessPanel;

        [Header("Buttons")]
        public Button NewGameButton;
        public Button ContinueButton;
        public Button SettingsButton;
        public Button CreditsButton;
        public Button QuitButton;
        public Button BrightnessButton;

        [Header("Slider")]
        public Slider BrightnessSlider;

        public enum MainMenuState
        {
            None,
            Main,
            Settings,
            Brightness
        }

        /// <summary>
        /// None means the menu is hidden or another screen has taken over, and Update then does
        /// nothing. Main and Brightness choose which button Update focuses when nothing is
        /// selected.
        /// </summary>
        public MainMenuState State;

        private Rewired.Player rw_Player;
        private CanvasGroup m_cvg;
        /// <summary>
        /// Set by OpenSettings and OpenContinue so that returning to the menu puts focus back on
        /// the button that opened the sub-screen.
        /// </summary>
        private GameObject m_lastSelected;
        private string m_yesMethod;
        private string m_noMethod;
        /// <summary>
        /// Stops delayedStart from being scheduled more than once.
        /// </summary>
        private bool m_started;

        /// <summary>
        /// Requires a CanvasGroup on the same object. The menu stays invisible and ignores clicks
        /// until delayedStart turns the group on. rw_Player stays null if ReInput.players is null.
        /// </summary>
        private void Awake()
        {
            m_cvg = gameObject.GetComponent<CanvasGroup>();

            m_cvg.alpha = 0.0f;
            m_cvg.interactable = false;
            m_cvg.blocksRaycasts = false;

            if (ReInput.players != null)
            {
                rw_Player = ReInput.players.GetPlayer(0);
            }
        }

        private void Start()
        {
            if (!m_started)
            {
                m_started = true;
                // Invoke finds the method by its string name, so renaming delayedStart silently
                // breaks the reveal.
                Invoke("delayedStart", 1.5f);
            }

            // The game state is set straight away, before the delayed reveal.
            Welmerio_SystemStates.Instance.CurrentState = Welmerio_SystemStates.GameState.MainMenu;
        }
        
        private void delayedStart()
        {
            // Profile settings are applied before the slider reads its brightness from the same
            // profile config.
            Welmerio_SystemManager.Instance.ApplyProfileSettings();
            BrightnessSlider.value = Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness;

            // Set the State
            Welmerio_SystemStates.Instance.SetMainMenuState();

            // Make the thing opaque
            m_cvg.alpha = 1.0f;
            m_cvg.interactable = true;
            m_cvg.blocksRaycasts = true;

            // Set continue button
            bool haveSavedGames = false;
            // Continue is enabled if any profile entry has TotalSaves above zero. An empty Data
            // array leaves it disabled.
            for (int i = 0; i < Welmerio_ProfileManager.Instance.ProfileSaveData.Data.Length; ++i)
            {
                if (Welmerio_ProfileManager.Instance.ProfileSaveData.Data[i].TotalSaves > 0)
                {
                    haveSavedGames = true;
                    break;
                }
            }

            ContinueButton.interactable = false;
			if (haveSavedGames)
            {
                ContinueButton.interactable = true;
            }

            // Check for brightness
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Changed)
            {
                State = MainMenuState.Main;
                MainMenuPanel.SetActive(true);
                BrightnessPanel.SetActive(false);

                AkSoundEngine.SetRTPCValue("sx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.SFXVolume);
                AkSoundEngine.SetRTPCValue("mx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.MusicVolume);
                AkSoundEngine.SetRTPCValue("dx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.DialogueVolume);
            }
            else
            {
                State = MainMenuState.Brightness;
                MainMenuPanel.SetActive(false);
                BrightnessPanel.SetActive(true);    
            }

            // Ambience and theme start in both branches and are posted on this object. LoadNewGame
            // and LoadCredits stop them.
            AkSoundEngine.PostEvent("play_sx_amb_menu_a", gameObject);
            AkSoundEngine.PostEvent("play_mx_menu_theme", gameObject);
        }

        /// <summary>
        /// In Main or Brightness with nothing selected, any nonzero UI axis from Rewired player 0
        /// selects a default button. This lets keyboard or gamepad input regain focus after it has
        /// been cleared.
        /// </summary>
        private void Update()
        {
            if (State == MainMenuState.None)
                return;

            if (State == MainMenuState.Main && EventSystem.current.currentSelectedGameObject == null)
            {
                if (rw_Player.GetAxis("UI-VERTICAL") != 0.0f || rw_Player.GetAxis("UI-HORIZONTAL") != 0.0f)
                {
                    EventSystem.current.SetSelectedGameObject(NewGameButton.gameObject);
                }
            }

            if (State == MainMenuState.Brightness && EventSystem.current.currentSelectedGameObject == null)
            {
                if (rw_Player.GetAxis("UI-VERTICAL") != 0.0f || rw_Player.GetAxis("UI-HORIZONTAL") != 0.0f)
                {
                    EventSystem.current.SetSelectedGameObject(BrightnessButton.gameObject);
                }
            }
        }

        /// <summary>
        /// Updates the profile value and applies it live. The value is written out only when
        /// SaveBrightness calls SaveSettings.
        /// </summary>
        public void ChangeBrightness(float val)
        {
            Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness = val;
            Welmerio_SystemManager.Instance.ApplyBrightness(val);
        }

        /// <summary>
        /// Clears the selection so the next axis input focuses NewGameButton through Update.
        /// Callers that want a specific button select it afterwards.
        /// </summary>
        public void ShowMainMenu()
        {
            State = MainMenuState.Main;
            MainMenuPanel.SetActive(true);
            BrightnessPanel.SetActive(false);
            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>
        /// Clears the profile first, then hides both panels and waits 0.8 seconds before loading.
        /// </summary>
        public void YesNewGame()
        {
            Welmerio_ProfileManager.Instance.ClearProfile();

            State = MainMenuState.None;
            MainMenuPanel.SetActive(false);
            BrightnessPanel.SetActive(false);
            StartCoroutine(LoadNewGame(0.8f));
        }

        public void NoNewGame()
        {         
            ShowMainMenu();
        }

        public void SaveBrightness()
        {
            ShowMainMenu();
            Welmerio_SystemManager.Instance.SaveSettings();
        }

        public void StartNewGame()
        {
			YesNewGame();
        }

        /// <summary>
        /// Used both for a new game and after a successful load. After the delay it stops both menu
        /// sounds, unloads the mainmenu bank and then asks the system manager to load.
        /// </summary>
        private IEnumerator LoadNewGame(float sec)
        {
            yield return new WaitForSeconds(sec);

            AkSoundEngine.PostEvent("stop_mx_menu_theme", gameObject);
            AkSoundEngine.PostEvent("stop_sx_amb_menu_a", gameObject);
            Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.mainmenu);
            Welmerio_SystemManager.Instance.LoadNewGame();
        }

        /// <summary>
        /// Hides both panels and hands control to the options screen, which is expected to call
        /// BackFromSettings by name.
        /// </summary>
        public void OpenSettings()
        {
            m_lastSelected = SettingsButton.gameObject;

            State = MainMenuState.None;
            MainMenuPanel.SetActive(false);
            BrightnessPanel.SetActive(false);

            if (Welmerio_GameOptions.Instance != null)
            {
                Welmerio_GameOptions.Instance.ShowTheOptions(this, "BackFromSettings");
            }
        }

        // -- This will be an event from the options
        public void BackFromSettings()
        {
            PlayBackSound();
            ShowMainMenu();

            EventSystem.current.SetSelectedGameObject(m_lastSelected);
        }

        public void OpenCredits()
        {
            PlayForwardSound();

            State = MainMenuState.None;
            MainMenuPanel.SetActive(false);
            BrightnessPanel.SetActive(false);

            EventSystem.current.SetSelectedGameObject(null);
            StartCoroutine(LoadCredits(0.8f));
        }

        /// <summary>
        /// Waits, stops the menu music and ambience, then asks the system manager to load the
        /// credits.
        /// </summary>
        private IEnumerator LoadCredits(float sec)
        {
            yield return new WaitForSeconds(sec);

            AkSoundEngine.PostEvent("stop_mx_menu_theme", gameObject);
            AkSoundEngine.PostEvent("stop_sx_amb_menu_a", gameObject);
            Welmerio_SystemManager.Instance.LoadCredits();
        }

        /// <summary>
        /// The main panel stays active while all five buttons are disabled, so the save slots
        /// appear over it. BackFromContinue turns the buttons back on, and the slots call
        /// SuccessLoadGame or BackFromContinue by name.
        /// </summary>
        public void OpenContinue()
        {
            PlayForwardSound();

            m_lastSelected = ContinueButton.gameObject;
            State = MainMenuState.None;
            NewGameButton.interactable = false;
            ContinueButton.interactable = false;
            SettingsButton.interactable = false;
            CreditsButton.interactable = false;
            QuitButton.interactable = false;

            EventSystem.current.SetSelectedGameObject(null);
            if (Welmerio_SaveSlots.Instance != null)
            {
                Welmerio_SaveSlots.Instance.ShowSaveSlots(false, this, "SuccessLoadGame", "BackFromContinue");
            }
        } 

        /// <summary>
        /// Same load path as a new game, but with a shorter 0.5 second delay.
        /// </summary>
        public void SuccessLoadGame()
        {
            State = MainMenuState.None;
            MainMenuPanel.SetActive(false);
            BrightnessPanel.SetActive(false);
            StartCoroutine(LoadNewGame(0.5f));
        }
        
        public void BackFromContinue()
        {
            PlayBackSound();
            NewGameButton.interactable = true;
            ContinueButton.interactable = true;
            SettingsButton.interactable = true;
            CreditsButton.interactable = true;
            QuitButton.interactable = true;

            ShowMainMenu();
            EventSystem.current.SetSelectedGameObject(m_lastSelected);
        }

        /// <summary>
        /// Outside the editor this kills the process outright. In the editor it only hides the menu
        /// and stops the ambience.
        /// </summary>
        public void ExitGame()
        {
            State = MainMenuState.None;
            MainMenuPanel.SetActive(false);
            BrightnessPanel.SetActive(false);
			AkSoundEngine.PostEvent("stop_sx_amb_menu_a", gameObject);

            if (!Application.isEditor)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        public void PlayOnOverSound()
        {
            AkSoundEngine.PostEvent("play_sx_ui_hover", gameObject);
        }

        public void PlaySelectedSound()
        {
            AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
        }

        /// <summary>
        /// Posts the same event as PlaySelectedSound.
        /// </summary>
        public void PlayForwardSound()
        {
            AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
        }

        public void PlayBackSound()
        {
            AkSoundEngine.PostEvent("play_sx_ui_back", gameObject);
        }
    }

}
