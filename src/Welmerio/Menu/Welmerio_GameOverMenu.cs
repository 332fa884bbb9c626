/*
 * The game-over screen. ShowMenu enables the canvas, sets the GameOverMenu state and fades in over
 * 0.3 s. Input counts only after the fade has set canControll and only at full alpha. Accept leads
 * to ReloadGame, which hides the menu at once and, 0.5 s later, either opens the save slots or
 * starts the house scene. Cancel leads to QuitGame, which fades out and loads the main menu 1 s
 * later. canControll is shared by Update, FadeObject and BackToGameOverMenu, and each of them sets
 * or reads it.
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
    public class Welmerio_GameOverMenu : MonoBehaviour 
    {

        /// <summary>
        /// Start fills this only while it is empty, so a later copy does not replace the first.
        /// </summary>
        public static Welmerio_GameOverMenu Instance = null;

        public CanvasGroup MenuCanvas;
        public Text ResumeText;
        public Text QuitText;

        private Rewired.Player rw_Player;

        private Canvas cv;
        private CanvasScaler cvsc;

        /// <summary>
        /// Gates input in Update; it is false while the menu is hidden or fading.
        /// </summary>
        private bool canControll;



        #region Awake
        void Awake()
        {
            rw_Player = Rewired.ReInput.players.GetPlayer(0);
        }
        #endregion

        #region Start
        void Start () 
        {
            if (Instance == null) { Instance = this; }
            // If no group is assigned in the inspector, the CanvasGroup on this object is used.
            if (MenuCanvas == null) { MenuCanvas = this.gameObject.GetComponent<CanvasGroup>(); }

            MenuCanvas.alpha = 0.0f;
            MenuCanvas.blocksRaycasts = false;
            MenuCanvas.interactable = false;

            cv = this.gameObject.GetComponent<Canvas>();
            cvsc = this.gameObject.GetComponent<CanvasScaler>();

            // The canvas and scaler stay off until ShowMenu, so the hidden menu is not drawn.
            cv.enabled = false;
            cvsc.enabled = false;


            StartCoroutine(setLanguageText());
        }
        #endregion

        #region Update
        void Update()
        {
            if(canControll)
            {
                // Both actions need an alpha of exactly 1, which FadeObject sets only after its
                // loop. Cancel is checked first, so if both are pressed in the same frame,
                // quitting wins.
                if (rw_Player.GetButtonDown("UI-CANCEL") && MenuCanvas.alpha == 1f)
                {
                    QuitGame();
                }
                else if (rw_Player.GetButtonDown("UI-ACCEPT") && MenuCanvas.alpha == 1f)
                {
                    ReloadGame();
                }
            }
        }
        #endregion

        #region Set Language
        IEnumerator setLanguageText()
        {
            if (Welmerio_SystemManager.Instance != null)
            {
                // Reads the texts 1 s after Start. ShowMenu sets the same texts again when the
                // menu is shown.
                yield return new WaitForSeconds(1.0f);
                ResumeText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LastCheckPoint;
                QuitText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Exit;
            }
        }
        #endregion

        #region On Player Dead
        public void ShowMenu()
        {
            //Messages
            Welmerio_HelperMessage.Instance.KillAllMessages();
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_HelperMessage.Instance.KillTip();

            cv.enabled = true;
            cvsc.enabled = true;

            // Stays false until the fade-in coroutine finishes and applies its cc argument, which
            // is true here.
            canControll = false;

            MenuCanvas.interactable = true;
            MenuCanvas.blocksRaycasts = true;

            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.GameOverMenu);
            StartCoroutine(FadeObject(0f, 1f, 0.3f, this.MenuCanvas, false, true));


            ResumeText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LastCheckPoint;
            QuitText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Exit;

            // TotalDeath is raised only when a reload starts, so a value below 1 here means no
            // earlier death is on record, and the achievement is unlocked on the first death.
            if(Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath < 1 && Welmerio_Achievements.Instance != null)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.PLAYER_DEATH);
            }
        }
        #endregion

        #region Reload Game
        public void ReloadGame()
        {
            //Messages
            Welmerio_HelperMessage.Instance.KillAllMessages();
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_HelperMessage.Instance.KillTip();

            canControll = false;

            cv.enabled = false;
            cvsc.enabled = false;

            MenuCanvas.interactable = false;
            MenuCanvas.blocksRaycasts = false;
            // Hides the menu at once with no fade; BackToGameOverMenu restores it the same way.
            MenuCanvas.alpha = 0.0f;
            StartCoroutine(goReload());
        }

        #region Go Reload
        IEnumerator goReload()
        {
            yield return new WaitForSeconds(0.5f);

            Welmerio_SystemStates.Instance.LastScene = Welmerio_SystemStates.Scenes.A_Menu;
            // hc becomes true as soon as any profile slot has at least one save; the loop stops
            // there.
            bool hc = false;
            for (int i = 0; i < Welmerio_ProfileManager.Instance.ProfileSaveData.Data.Length; i++)
            {
                if(Welmerio_ProfileManager.Instance.ProfileSaveData.Data[i].TotalSaves > 0)
                {
                    hc = true;
                    break;
                }
            }

            if (hc && Welmerio_SaveSlots.Instance != null)
            {
                // The callbacks are passed by method name, so LoadSelectedSave and
                // BackToGameOverMenu must keep these names.
                Welmerio_SaveSlots.Instance.ShowSaveSlots(false, this, "LoadSelectedSave", "BackToGameOverMenu");
            }
            else
            {
                LoadHouseScene();
            }


        }
        #endregion

        #region Load House Scene
        public void LoadHouseScene()
        {
            Welmerio_PlayerCamera.Instance.SetDOFSettings(5f, 1.7f);
            // The death count is raised after ClearProfile, so the increment lands on the cleared
            // profile.
            Welmerio_ProfileManager.Instance.ClearProfile();
            Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath += 1;
            Welmerio_SceneLoader.Instance.LoadScene(Welmerio_SystemStates.Scenes.D_House);
        }
        #endregion

        #region Load Selected Save
        public void LoadSelectedSave()
        {
            Welmerio_PlayerCamera.Instance.SetDOFSettings(5f, 1.7f);
            Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath += 1;
            Welmerio_SystemStates.Instance.LastScene = Welmerio_SystemStates.Scenes.A_Menu;
            // Loads the scene stored in the current profile; the states' LastScene is set to
            // A_Menu first, as in goReload.
            Welmerio_SceneLoader.Instance.LoadScene(Welmerio_ProfileManager.Instance.CurrentProfile.LastScene);
        }
        #endregion

        #region Back To Game Over Menu
        /// <summary>
        /// Brings the menu back at full alpha with input on at once, with no fade, when the save
        /// slot screen is left.
        /// </summary>
        public void BackToGameOverMenu()
        {
            canControll = true;

            cv.enabled = true;
            cvsc.enabled = true;

            MenuCanvas.interactable = true;
            MenuCanvas.blocksRaycasts = true;
            MenuCanvas.alpha = 1f;
        }
        #endregion
        #endregion

        #region Quit Game
        public void QuitGame()
        {
            //Messages
            Welmerio_HelperMessage.Instance.KillAllMessages();
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_HelperMessage.Instance.KillTip();

            canControll = false;
            StartCoroutine(waitToQuit());
            // The two coroutines run side by side. The fade ends at 0.5 s, turns off the canvas
            // and leaves canControll false, and the main menu loads at 1 s.
            StartCoroutine(FadeObject(1f, 0f, 0.5f, this.MenuCanvas, true, false));
        }
        #endregion



        #region Wait To Quit
        IEnumerator waitToQuit()
        {
            yield return new WaitForSeconds(1.0f);
            Welmerio_SystemManager.Instance.LoadMainMenu();
        }
        #endregion


        #region Fade Object
        IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool cc = true)
        {
            // The object is reactivated when it is inactive or not interactable. Unlike the pause
            // menu's fade, this one does not set interactable itself.
            if (!obj.gameObject.activeSelf || !obj.interactable) { obj.gameObject.SetActive(true); }

            // i grows by deltaTime/length each frame. With 0.3 s at 60 fps, the step is about
            // 0.056, so the fade takes about 18 frames. i can pass 1 before hitting it exactly, so
            // alpha is set to end after the loop.
            for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                yield return new WaitForEndOfFrame();
            }

            obj.alpha = end;
            canControll = cc;

            if (DisableAfter)
            {
                cv.enabled = false;
                cvsc.enabled = false;
                obj.interactable = false;
                obj.blocksRaycasts = false;
            }

            // The mouse cursor is turned on only after a fade-in that leaves the menu shown.
            if(DisableAfter == false && end > 0)
            {
                Welmerio_SystemStates.Instance.UseMouseCursor();
            }

        }
        #endregion
    }
}
