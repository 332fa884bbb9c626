/*
 * Drives an options screen as a singleton MonoBehaviour: it fades a CanvasGroup in and out, pages
 * between four scrollable tabs, and turns button and slider presses into edits of
 * Welmerio_ProfileManager.Instance.CurrentProfileCfg. UI elements call ChangeOptionFromButton or
 * ChangeOptionFromSlider to edit a value, and GetOptionButtonValue or GetOptionSliderValue to read
 * its label or number. Each cycling option pairs a Forward method, which steps the stored value,
 * with a discover method, which turns that value into a string from the Game_Options language
 * table. ShowTheOptions must run before the screen reacts to input. HideTheOptions applies the
 * profile through Welmerio_SystemManager only when something changed, then calls back whoever
 * opened the screen. Update also swaps the keyboard and controller hint objects whenever the input
 * state changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using Welmerio.System;
using System.Collections.Generic;
using System.Reflection;

namespace Welmerio.Menu
{
    /// <summary>
    /// Game options system, this controller is very messy and dirty, but it does work
    /// </summary>
    public class Welmerio_GameOptions : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake to the first instance. Any later copy destroys its own GameObject before
        /// reaching the assignment.
        /// </summary>
        public static Welmerio_GameOptions Instance;
        /// <summary>
        /// Each member names one cycling or toggling option. ChangeOptionFromButton and
        /// GetOptionButtonValue both switch on every member, so a new member needs a case in each;
        /// without one, either call returns an empty string.
        /// </summary>
        public enum OptionButtonType
        {
            VoiceLanguage,
            SubtitleLanguage,
            ShowSubtitle,
            ScreenResolution,
            AmbientOcclusion,
            Motionblur,
            Shadows,
            ChromaticAberration,
            Depthoffield,
            NoiseAndGrain,
            TextureResolution,
            ShadowResolution,
            Antialiasing,
            Reflections,
            SubtitleSize,
            InvertCameraX,
            InvertCameraY,
            VSync,
            VolumetricLight,
            HDR,
            Bloom,
            Fullscreen,
        }
        /// <summary>
        /// Continuous options. ChangeOptionFromSlider stores each one into the profile, and
        /// GetOptionSliderValue reads it back, returning 0 for a member with no case.
        /// </summary>
        public enum OptionSliderType
        {
            DialogueVolume,
            MusicVolume,
            Brightness,
            VerticalCameraSens,
            HorizontalCameraSens,
            SFXVolume
        }
        /// <summary>
        /// Tab headers. The page methods switch only the first child of each header on and off, in
        /// step with the matching ScrollRect below.
        /// </summary>
        [Header("Titles")]
        public Transform General;
        public Transform Video;
        public Transform Graphics;
        public Transform Controls;

        /// <summary>
        /// One ScrollRect per tab, indexed by currentPage as 0 General, 1 Video, 2 Graphics and 3
        /// Controls. After any GoTo method, only the opened one is active.
        /// </summary>
        [Header("Pages")]
        public ScrollRect SCGeneral;
        public ScrollRect SCVideo;
        public ScrollRect SCGraphics;
        public ScrollRect SCControls;

        /// <summary>
        /// Resolution picker. ResolutionAux is the popup, ResolutionAuxRoot receives one
        /// instantiated ResolutionBtn per entry of Screen.resolutions, and ResolutionContent is
        /// resized to fit them. ResolutionText shows the chosen mode as width x height plus refresh
        /// rate.
        /// </summary>
        [Header("Resolution")]
        public GameObject ResolutionAux;
        public Transform ResolutionAuxRoot;
        public RectTransform ResolutionContent;
        public GameObject ResolutionBtn;
        public Welmerio_GameOptionsButton ResolutionSelectedButton;
        /// <summary>
        /// GoToGraphics shows this row only while the current scene is A_Menu.
        /// </summary>
        public GameObject TextureResOption;
        public Text ResolutionText;

        /// <summary>
        /// One scrollbar shared by all tabs. Each page change rebinds it as the vertical scrollbar
        /// of the tab being opened.
        /// </summary>
        [Header("Scroll")]
        public Scrollbar ScrollBar;

        /// <summary>
        /// Image whose alpha follows the brightness value while the brightness slider is selected,
        /// driven by DisplayBrightnessImageRef.
        /// </summary>
        [Header("Brightness Reference")]
        public RawImage BrightnessRef;

        /// <summary>
        /// Hint objects for the two input schemes. Once Update sees a change of input state,
        /// exactly one of them is active.
        /// </summary>
        [Header("Controller Options")]
        public GameObject XboxController;
        public GameObject KeyboardController;

        /// <summary>
        /// Rewired player 0, fetched in Start and polled each visible frame for the cancel and page
        /// actions.
        /// </summary>
        Rewired.Player rw_Player;
        /// <summary>
        /// Fade target. Update handles input only while its alpha is exactly 1, a value FadeObject
        /// assigns at the end of a fade in.
        /// </summary>
        CanvasGroup OptionsCanvas;

        /// <summary>
        /// Target and method name handed to ShowTheOptions. HideTheOptions passes them to
        /// MonoBehaviour.Invoke, so the method is looked up by name on that object and must take no
        /// arguments.
        /// </summary>
        MonoBehaviour exitOBJ;
        string exitEvent;

        /// <summary>
        /// Disabled in Start and at the end of a fade out, and enabled again by ShowTheOptions.
        /// While hidden, the screen draws nothing even though the CanvasGroup stays in the scene.
        /// </summary>
        Canvas cv;
        CanvasScaler cvsc;

        /// <summary>
        /// Index of the open tab, kept in the range 0 to 3 by PageForward and PageBackwards, which
        /// wrap it around.
        /// </summary>
        int currentPage;
        /// <summary>
        /// Set by any button or slider change and cleared by ShowTheOptions. It decides whether
        /// HideTheOptions applies the profile and delays the exit callback.
        /// </summary>
        bool changesMade;

        /// <summary>
        /// State for updateAutoScroll. The ScrollRect and its RectTransform come from the GoTo
        /// method that opened the current tab, the selected element comes from SetSelectedItem, and
        /// the content transform is re-read each frame.
        /// </summary>
        private ScrollRect m_ScrollRect;
        private RectTransform m_RectTransform;
        private RectTransform m_ContentRectTransform;
        private RectTransform _selectedRectTr;
        private GameObject _selectedGO;

        /// <summary>
        /// Lerp factor per second, multiplied by Time.deltaTime. At 60 frames per second each frame
        /// moves about 10 × 0.0167 ≈ 0.17 of the remaining distance.
        /// </summary>
        private float scrollSpeed = 10;

        /// <summary>
        /// Last input state Update has seen. The hint objects are swapped only when the current
        /// state differs from it.
        /// </summary>
        private Welmerio_SystemManager.InputState _lastState;

        /// <summary>
        /// Snapshot of Screen.resolutions taken once in Start. Every button's ResIndex and
        /// currentResolutionIndex are indices into this array.
        /// </summary>
        Resolution[] resolutions;

        /// <summary>
        /// Index into resolutions of the mode the profile holds. It keeps its previous value when
        /// no entry matches the profile.
        /// </summary>
        int currentResolutionIndex;

        /// <summary>
        /// Keeps the first instance alive. A later one destroys its own GameObject and returns
        /// before touching Instance.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        /// <summary>
        /// Caches the Rewired player and the canvas components, hides the canvas until
        /// ShowTheOptions enables it, and fills the resolution picker.
        /// </summary>
        void Start()
        {
            rw_Player = ReInput.players.GetPlayer(0);

            // Starting from MouseKeyboard means the hint objects keep their scene state until the
            // first Update that sees a different input state.
            _lastState = Welmerio_SystemManager.InputState.MouseKeyboard;
            OptionsCanvas = gameObject.GetComponent<CanvasGroup>();
            cv = gameObject.GetComponent<Canvas>();
            cvsc = gameObject.GetComponent<CanvasScaler>();

            cv.enabled = false;
            cvsc.enabled = false;

            //get all the resolutions available
            resolutions = Screen.resolutions;

            //if there is no buttons, create it
            if (ResolutionAuxRoot.childCount < 1)
            {
                // Buttons are built only while the root has no children. A root that already holds
                // children keeps them, and no new buttons are added.
                int totalResolutionsCount = resolutions.Length;
                // Content height allows 52 units per button plus one extra row, while the width is
                // kept. With 10 modes it becomes 52 × 11 = 572.
                float hh = 52 * (resolutions.Length + 1);
                ResolutionContent.sizeDelta = new Vector2(ResolutionContent.sizeDelta.x, hh);

                for (int i = 0; i < resolutions.Length; i++)
                {
                    GameObject resButtonGO = Instantiate(ResolutionBtn, ResolutionAuxRoot);

                    Welmerio_GameOptionsResButton aux = resButtonGO.GetComponent<Welmerio_GameOptionsResButton>();
                    // Label format is width x height, a space, then refresh rate and hz, e.g.
                    // 1920x1080 60hz. ShowTheOptions and discoverResolutionIndex build the same
                    // format.
                    aux.Resolution = resolutions[i].width + "x" + resolutions[i].height + " " + resolutions[i].refreshRate + "hz";
                    // ResIndex ties the button to its entry in resolutions, the kind of index
                    // ChangeResolution expects.
                    aux.ResIndex = i;
                    aux.SetText();
                }
            }
        }

        /// <summary>
        /// Input is handled only while the canvas is fully faded in. The input-state check further
        /// down runs every frame, even while the screen is hidden.
        /// </summary>
        void Update()
        {
            if (OptionsCanvas.alpha == 1)
            {
                // Cancel closes the whole screen, even while the resolution picker is open.
                if (rw_Player.GetButtonDown("UI-CANCEL"))
                {
                    HideTheOptions();
                }

                // Both the primary and the secondary binding page the screen; each press moves one
                // tab, with wraparound.
                if (rw_Player.GetButtonDown("UI-PREV") || rw_Player.GetButtonDown("UI-PREV-SECONDARYN"))
                {
                    PageBackwards();
                }

                if (rw_Player.GetButtonDown("UI-NEXT") || rw_Player.GetButtonDown("UI-NEXT-SECONDARYN"))
                {
                    PageForward();
                }

                // Runs every visible frame, so the list keeps easing toward the selected element
                // until it is in range.
                updateAutoScroll();
            }

            // When the state becomes Joystick, the controller hints replace the keyboard ones. Any
            // other state shows the keyboard hints.
            if (Welmerio_SystemManager.Instance.GetInputState() != _lastState)
            {
                _lastState = Welmerio_SystemManager.Instance.GetInputState();
                if (_lastState == Welmerio_SystemManager.InputState.Joystick)
                {
                    KeyboardController.SetActive(false);
                    XboxController.SetActive(true);
                }
                else
                {
                    KeyboardController.SetActive(true);
                    XboxController.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the options menu
        /// </summary>
        /// <param name="g"></param>
        /// <param name="m"></param>
        public void ShowTheOptions(MonoBehaviour g, string m)
        {
            // Looks up the profile's width, height and refresh rate in resolutions. The first
            // exact match becomes currentResolutionIndex and fills ResolutionText; with no match,
            // both keep their previous values.
            int totalResolutionsCount = resolutions.Length;
            if (resolutions.Length > 0)
            {
                for (int i = 0; i < totalResolutionsCount; i++)
                {
                    if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth == resolutions[i].width
                        && Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight == resolutions[i].height
                        && Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate == resolutions[i].refreshRate)
                    {
                        currentResolutionIndex = i;
                        ResolutionText.text = resolutions[currentResolutionIndex].width + "x" + resolutions[currentResolutionIndex].height + " " + resolutions[currentResolutionIndex].refreshRate + "hz";
                        break;
                    }
                }
            }
           
            // The picker always starts closed and changesMade starts false, so only edits made
            // during this visit lead to ApplyProfileSettings on hide.
            ResolutionAux.SetActive(false);
            changesMade = false;
            exitOBJ = g;
            exitEvent = m;            

            // Relabelling happens before the canvas is enabled. The later GoToGeneral call hides
            // again the pages the text search switched on.
            RenameTextsByLanguage();

            cv.enabled = true;
            cvsc.enabled = true;
            // The 0.5 second fade in keeps the canvas non-interactable until it ends, and Update
            // ignores input until alpha reaches 1.
            StartCoroutine(FadeObject(0, 1, 0.5f, OptionsCanvas));
            // false skips the usual short-delay selection, because selectFirstButtonOnShow waits
            // for the fade instead.
            GoToGeneral(false);
            // Kept in step with the tab just opened, so the first PageForward goes to Video (1)
            // and the first PageBackwards to Controls (3).
            currentPage = 0;

            StartCoroutine(selectFirstButtonOnShow());
        }

        /// <summary>
        /// Hides the options menu
        /// </summary>
        public void HideTheOptions()
        {
            // Hides the pages, then applies the profile only when something changed. In that case
            // the exit callback is delayed by 1.5 seconds, otherwise by 0, while the canvas fades
            // out over 0.2 seconds.
            float delayToExit = 0;
            DisableAllPages();
            if (changesMade)
            {
                Welmerio_SystemManager.Instance.ApplyProfileSettings();
                delayToExit = 1.5f;
            }
            else
            {
                delayToExit = 0;
            }
           

            if (exitOBJ != null)
            {
                // Invoke finds exitEvent by name on exitOBJ. A null exitOBJ means the screen
                // closes with no callback.
                exitOBJ.Invoke(exitEvent, delayToExit);
            }

            StartCoroutine(FadeObject(1, 0, 0.2f, OptionsCanvas, true));
        }

        /// <summary>
        /// Enables all pages of the options menu
        /// </summary>
        public void EnableAllPages()
        {
            ScrollBar.value = 0;
            General.GetChild(0).gameObject.SetActive(true);
            Video.GetChild(0).gameObject.SetActive(true);
            Graphics.GetChild(0).gameObject.SetActive(true);
            Controls.GetChild(0).gameObject.SetActive(false);

            SCGeneral.gameObject.SetActive(true);
            SCGraphics.gameObject.SetActive(true);
            SCControls.gameObject.SetActive(true);
        }

        /// <summary>
        /// Disables all pages of the options menu
        /// </summary>
        void DisableAllPages()
        {
            // Switches off every header child and every ScrollRect and resets the shared
            // scrollbar. Each GoTo method calls this first and then turns on only its own tab,
            // which is what keeps a single tab visible.
            ScrollBar.value = 0;
            General.GetChild(0).gameObject.SetActive(false);
            Video.GetChild(0).gameObject.SetActive(false);
            Graphics.GetChild(0).gameObject.SetActive(false);
            Controls.GetChild(0).gameObject.SetActive(false);

            SCGeneral.gameObject.SetActive(false);
            SCVideo.gameObject.SetActive(false);
            SCGraphics.gameObject.SetActive(false);
            SCControls.gameObject.SetActive(false);
        }

        /// <summary>
        /// Selects the default element of the page
        /// </summary>
        /// <returns></returns>
        IEnumerator selectFirstButtonOnShow()
        {
            // The 0.55 seconds covers the 0.5 second fade in, and selectFirstElementDelay adds
            // 0.11 more. The General tab's first button is therefore selected about 0.66 seconds
            // after ShowTheOptions.
            yield return new WaitForSeconds(0.55f);
            StartCoroutine(selectFirstElementDelay(SCGeneral.gameObject));
        }

        /// <summary>
        /// Approximates to the next page to the right
        /// </summary>
        void PageForward()
        {
            // Wraps after the last tab: from 3 it goes to 0, otherwise it adds one, e.g. 1 becomes
            // 2 and opens Graphics.
            if (currentPage < 3)
            { currentPage++; }
            else
            { currentPage = 0; }
            openPageByNumber();
        }

        /// <summary>
        /// Approximates to the next page to the left
        /// </summary>
        void PageBackwards()
        {
            // Mirror of PageForward: from 0 it wraps to 3 (Controls), otherwise it subtracts one.
            if (currentPage > 0)
            { currentPage--; }
            else
            { currentPage = 3; }
            openPageByNumber();
        }

        /// <summary>
        /// Sets the page by its number
        /// </summary>
        void openPageByNumber()
        {
            // Closes the picker, then opens the tab matching currentPage through separate checks.
            // A value outside 0 to 3 opens no tab and leaves only the picker closed.
            ResolutionAux.SetActive(false);
            if (currentPage == 0)
            {
                // true here, unlike in ShowTheOptions, so paging selects the new tab's first
                // button after the short delay.
                GoToGeneral(true);
            }

            if (currentPage == 1)
            {
                GoToVideo();
            }

            if (currentPage == 2)
            {
                GoToGraphics();
            }

            if (currentPage == 3)
            {
                GoToControls();
            }
        }

        /// <summary>
        /// Waits briefly and selects the first button of the page
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        IEnumerator selectFirstElementDelay(GameObject go)
        {
            // Selection happens 0.11 seconds after the page change that started this coroutine.
            // Another page change within that window starts a second coroutine, and both
            // selections then run in turn.
            yield return new WaitForSeconds(0.11f);
            selectFirstButton(go);
        }

        //sets the first active component of the type button as selected
        void selectFirstButton(GameObject rootGO)
        {
            // The search includes inactive children, so btns[0] is the first Button in hierarchy
            // order whether it is active or not. The root must hold at least one Button for the
            // cast and selection to work.
            Component[] btns = rootGO.GetComponentsInChildren(typeof(Button), true);
            Button b = btns[0] as Button;
            // Clearing first makes the EventSystem treat the button as a new selection, even if it
            // was already selected, so its select handling runs again.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(b.gameObject);
        }

        #region Page Changes

        /// <summary>
        /// opens the general tab
        /// </summary>
        public void GoToGeneral(bool selectButton = true)
        {
            // Same steps as the other tabs: close the picker, hide everything, show this header
            // child and ScrollRect, bind the shared scrollbar, reset it to 1, and store the
            // transforms updateAutoScroll reads.
            ResolutionAux.SetActive(false);
            DisableAllPages();
            General.GetChild(0).gameObject.SetActive(true);
            SCGeneral.gameObject.SetActive(true);

            SCGeneral.verticalScrollbar = ScrollBar;
            // Every tab is opened with the shared scrollbar at 1, so each starts at the same end
            // of its scroll range.
            ScrollBar.value = 1;

            // updateAutoScroll reads these on every visible frame, so a tab has to be opened
            // before the canvas reaches full alpha; ShowTheOptions does this through GoToGeneral.
            m_ScrollRect = SCGeneral;
            m_RectTransform = SCGeneral.gameObject.GetComponent<RectTransform>();
            // ShowTheOptions passes false because it schedules its own, longer-delayed selection.
            if (selectButton)
            {
                StartCoroutine(selectFirstElementDelay(SCGeneral.gameObject));
            }
        }

        /// <summary>
        /// opens the video tab
        /// </summary>
        public void GoToVideo()
        {
            // Opens tab 1 with the same steps as GoToGeneral, always scheduling the first-button
            // selection.
            ResolutionAux.SetActive(false);
            DisableAllPages();
            Video.GetChild(0).gameObject.SetActive(true);
            SCVideo.gameObject.SetActive(true);

            SCVideo.verticalScrollbar = ScrollBar;
            ScrollBar.value = 1;

            m_ScrollRect = SCVideo;
            m_RectTransform = SCVideo.gameObject.GetComponent<RectTransform>();
            StartCoroutine(selectFirstElementDelay(SCVideo.gameObject));
        }

        /// <summary>
        /// opens the graphics tab
        /// </summary>
        public void GoToGraphics()
        {
            // Opens tab 2 with the same steps as GoToGeneral, always scheduling the first-button
            // selection, then sets the texture row's visibility.
            ResolutionAux.SetActive(false);
            DisableAllPages();
            Graphics.GetChild(0).gameObject.SetActive(true);
            SCGraphics.gameObject.SetActive(true);

            SCGraphics.verticalScrollbar = ScrollBar;
            ScrollBar.value = 1;

            m_ScrollRect = SCGraphics;
            m_RectTransform = SCGraphics.gameObject.GetComponent<RectTransform>();
            StartCoroutine(selectFirstElementDelay(SCGraphics.gameObject));

            // The texture resolution row is visible only in the A_Menu scene and hidden in every
            // other scene.
            if (Welmerio_SystemStates.Instance.CurrentScene != Welmerio_SystemStates.Scenes.A_Menu)
            {
                TextureResOption.SetActive(false);
            }
            else
            {
                TextureResOption.SetActive(true);
            }
            
        }

        /// <summary>
        /// opens the controls tab
        /// </summary>
        public void GoToControls()
        {
            // Opens tab 3; like GoToVideo, it always schedules the first-button selection.
            ResolutionAux.SetActive(false);
            DisableAllPages();
            Controls.GetChild(0).gameObject.SetActive(true);
            SCControls.gameObject.SetActive(true);

            SCControls.verticalScrollbar = ScrollBar;
            ScrollBar.value = 1;

            m_ScrollRect = SCControls;
            m_RectTransform = SCControls.gameObject.GetComponent<RectTransform>();
            StartCoroutine(selectFirstElementDelay(SCControls.gameObject));
        }
        #endregion

        //catches the selected item of the eventsystem to be used in the autoscroll system
        public void SetSelectedItem(GameObject go)
        {
            // Stores the element to keep in view. updateAutoScroll does nothing while it is null.
            _selectedGO = go;
        }

        private void updateAutoScroll()
        {
            if (_selectedGO == null)
                return;
            // Reads the content from the stored ScrollRect each frame, so it follows whichever tab
            // the last GoTo method stored.
            m_ContentRectTransform = m_ScrollRect.content;
            _selectedRectTr = _selectedGO.GetComponent<RectTransform>();

            // curY is the content height minus diff.y, the viewport's local y minus the element's
            // local y.
            Vector3 diff = m_RectTransform.localPosition - _selectedRectTr.localPosition;

            // viewSizeDiff is the scrollable span: content height minus viewport height.
            float viewSizeDiff = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;
            float curY = m_ContentRectTransform.rect.height - diff.y;
            // curPos converts the normalized vertical position into units along that span. min and
            // max pad it by one element height, and min also adds the viewport height.
            float curPos = m_ScrollRect.normalizedPosition.y * viewSizeDiff;
            float min = curPos - _selectedRectTr.rect.height + m_RectTransform.rect.height;
            float max = curPos + _selectedRectTr.rect.height;

            // Example: content 1000, viewport 400, element 50 and normalized y 0.5 give
            // viewSizeDiff 600, curPos 300, min 650 and max 350. A curY of 700 exceeds min by 50,
            // so the target is 350 / 600 ≈ 0.583. At 60 frames per second, one frame moves y from
            // 0.5 to about 0.514.
            if (curY > min)
            {
                float difference = curY - min;
                float newPos = curPos + difference;
                float normalizedPoistion = newPos / viewSizeDiff;

                // The target x is 0, so the horizontal position is also pulled toward 0. Lerp
                // clamps its factor to 1, so a frame longer than 0.1 seconds jumps straight to the
                // target.
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0,normalizedPoistion), scrollSpeed * Time.deltaTime);
            }
            else if (curY < max)
            {
                // Mirrors the upper branch, with a negative difference when curY is below max, so
                // the target moves the other way by curY − max. When curY is above min, this
                // branch is not reached even if curY is also below max.
                float difference = curY - max;
                float newPos = curPos + difference;
                float normalizedPoistion = newPos / viewSizeDiff;
                m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, normalizedPoistion), scrollSpeed * Time.deltaTime);
            }
        }

        /// <summary>
        /// Changes the selected option from a button interaction
        /// </summary>
        /// <param name="t">Type of the button</param>
        /// <returns></returns>
        public string ChangeOptionFromButton(OptionButtonType t)
        {            
            // Marks the profile as edited before dispatching, so even opening the resolution
            // picker counts as a change and makes HideTheOptions apply the profile.
            changesMade = true;
            string ret = string.Empty;
            
            switch (t)
            {
                case OptionButtonType.Reflections:
                    ret = REFForward();
                    break;
                case OptionButtonType.VoiceLanguage:
                    ret = VoiceLanguageForward();
                    break;
                case OptionButtonType.SubtitleLanguage:
                    ret = SubtitleLanguageForward();
                    break;
                case OptionButtonType.SubtitleSize:
                    ret = SubtitleSizeForward();
                    break;
                case OptionButtonType.ShowSubtitle:
                    ret = ShowSubtitleForward();
                    break;
                case OptionButtonType.ScreenResolution:
                    // Returns an empty label because the actual choice is made later in the
                    // picker, and ChangeResolution produces the label then.
                    ret = string.Empty;
                    OpenResolutionAux();
                    break;                
                case OptionButtonType.AmbientOcclusion:
                    ret = AOForward();
                    break;
                case OptionButtonType.Motionblur:
                    ret = MOForward();
                    break;
                case OptionButtonType.Shadows:
                    ret = SHForward();
                    break;
                case OptionButtonType.ChromaticAberration:
                    ret = CHForward();
                    break;
                case OptionButtonType.Depthoffield:
                    ret = DPForward();
                    break;
                case OptionButtonType.NoiseAndGrain:
                    ret = NGForward();
                    break;
                case OptionButtonType.TextureResolution:
                    ret = TXRForward();
                    break;
                case OptionButtonType.ShadowResolution:
                    ret = SHRForward();
                    break;
                case OptionButtonType.Antialiasing:
                    ret = AARForward();
                    break;
                case OptionButtonType.InvertCameraX:
                    ret = InvertCameraXForward();
                    break;
                case OptionButtonType.InvertCameraY:
                    ret = InvertCameraYForward();
                    break;
                case OptionButtonType.VSync:
                    ret = VSyncForward();
                    break;
                case OptionButtonType.VolumetricLight:
                    ret = VolumetricLightForward();
                    break;
                case OptionButtonType.HDR:
                    ret = HDRForward();
                    break;
                case OptionButtonType.Bloom:
                    ret = BloomForward();
                    break;
                case OptionButtonType.Fullscreen:
                    ret = changeFullscreen();
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Gets the value of an option button
        /// </summary>
        /// <param name="t">Type of the button</param>
        /// <returns></returns>
        public string GetOptionButtonValue(OptionButtonType t)
        {
            // Read-only counterpart of ChangeOptionFromButton: each member maps to the discover
            // method paired with its Forward method. ScreenResolution differs, because its
            // discover also writes the matched mode back into the profile and into ResolutionText.
            string ret = string.Empty;
            switch (t)
            {
                case OptionButtonType.Reflections:
                    ret = discoverREF();
                    break;
                case OptionButtonType.VoiceLanguage:
                    ret = discoverVoiceLanguage();
                    break;
                case OptionButtonType.SubtitleLanguage:
                    ret = discoveSubtitleLanguage();
                    break;
                case OptionButtonType.SubtitleSize:
                    ret = discoveSubtitleSize();
                    break;
                case OptionButtonType.ShowSubtitle:
                    ret = discoverShowSubtitle();
                    break;
                case OptionButtonType.ScreenResolution:
                    ret = discoverResolutionIndex();
                    break;                
                case OptionButtonType.AmbientOcclusion:
                    ret = discoverAO();
                    break;
                case OptionButtonType.Motionblur:
                    ret = discoverMO();
                    break;
                case OptionButtonType.Shadows:
                    ret = discoverSH();
                    break;
                case OptionButtonType.ChromaticAberration:
                    ret = discoverCH();
                    break;
                case OptionButtonType.Depthoffield:
                    ret = discoverDP();
                    break;
                case OptionButtonType.NoiseAndGrain:
                    ret = discoverNG();
                    break;
                case OptionButtonType.TextureResolution:
                    ret = discoverTXR();
                    break;
                case OptionButtonType.ShadowResolution:
                    ret = discoverSHR();
                    break;
                case OptionButtonType.Antialiasing:
                    ret = discoverAA();
                    break;
                case OptionButtonType.InvertCameraX:
                    ret = discoverInvertCameraX();
                    break;
                case OptionButtonType.InvertCameraY:
                    ret = discoverInvertCameraY();
                    break;
                case OptionButtonType.VSync:
                    ret = discoverVSync();
                    break;
                case OptionButtonType.VolumetricLight:
                    ret = discoverVolumetricLight();
                    break;
                case OptionButtonType.HDR:
                    ret = discoverHDR();
                    break;
                case OptionButtonType.Bloom:
                    ret = discoverBloom();
                    break;
                case OptionButtonType.Fullscreen:
                    ret = discoverFullscreen();
                    break;                
            }
            return ret;
        }

        /// <summary>
        /// Chages the value of an option slider
        /// </summary>
        /// <param name="t">type of the button</param>
        /// <param name="val">current value</param>
        public void ChangeOptionFromSlider(OptionSliderType t, float val)
        {
            // Stores val unconverted into the profile field. The three volume cases also push it
            // at once to the sound engine as an RTPC through AkSoundEngine.SetRTPCValue.
            // Brightness and camera sensitivity are only stored here; HideTheOptions passes them
            // on through ApplyProfileSettings.
            changesMade = true;
            switch (t)
            {
                case OptionSliderType.Brightness:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness = val;
                    break;
                case OptionSliderType.DialogueVolume:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.DialogueVolume = val;
                    AkSoundEngine.SetRTPCValue("dx_volume", val);
                    break;
                case OptionSliderType.HorizontalCameraSens:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity = val;
                    break;
                case OptionSliderType.MusicVolume:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.MusicVolume = val;
                    AkSoundEngine.SetRTPCValue("mx_volume", val);
                    break;
                case OptionSliderType.SFXVolume:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.SFXVolume = val;
                    AkSoundEngine.SetRTPCValue("sx_volume", val);
                    break;
                case OptionSliderType.VerticalCameraSens:
                    Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity = val;
                    break;
            }            
        }

        /// <summary>
        /// Gets the value of an option slider
        /// </summary>
        /// <param name="t">type of the button</param>
        /// <returns>Float with the current value</returns>
        public float GetOptionSliderValue(OptionSliderType t)
        {
            // Returns 0 when t matches no case. Each case reads the same profile field that
            // ChangeOptionFromSlider writes.
            float ret = 0;
            switch (t)
            {
                case OptionSliderType.Brightness:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness;
                    break;
                case OptionSliderType.DialogueVolume:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.DialogueVolume;
                    break;
                case OptionSliderType.HorizontalCameraSens:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity;
                    break;
                case OptionSliderType.MusicVolume:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.MusicVolume;
                    break;
                case OptionSliderType.SFXVolume:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.SFXVolume;
                    break;
                case OptionSliderType.VerticalCameraSens:
                    ret = Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity;
                    break;
            }
            return ret;
        }

        #region Welmerio_GameOptions

        private string discoverVoiceLanguage()
        {
            string ret = string.Empty;
            ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LanguageEN;
            return ret;
        }
        /// <summary>
        /// change the voice language 
        /// </summary>
        public string VoiceLanguageForward()
        {
            string ret = string.Empty;
            Welmerio_ProfileManager.Instance.CurrentProfileCfg.VoiceLanguage = Welmerio_SystemManager.Language.EN;
            ret = discoverVoiceLanguage();
            return ret;
        }

        private string discoveSubtitleLanguage()
        {
            // Maps the four supported languages to their labels through separate checks. Any other
            // value leaves the empty string.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.BR)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LanguageBR;
            }
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.EN)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LanguageEN;
            }
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.ES)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LanguageES;
            }
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.SE)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LanguageSE;
            }
            return ret;
        }

        private string discoveSubtitleSize()
        {
            // 0 shows Small, 1 shows Normal, and any other value, including negatives, shows
            // Large.
            string ret = string.Empty;

            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize == 0)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Small;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize == 1)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Normal;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Large;
            }

            return ret;
        }
        /// <summary>
        /// Changes the subtitle language
        /// </summary>
        public string SubtitleLanguageForward()
        {
            // Cycles EN, BR, SE, ES and back to EN. A value outside those four is left as it is.
            string ret = string.Empty;
            // The pages are hidden before relabelling, and General is reopened at the end, so the
            // screen shows a single tab again afterwards.
            DisableAllPages();
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.EN)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage = Welmerio_SystemManager.Language.BR;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.BR)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage = Welmerio_SystemManager.Language.SE;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.SE)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage = Welmerio_SystemManager.Language.ES;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.ES)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage = Welmerio_SystemManager.Language.EN;
            }

            // Order as written: the system text language is set from the new subtitle choice, with
            // voice kept at EN. Then every matching text is relabelled, and only then is this
            // option's own label read.
            Welmerio_SystemManager.Instance.CurrentTextLanguage = Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage;
            Welmerio_SystemManager.Instance.CurrentVoiceLanguage = Welmerio_SystemManager.Language.EN;
            Welmerio_SystemManager.Instance.SetTextLanguage(Welmerio_SystemManager.Instance.CurrentTextLanguage);
            RenameTextsByLanguage();
            ret = discoveSubtitleLanguage();
            // true selects General's first button after the usual delay, because the tab holding
            // the pressed button was hidden and reopened.
            GoToGeneral(true);
            return ret;
        }

        /// <summary>
        /// Changes the subtitle size
        /// </summary>
        public string SubtitleSizeForward()
        {
            // Cycles 0, 1, 2 and back to 0, e.g. Normal (1) becomes Large (2). Values outside 0 to
            // 2 are not stepped.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize == 0)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize = 1;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize == 1)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize = 2;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize == 2)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize = 0;
            }
            ret = discoveSubtitleSize();
            return ret;
        }

        private string discoverShowSubtitle()
        {
            // Yes/No labels, shared with the camera inversion options, while the graphics toggles
            // use On/Off.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
            }

            return ret;
        }
        /// <summary>
        /// Changes the subtitle visibility
        /// </summary>
        public string ShowSubtitleForward()
        {
            // Flips the flag and returns the label for its new value. Each boolean Forward method
            // below follows this pattern.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle = true;
            }
            ret = discoverShowSubtitle();
            return ret;
        }

        private string discoverResolutionIndex()
        {
            // Finds the first entry of resolutions equal to the profile's width, height and
            // refresh rate. It then copies the entry at currentResolutionIndex back into the
            // profile and writes the label to ResolutionText.
            string ret = string.Empty;

            int totalResolutionsCount = resolutions.Length;
            if (resolutions.Length > 0)
            {
                for (int i = 0; i < totalResolutionsCount; i++)
                {
                    if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth == resolutions[i].width
                        && Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight == resolutions[i].height
                        && Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate == resolutions[i].refreshRate)
                    {
                        currentResolutionIndex = i;
                        ret = resolutions[currentResolutionIndex].width + "x" + resolutions[currentResolutionIndex].height + " " + resolutions[currentResolutionIndex].refreshRate + "hz";
                        break;
                    }
                }

                // With no match, ret stays empty and the profile takes the entry at the previously
                // stored index, which starts at 0. With an empty resolutions array the whole block
                // is skipped and the label is empty.
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth = resolutions[currentResolutionIndex].width;
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight = resolutions[currentResolutionIndex].height;
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate = resolutions[currentResolutionIndex].refreshRate;

                ResolutionText.text = ret;
            }
            return ret;
        }
        /// <summary>
        /// Opens to select the resolution
        /// </summary>
        public void OpenResolutionAux()
        {
            // Only shows the popup. Nothing changes until ChangeResolution is called with an
            // index.
            ResolutionAux.SetActive(true);
        }
        /// <summary>
        /// changes to the selected resolution via button
        /// </summary>
        /// <param name="index">selected resolution index</param>
        public string ChangeResolution(int index = 0)
        {
            // Closes the picker, writes entry index into the profile, and reads it back through
            // discoverResolutionIndex. An index outside resolutions throws before the profile
            // fields are written.
            string ret = string.Empty;
            ResolutionAux.SetActive(false);
            currentResolutionIndex = index;
            Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionWidth = resolutions[currentResolutionIndex].width;
            Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionHeight = resolutions[currentResolutionIndex].height;
            Welmerio_ProfileManager.Instance.CurrentProfileCfg.ResolutionRefreshRate = resolutions[currentResolutionIndex].refreshRate;
            // Example: index 3 holding 1600x900 60hz stores those three values. The lookup then
            // finds the first equal entry, which is 3 unless an earlier entry is identical, and
            // returns 1600x900 60hz. changesMade is not set here; ChangeOptionFromButton already
            // set it when the picker was opened.
            ret = discoverResolutionIndex();

            ResolutionText.text = ret;
            return ret;
        }

        private string discoverFullscreen()
        {
            // On/Off label for the profile's FullScreen flag.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// changes the fullscreen state
        /// </summary>        
        public string changeFullscreen()
        {
            // Changes only the profile flag, not the window mode. HideTheOptions applies the
            // profile when changesMade is set.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.FullScreen = true;
            }
            ret = discoverFullscreen();
           return  ret;
        }

        private string discoverREF()
        {
            // On/Off label for the Reflections flag, the one REFForward flips.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Reflections)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the reflections state
        /// </summary>
        public string REFForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Reflections)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Reflections = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Reflections = true;
            }
            ret = discoverREF();
            return ret;
        }

        private string discoverAO()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.AmbientOcclusion)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the ambient occlusion state
        /// </summary>
        public string AOForward()
        {
            // Flips AmbientOcclusion and returns its On/Off label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.AmbientOcclusion)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.AmbientOcclusion = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.AmbientOcclusion = true;
            }
            ret = discoverAO();
            return ret;
        }

        private string discoverMO()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.MotionBlur)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the motion blur state
        /// </summary>
        public string MOForward()
        {
            // Flips MotionBlur and returns its On/Off label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.MotionBlur)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.MotionBlur = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.MotionBlur = true;
            }
            ret = discoverMO();
            return ret;
        }

        private string discoverSH()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Shadows)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the Shadows state
        /// </summary>
        public string SHForward()
        {
            // Flips Shadows and returns its On/Off label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Shadows)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Shadows = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Shadows = true;
            }
            ret = discoverSH();
            return ret;
        }

        private string discoverCH()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Bloom)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the chromatic aberration state
        /// </summary>
        public string CHForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Bloom)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Bloom = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Bloom = true;
            }
            ret = discoverCH();
            return ret;
        }

        private string discoverDP()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.DepthOfField)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the Depth of field state
        /// </summary>
        public string DPForward()
        {
            // Flips DepthOfField and returns its On/Off label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.DepthOfField)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.DepthOfField = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.DepthOfField = true;
            }
            ret = discoverDP();
            return ret;
        }

        private string discoverNG()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.NoiseAndGrain)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the noise and grain state
        /// </summary>
        public string NGForward()
        {
            // Flips NoiseAndGrain and returns its On/Off label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.NoiseAndGrain)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.NoiseAndGrain = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.NoiseAndGrain = true;
            }
            ret = discoverNG();
            return ret;
        }

        private string discoverTXR()
        {
            string ret = string.Empty;

            // 0 is High, 1 Medium and 2 Low, so a larger value means lower texture quality. Any
            // other value yields an empty label.
            switch (Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality)
            {
                case 0:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityHigh;
                    break;
                case 1:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityMedium;
                    break;
                case 2:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityLow;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Changes the textures resolution
        /// </summary>
        public string TXRForward()
        {
            string ret = string.Empty;
            // Steps 0, 1, 2 and back to 0: High to Medium to Low and back to High.
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality == 0)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality = 1;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality == 1)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality = 2;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality == 2)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.TextureQuality = 0;
            }
            ret = discoverTXR();
            return ret;
        }

        /// <summary>
        /// Changes the Antialiasing state
        /// </summary>
        public string AARForward()
        {
            string ret = string.Empty;
            // Five-step cycle from 0 to 4 and back to 0. A value outside 0 to 4 is not stepped and
            // displays as an empty label.
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 0)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing = 1;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 1)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing = 2;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 2)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing = 3;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 3)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing = 4;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing == 4)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing = 0;
            }
            ret = discoverAA();
            return ret;
        }

        private string discoverAA()
        {
            string ret = string.Empty;

            // Index n above 0 shows 2 to the power n, e.g. 3 shows 8x, and 0 shows Off.
            switch (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Antialiasing)
            {
                case 0:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.AntialiasingOff;
                    break;
                case 1:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Antialiasing2x;
                    break;
                case 2:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Antialiasing4x;
                    break;
                case 3:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Antialiasing8x;
                    break;
                case 4:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Antialiasing16x;
                    break;
            }

            return ret;
        }

        private string discoverSHR()
        {
            string ret = string.Empty;
            // Four levels, from 0 Ultra to 3 Low. The same number gives a different label than for
            // textures: 1 is High here but Medium there.
            switch (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution)
            {
                case 0:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityUltra;
                    break;
                case 1:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityHigh;
                    break;
                case 2:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityMedium;
                    break;
                case 3:
                    ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GraphicQuallityLow;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Changes the shadow resolution
        /// </summary>
        public string SHRForward()
        {
            string ret = string.Empty;
            // Steps 0 to 3 and wraps to 0, so Low goes back to Ultra. Values outside 0 to 3 are
            // not stepped.
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 0)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution = 1;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 1)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution = 2;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 2)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution = 3;
            }
            else if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution == 3)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShadowsResolution = 0;
            }
            ret = discoverSHR();
            return ret;
        }
        /// <summary>
        /// Displays the brightness image reference to the user
        /// </summary>
        public void DisplayBrightnessImageRef()
        {
            // Shows the reference image only while the EventSystem's selected object is named
            // _brightnessSlider, and hides it otherwise. The slider's GameObject name must match
            // exactly.
            EventSystem es = EventSystem.current;

            if (es.currentSelectedGameObject != null && es.currentSelectedGameObject.name == "_brightnessSlider")
            {
                if (!BrightnessRef.enabled)
                {
                    BrightnessRef.enabled = true;
                }
                Color refColor = BrightnessRef.color;
                float al = refColor.a;
                // Alpha is brightness divided by 6, e.g. 3 gives 0.5, so a brightness of 6 makes
                // the image fully opaque. The image's other colour channels are kept.
                al = Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness / 6;
                refColor.a = al;
                BrightnessRef.color = refColor;

            }
            else
            {
                if (BrightnessRef.enabled)
                {
                    BrightnessRef.enabled = false;
                }
            }
        }

        private string discoverVSync()
        {
            // On/Off label for VSync, the flag VSyncForward flips.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.VSync)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the Vsync state
        /// </summary>
        public string VSyncForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.VSync)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.VSync = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.VSync = true;
            }
            ret = discoverVSync();
            return ret;
        }

        private string discoverVolumetricLight()
        {
            // On/Off label for VolumetricLight, the flag VolumetricLightForward flips.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.VolumetricLight)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the volumetric light state
        /// </summary>
        public string VolumetricLightForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.VolumetricLight)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.VolumetricLight = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.VolumetricLight = true;
            }
            ret = discoverVolumetricLight();
            return ret;
        }

        private string discoverHDR()
        {
            // On/Off label for HDR, the flag HDRForward flips.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.HDR)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// Changes the HDR state
        /// </summary>
        public string HDRForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.HDR)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.HDR = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.HDR = true;
            }
            ret = discoverHDR();
            return ret;
        }

        private string discoverBloom()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Fog)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.On;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Off;
            }

            return ret;
        }
        /// <summary>
        /// changes the bloom/fog state
        /// </summary>
        public string BloomForward()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.Fog)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Fog = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.Fog = true;
            }
            ret = discoverBloom();
            return ret;
        }


        private string discoverInvertCameraX()
        {
            // Yes/No label, like ShowSubtitle, for the horizontal inversion flag.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
            }

            return ret;
        }
        /// <summary>
        /// Changes the horizontal camera axis inversion
        /// </summary>
        public string InvertCameraXForward()
        {
            // Flips InvertCameraX and returns its Yes/No label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX = true;
            }
            ret = discoverInvertCameraX();
            return ret;
        }

        private string discoverInvertCameraY()
        {
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraY)
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
            }
            else
            {
                ret = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
            }

            return ret;
        }
        /// <summary>
        /// Changes the vertical camera axis inversion
        /// </summary>
        public string InvertCameraYForward()
        {
            // Flips InvertCameraY and returns its Yes/No label.
            string ret = string.Empty;
            if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraY)
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraY = false;
            }
            else
            {
                Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraY = true;
            }
            ret = discoverInvertCameraY();
            return ret;
        }
        #region FX

        /// <summary>
        /// Fades an objet visually
        /// </summary>
        /// <param name="start">initial value</param>
        /// <param name="end">end value</param>
        /// <param name="length">time</param>
        /// <param name="obj">canvas to be faded</param>
        /// <param name="DisableAfter">should it be disabled afterwards?</param>
        /// <returns></returns>
        IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false)
        {
            // Input is cut off for the whole fade, so buttons cannot be pressed mid-fade.
            obj.interactable = false;
            obj.blocksRaycasts = false;
            if (!obj.gameObject.activeSelf || obj.interactable == false)
            {
                obj.gameObject.SetActive(true);
            }
            // i advances by deltaTime / length. With length 0.5 at 60 frames per second it adds
            // about 0.033 per frame, so the fade takes about 30 frames; a longer frame simply
            // makes a bigger step.
            for (float i = 0f; i <= 1; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                // WaitForEndOfFrame resumes once the current frame has rendered, so each alpha
                // step lasts one frame.
                yield return new WaitForEndOfFrame();
            }
            // The loop can stop short of 1, so alpha is set to end exactly. Update's alpha == 1
            // test depends on this.
            obj.alpha = end;
            obj.interactable = true;
            obj.blocksRaycasts = true;
            // For a fade out, interactivity is removed again and the Canvas and CanvasScaler are
            // disabled, returning to the hidden state set up in Start. ShowTheOptions re-enables
            // them.
            if (DisableAfter)
            {
                obj.interactable = false;
                obj.blocksRaycasts = false;
                cv.enabled = false;
                cvsc.enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Renames all the texts to the current langauge
        /// </summary>
        public void RenameTextsByLanguage()
        {
            #region Language Path Method

            // Uses reflection: every public instance field of the Game_Options object is compared
            // by name with the GameObject name of every Text found. A match receives the field's
            // value as its text, e.g. a Text named Yes gets the Yes field's string. Only
            // EntryPointNotFoundException is swallowed; any other exception propagates.
            try
            {
                BindingFlags flags = BindingFlags.Public |
                                        BindingFlags.Instance;

                FieldInfo[] fields = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GetType().GetFields(flags);
                // Fetched once before the loops, so the list is built, with its activation side
                // effect, a single time per rename.
                Text[] texts = getAllTextObjectsInScene();

                for (var i = 0; i < fields.Length; i++)
                {
                    int count = texts.Length;

                    if (count > 0)
                    {
                        for (int z = 0; z < count; z++)
                        {
                            if (fields[i].Name == texts[z].name)
                            {
                                // GetValue reads from the same Game_Options instance the field
                                // list came from, and ToString turns non-string values into text
                                // as well.
                                texts[z].text = fields[i].GetValue(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options).ToString();
                            }
                        }
                    }
                }
            }
            catch (global::System.EntryPointNotFoundException) { }
            #endregion
        }

        private Text[] getAllTextObjectsInScene()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects, which is how inactive
            // texts can be found and switched on here.
            List<Text> objectsInScene = new List<Text>();

            foreach (Text b in Resources.FindObjectsOfTypeAll(typeof(Text)) as Text[])
            {
                // Skips only objects whose hideFlags are exactly NotEditable or exactly
                // HideAndDontSave; any other flag combination is kept.
                if (b.hideFlags == HideFlags.NotEditable || b.hideFlags == HideFlags.HideAndDontSave)
                    continue;

                // Activation is limited to texts inside this screen's hierarchy. Inactive texts
                // elsewhere are still returned and relabelled, but stay inactive.
                if (!b.gameObject.activeSelf && b.transform.IsChildOf(transform))
                {
                    // Side effect: every inactive Text object under this options screen is switched
                    // on, including those on hidden pages. That is why callers turn the pages off afterwards.
                    b.gameObject.SetActive(true);
                }

                objectsInScene.Add(b);
            }
            return objectsInScene.ToArray();
        }
    }
    #endregion
}
