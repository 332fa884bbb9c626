/*
 * The pause menu. ShowMenu sets the PauseMenu state, shows the cursor, pauses all sound and fades
 * in; FadeObject gives control back when the fade ends. While control is on, Update closes the
 * menu on cancel or when the player dies, and it selects Continue when navigation input arrives
 * with nothing selected. HideMenu saves settings only when changed is set and fades out; that fade
 * turns off the canvas and returns to the playing state. Options hands control to
 * Welmerio_GameOptions with a callback given by name, and QuitGame fades out and loads the main
 * menu 1 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Scene;

namespace Welmerio.Menu
{
    public class Welmerio_InGameMenu : MonoBehaviour
    {
        public static Welmerio_InGameMenu Instance = null;

        [HideInInspector] public CanvasGroup MenuCanvas;
        public Text ContinueText;
        public Text OptionsText;
        public Text QuitText;

        public Button ContinueButton;

        /// <summary>
        /// Written by FadeObject at the end of each fade and cleared by HideMenu.
        /// </summary>
        [HideInInspector] public bool CanControll = false;
        [HideInInspector] public bool IsVisible = false;

        /// <summary>
        /// True while a fade coroutine runs, so death and cancel do not start another fade on top
        /// of it.
        /// </summary>
        private bool inTransition= false;
        private bool changed;

        private Canvas cv;
        private CanvasScaler cvsc;

        // Rewired variables

        private Rewired.Player rw_Player;

        /// <summary>
        /// True from Options until 0.5 s after the options callback, so Update ignores cancel in
        /// that time.
        /// </summary>
        private bool m_inOptions;


        #region Start
        void Start()
        {
            rw_Player = Rewired.ReInput.players.GetPlayer(0);

            if (Instance == null) { Instance = this; }
            MenuCanvas = this.gameObject.GetComponent<CanvasGroup>();
            MenuCanvas.alpha = 0.0f;
            MenuCanvas.blocksRaycasts = false;
            MenuCanvas.interactable = false;

            cv = this.gameObject.GetComponent<Canvas>();
            cvsc = this.gameObject.GetComponent<CanvasScaler>();

            cv.enabled = false;
            cvsc.enabled = false;


        }
        #endregion

        #region Update
        void Update()
        {
            if(CanControll)
            {
                // If the player dies while paused, the menu closes. The inTransition check keeps
                // HideMenu from running again on each frame of the fade.
                if (Welmerio_PlayerControl.Instance.PStates.IsDead && inTransition == false)
                {
                    HideMenu();
                }

                if (rw_Player.GetButtonDown("UI-CANCEL") && m_inOptions == false &&  inTransition == false && inTransition == false)
                {
                    CanControll = false;
                    HideMenu();
                }

                // Restores focus for keyboard or gamepad. With nothing selected, any non-zero
                // navigation axis at full alpha selects Continue.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    if (rw_Player.GetAxis("UI-VERTICAL") != 0 || rw_Player.GetAxis("UI-HORIZONTAL") != 0)
                    {
                        if (MenuCanvas.alpha == 1f)
                        {
                            EventSystem.current.SetSelectedGameObject(ContinueButton.gameObject);
                        }
                    }
                }
            }
        }
        #endregion



        #region Clear Focus
        void clearFocus()
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        #endregion

        #region Play Select Sound
        public void PlayeSelectSound()
        {
            AkSoundEngine.PostEvent("play_sx_ui_hover", this.gameObject);
        }
        #endregion

        #region Set Language
        void setLanguageText()
        {
            if(Welmerio_SystemManager.Instance != null)
            {
                ContinueText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Continue;
                OptionsText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Options;
                QuitText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Exit;
            }
        }
        #endregion

        #region Show Menu
        public void ShowMenu()
        {
            m_inOptions = false;
            setLanguageText();
            clearFocus();
            // Focus is cleared before Continue is selected, so the selection is made fresh. The
            // fade's final step clears it again, and Update then reselects it on input.
            ContinueButton.Select();
            changed = false;

            cv.enabled = true;
            cvsc.enabled = true;

            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.PauseMenu);
            Welmerio_SystemStates.Instance.UseMouseCursor();
            // canControll keeps its default of true, so input is accepted when the 0.3 s fade
            // ends.
            StartCoroutine(FadeObject(0f, 1f, 0.3f, this.MenuCanvas, false));

            AkSoundEngine.PostEvent("play_sx_ui_pause", this.gameObject);
            AkSoundEngine.PostEvent("pause_all_sound", this.gameObject);
        }
        #endregion

        #region Hide Menu
        public void HideMenu()
        {
            m_inOptions = false;
            CanControll = false;

            // Settings are written only when changed is true; ShowMenu sets it to false each time
            // the menu opens.
            if(changed)
            {
                Welmerio_SystemManager.Instance.SaveSettings();
            }

            // With canControll false, the fade's end turns off the canvas and calls
            // SetPlayingState when a player control exists.
            StartCoroutine(FadeObject(1f, 0f, 0.4f, this.MenuCanvas, true, false));
            AkSoundEngine.PostEvent("play_sx_ui_back", this.gameObject);
            AkSoundEngine.PostEvent("resume_all_sound", this.gameObject);
        }
        #endregion

        #region Quit Game
        public void QuitGame()
        {
            //Messages
            Welmerio_HelperMessage.Instance.KillAllMessages();
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_HelperMessage.Instance.KillTip();

            AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);
            // All sound is stopped before the fade; waitToQuit posts resume_all_sound 1 s later to
            // undo the pause that ShowMenu posted.
            AkSoundEngine.StopAll();
            StartCoroutine(FadeObject(1f, 0f, 0.4f, this.MenuCanvas,true, false));
            StartCoroutine(waitToQuit());
        }
        #endregion

        #region Options
        public void Options()
        {
            m_inOptions = true;

            AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);

            if (Welmerio_GameOptions.Instance != null)
            {
                // The callback is passed by name, so BackToMenuIngame must keep that name.
                Welmerio_GameOptions.Instance.ShowTheOptions(this, "BackToMenuIngame");
            }
        }
        #endregion

        #region BackToMenuIngame
        public void BackToMenuIngame()
        {
            AkSoundEngine.PostEvent("play_sx_ui_back", this.gameObject);
            // m_inOptions stays true until releaseOptions runs 0.5 s later, so Update ignores
            // cancel in that time.
            Invoke("releaseOptions", 0.5f);
        }

        void releaseOptions()
        {
            m_inOptions = false;
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.PauseMenu);
        }
        #endregion


        #region Wait To Quit
        IEnumerator waitToQuit()
        {
            yield return new WaitForSeconds(1.0f);
            AkSoundEngine.PostEvent("resume_all_sound", this.gameObject);
            Welmerio_SystemManager.Instance.ReadProfileData();
            // The state is set to Loading directly, not through SetState, just before the main
            // menu is loaded.
            Welmerio.System.Welmerio_SystemStates.Instance.CurrentState = Welmerio.System.Welmerio_SystemStates.GameState.Loading;
            Welmerio_SystemManager.Instance.LoadMainMenu();
        }
        #endregion


        #region Fade Object
        IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool canControll = true)
        {
            inTransition = true;

            // Unlike the game-over fade, this also makes the group interactable and makes it block
            // raycasts.
            if (!obj.gameObject.activeSelf || !obj.interactable) {
                obj.gameObject.SetActive(true);
                obj.interactable = true;
                obj.blocksRaycasts = true;
            }

            for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                yield return new WaitForEndOfFrame();
            }

            obj.alpha = end;

            if(DisableAfter)
            {
                obj.interactable = false;
                obj.blocksRaycasts = false;
            }

            inTransition = false;
            CanControll = canControll;



            // After a fade-out, the canvas and scaler are turned off. The playing state is
            // restored only when a player control instance exists.
            if(canControll == false)
            {
                cv.enabled = false;
                cvsc.enabled = false;

                if (Welmerio_PlayerControl.Instance != null)
                {
                    clearFocus();
                    Welmerio_SystemStates.Instance.SetPlayingState();
                }
            }

            // The selection is cleared after every fade, fade-in included.
            EventSystem.current.SetSelectedGameObject(null);
        }
        #endregion
    }
}
