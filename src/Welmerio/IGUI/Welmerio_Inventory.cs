/*
 * Runs an in-game inventory screen with three switchable panels (objects, pages, extras), driven
 * by the player-0 input handle and drawn through a Canvas that starts switched off. Awake sets the
 * static Instance and the colors. A delayed start one second later caches the canvas parts,
 * gathers the item slots under each panel and hides everything, and only then does Update run.
 * ShowInventory opens the remembered panel, fades the CanvasGroup in and sets the global Inventory
 * state. The end of the fade-in hides empty slots and records each panel's first filled slot.
 * HideInventory fades out and restores the playing state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using Welmerio.System;
using Welmerio.Player;

namespace Welmerio.IGUI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Welmerio_Inventory : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if several instances exist, the last one to wake wins.
        /// </summary>
        public static Welmerio_Inventory Instance;

        /// <summary>
        /// The declaration order is the cycle order: next goes Objects, Pages, Extra and back to
        /// Objects, and previous runs the reverse.
        /// </summary>
        public enum Panels
        {
            Objects,
            Pages,
            Extra,
        }
        /// <summary>
        /// Not reset on hide, so ShowInventory reopens whichever panel was last in use.
        /// </summary>
        public Panels CurrentPanel = Panels.Objects;

        /// <summary>
        /// Gates all input handling in Update. FadeObject sets it from its canControll argument
        /// when a fade ends (true after the fade-in, false after the fade-out), and both close
        /// paths clear it.
        /// </summary>
        [HideInInspector]
        public bool CanControll = false;     //Se pode controlar ou não

        [Header("Texts")]
        public Text ObjectInfoText;     //info dos objetos
        public Text ObjectInfoDesc;     //desc dos objetos
        public Text ObjectTitleText;    //titulo do objeto (tipo Objetos)
        public Text PagesTitleText;     //Titulo da pagina
        public Text ExtrasTitleText;    //Titulo do Extras
        public Text MessageUsageText;   //Messagens de usar objetomMessageText

        [Header("Panels")]
        public GameObject ObjectsPanel;             //Painel dos objetos
        public GameObject PagessPanel;              //Painel das pages
        public GameObject ExtrasPanel;              //Painel extra

        [Header("Color")]
        public Color NormalBtnColor;                //Cor do botao normal
        public Color NormalImageColor;              //CoordoIcone normal
        public Color SelectedBtnColor;              //CorBtn selecionado
        public Color SelectedImageColor;            //Cor Icone Selecionado

        /// <summary>
        /// Set in ShowInventory; cleared when the fade-out tail of FadeObject runs.
        /// </summary>
        [HideInInspector]
        public bool IsVisible = false;       //Se esta visivel

        /// <summary>
        /// True for the whole of a FadeObject run; Update ignores the close buttons meanwhile, so a
        /// close cannot start in the middle of a fade.
        /// </summary>
        private bool inTransition = false;     //Se esta em transição
        /// <summary>
        /// Set by ReadPage and cleared by HidePage; while set, the close buttons are ignored.
        /// </summary>
        private bool isShowingPages = false;   //Se esta mostrando as paginas

        /// <summary>
        /// Debounce lock for panel switching, released 0.1 seconds later by waitToChangePage.
        /// </summary>
        private bool isChangingPage = false;   //Se esta mudando de pagina

        private Welmerio_PlayerControl player;
        private CanvasGroup InventoryCanvas;      //Canvas Groud do IGUI principal

        /// <summary>
        /// Seconds left before MessageUsageText is cleared; ShowMessageAfterClick sets it and
        /// Update counts it down.
        /// </summary>
        private float _msgUsageTimeOut;

        private Canvas cv;
        private CanvasScaler cvsc;
        private GraphicRaycaster cvgr;
        private Rewired.Player rw_Player;   //Rewired input

        // Inventory items
        private Welmerio_InventoryItem[] _objectItems;    //posicoes dos items no painel objetos
        private Welmerio_InventoryItem[] _pageItems;      //posicoes dos items no painel das paginas
        private Welmerio_InventoryItem[] _extraItems;     //posicoes dos items no painel extra

        /// <summary>
        /// Entry points for gamepad focus, set by CheckInventoryItems to the first filled slot in
        /// array order. A later pass that finds no filled slot leaves the previous value in place.
        /// </summary>
        private GameObject _firstVisibleOBJECT;          //primeiro objeto visivel que têm o item no inventario
        private GameObject _firstVisiblePAGE;          //primeira pagina visivel que têm o item no inventario
        private GameObject _firstVisibleEXTRA;          //primeiro extra visivel que têm o item no inventario

        /// <summary>
        /// Set through ShowObjectInfo and read by the inspect input; cleared on close and on every
        /// panel switch.
        /// </summary>
        private Welmerio_InventoryItem _selection;         //o objeto selecionado no inventario


        /// <summary>
        /// Stays false until delayedStart has cached the canvas parts and slot arrays, which Update
        /// needs.
        /// </summary>
        private bool m_started;

        void Awake()
        {
            Instance = this;

            rw_Player = ReInput.players.GetPlayer(0);

            // set the colors of the buttons
            NormalBtnColor = Color.white;
            Color result = Color.white;
            // Each parse assigns only on success, so a bad string leaves NormalBtnColor white and
            // the other colors at their Inspector values. Successful parses override whatever the
            // Inspector set.
            if (ColorUtility.TryParseHtmlString("#FFFFFF0E", out result)) { NormalBtnColor = result; }
            if (ColorUtility.TryParseHtmlString("#FFFFFF90", out result)) { SelectedBtnColor = result; }

            if (ColorUtility.TryParseHtmlString("#5E5E5EFF", out result)) { NormalImageColor = result; }

            // The selected color marks the active panel's title; the normal image color dims the
            // other two.
            SelectedImageColor = Color.white;
        }

        void Start()
        {
            // Everything cached in delayedStart waits one second. ShowInventory and the page
            // methods use cv and InventoryCanvas, so they must not run before then.
            Invoke("delayedStart", 1f);
        }

        void delayedStart()
        {
            // cache stuff
            cv = base.gameObject.GetComponent<Canvas>();
            cvsc = base.gameObject.GetComponent<CanvasScaler>();
            cvgr = base.gameObject.GetComponent<GraphicRaycaster>();
            // The canvas, scaler and raycaster stay off, drawing nothing and catching no clicks,
            // until ShowInventory enables them.
            cv.enabled = false;
            cvsc.enabled = false;
            cvgr.enabled = false;

            //set alpha 0 of the inventory canvas
            InventoryCanvas = base.gameObject.GetComponent<CanvasGroup>();
            // Zero alpha makes the first fade-in start from invisible.
            InventoryCanvas.alpha = 0;

            // The slot arrays are gathered before the panels are deactivated below.
            _objectItems = ObjectsPanel.GetComponentsInChildren<Welmerio_InventoryItem>();
            _pageItems = PagessPanel.GetComponentsInChildren<Welmerio_InventoryItem>();
            _extraItems = ExtrasPanel.GetComponentsInChildren<Welmerio_InventoryItem>();

            // Highlights the Objects title to match the default CurrentPanel.
            ObjectTitleText.color = SelectedImageColor;
            PagesTitleText.color = NormalImageColor;
            ExtrasTitleText.color = NormalImageColor;

            ObjectsPanel.SetActive(false);
            PagessPanel.SetActive(false);
            ExtrasPanel.SetActive(false);

            m_started = true;
        }


        void Update()
        {
            if (!m_started)
                return;

            // code stuff only when active
            if (CanControll)
            {
                // GET PLAYER CONTROL
                if (player == null)
                {
                    // Fetched lazily on the first controlled frame; the close tail of FadeObject
                    // only runs when this is non-null.
                    player = Welmerio_PlayerControl.Instance;
                }

                // Makes the canvas follow the global state. If something else leaves the Inventory
                // state, the canvas and panels are hidden. When the state returns, the canvas is
                // re-enabled with only CurrentPanel's panel shown. Checking cv.enabled makes each
                // branch act once per change.
                if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Inventory)
                {
                    if (cv.enabled)
                    {
                        cv.enabled = false;
                        ObjectsPanel.SetActive(false);
                        PagessPanel.SetActive(false);
                        ExtrasPanel.SetActive(false);
                    }
                }
                else if (cv.enabled == false)
                {
                    cv.enabled = true;
                    if (CurrentPanel == Panels.Objects)
                    {
                        ObjectsPanel.SetActive(true);
                        PagessPanel.SetActive(false);
                        ExtrasPanel.SetActive(false);
                    }
                    else if (CurrentPanel == Panels.Pages)
                    {
                        ObjectsPanel.SetActive(false);
                        PagessPanel.SetActive(true);
                        ExtrasPanel.SetActive(false);
                    }
                    else
                    {
                        ObjectsPanel.SetActive(false);
                        PagessPanel.SetActive(false);
                        ExtrasPanel.SetActive(true);
                    }
                }

                // HIDE Inventory
                if (rw_Player.GetButtonDown("UI-CANCEL") && !Welmerio_Message.Instance.IsVisible && !inTransition && !isShowingPages)
                {
                    // Closing needs no message box, no fade in progress and no page open.
                    // _selection is cleared so a later inspect cannot act on the old item. The
                    // rest of this frame still runs, because CanControll is only checked at the
                    // top.
                    CanControll = false;
                    _selection = null;
                    HideInventory();
                }

                // HIDE Inventory
                if (rw_Player.GetButtonDown("Inventory") && !Welmerio_Message.Instance.IsVisible && !inTransition && !isShowingPages)
                {
                    CanControll = false;
                    _selection = null;
                    HideInventory();
                }

                // PAGE CHANGE
                if (isChangingPage == false && !Welmerio_Message.Instance.IsVisible)
                {
                    // UP PRESSED
                    if (rw_Player.GetButton("UI-NEXT") || rw_Player.GetButton("UI-NEXT-SECONDARYN"))
                    {
                        // Next cycles the panels: Objects goes to Pages (GotoDaily), Pages to
                        // Extra, and Extra to Objects.
                        if (CurrentPanel == Panels.Objects)
                            GotoDaily();
                        else if (CurrentPanel == Panels.Pages)
                            GotoExtra();
                        else
                            GotoObjects();

                        // GetButton stays true every frame while held. Without the 0.1 second
                        // lock, a held button would switch panels every frame; with it, a held
                        // button switches about ten times a second.
                        isChangingPage = true;
                        StartCoroutine(waitToChangePage());
                    }

                    // DOWN PRESSED
                    if (rw_Player.GetButton("UI-PREV") || rw_Player.GetButton("UI-PREV-SECONDARYN"))
                    {
                        // Previous runs the reverse: Extra goes to Pages, Pages to Objects, and
                        // Objects to Extra.
                        if (CurrentPanel == Panels.Extra)
                            GotoDaily();
                        else if (CurrentPanel == Panels.Pages)
                            GotoObjects();
                        else
                            GotoExtra();

                        isChangingPage = true;
                        StartCoroutine(waitToChangePage());
                    }

                    // INSPECT
                    if (rw_Player.GetButton("UI-INSPECT"))
                    {
                        // Inspect only works on the Objects panel, and only for a selection with a
                        // negative PageId and a 3D prefab set.
                        if (CurrentPanel == Panels.Objects)
                        {
                            // if it has object
                            if (_selection != null && _selection.PageId < 0 && _selection.UI3DPrefab != null)
                            {
                                _selection._onInspect();
                            }
                        }
                    }
                }

                //Verifica a navegação e coloca o objetoselecionado
                if (!Welmerio_Message.Instance.IsVisible)
                {
                    // Não pode ter selecionado algum botão
                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        // Axis
                        // Vertical (player.Rewired)
                        // Horizontal (player.Rewired)
                        if (rw_Player.GetAxis("UI-VERTICAL") != 0 || rw_Player.GetAxis("UI-HORIZONTAL") != 0)
                        {
                            // When nothing has focus and a direction is pressed, focus jumps to
                            // the first filled slot of the current panel, which gives gamepad
                            // navigation a place to start.
                            if (CurrentPanel == Panels.Objects && _firstVisibleOBJECT != null)
                            {
                                EventSystem.current.SetSelectedGameObject(_firstVisibleOBJECT);
                            }

                            if (CurrentPanel == Panels.Pages && _firstVisiblePAGE != null)
                            {
                                EventSystem.current.SetSelectedGameObject(_firstVisiblePAGE);
                            }

                            if (CurrentPanel == Panels.Extra && _firstVisibleEXTRA != null)
                            {
                                EventSystem.current.SetSelectedGameObject(_firstVisibleEXTRA);
                            }
                        }
                    }
                }


                // guy timer
                if (_msgUsageTimeOut > 0)
                {
                    // countdown
                    _msgUsageTimeOut -= Time.deltaTime;
                }
                else
                {
                    // cleanup
                    if (MessageUsageText.text.Length > 0)
                        MessageUsageText.text = string.Empty;
                }
            }
            else
            {
                // Runs whenever CanControll is false, including the frames of a fade-in started by
                // ShowInventory unless something else sets it. Any active panel is hidden and the
                // canvas disabled. The state check above re-enables them once control returns.
                if (ObjectsPanel.activeSelf || PagessPanel.activeSelf || ExtrasPanel.activeSelf)
                {
                    if (cv != null)
                    {
                        cv.enabled = false;
                    }
                    ObjectsPanel.SetActive(false);
                    PagessPanel.SetActive(false);
                    ExtrasPanel.SetActive(false);
                }
            }
        }




        #region SEUS METODOz

        /// <summary>
        /// Releases the panel-switch lock 0.1 seconds after a switch.
        /// </summary>
        IEnumerator waitToChangePage()
        {
            yield return new WaitForSeconds(0.1f);
            isChangingPage = false;
        }




        /// <summary>
        /// Shows every slot again, including slots hidden by an earlier check. The empty ones stay
        /// visible until the fade-in ends and CheckInventoryItems hides them.
        /// </summary>
        void EnableAllItems()
        {
            if (_objectItems != null && _objectItems.Length > 0)
            {
                for (int i = 0; i < _objectItems.Length; i++)
                {
                    _objectItems[i].gameObject.SetActive(true);
                }
            }

            if (_pageItems != null && _pageItems.Length > 0)
            {
                for (int i = 0; i < _pageItems.Length; i++)
                {
                    _pageItems[i].gameObject.SetActive(true);
                }
            }

            if (_extraItems != null && _extraItems.Length > 0)
            {
                for (int i = 0; i < _extraItems.Length; i++)
                {
                    _extraItems[i].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Each slot is activated before its CheckIfHasItem call and deactivated if the call
        /// returns false. For example, slots [empty, filled, filled] leave slot 0 hidden and make
        /// slot 1 the first visible slot.
        /// </summary>
        void CheckInventoryItems()
        {
            bool foundFirst = false;

            if (_objectItems != null && _objectItems.Length > 0)
            {
                for (int i = 0; i < _objectItems.Length; i++)
                {
                    _objectItems[i].gameObject.SetActive(true);

                    bool hasItem = _objectItems[i].CheckIfHasItem();

                    if (!hasItem)
                    {
                        _objectItems[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!foundFirst)
                        {
                            _firstVisibleOBJECT = _objectItems[i].gameObject;
                            foundFirst = true;
                        }
                    }
                }
            }

            // Reset for each panel so that each panel records its own first filled slot.
            foundFirst = false;
            if (_pageItems != null && _pageItems.Length > 0)
            {
                for (int i = 0; i < _pageItems.Length; i++)
                {
                    _pageItems[i].gameObject.SetActive(true);

                    bool hasItem = _pageItems[i].CheckIfHasItem();

                    if (!hasItem)
                    {
                        _pageItems[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!foundFirst)
                        {
                            _firstVisiblePAGE = _pageItems[i].gameObject;
                            foundFirst = true;
                        }
                    }
                }
            }

            foundFirst = false;
            if (_extraItems != null && _extraItems.Length > 0)
            {
                for (int i = 0; i < _extraItems.Length; i++)
                {
                    _extraItems[i].gameObject.SetActive(true);

                    bool hasItem = _extraItems[i].CheckIfHasItem();

                    if (!hasItem)
                    {
                        _extraItems[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!foundFirst)
                        {
                            _firstVisibleEXTRA = _extraItems[i].gameObject;
                            foundFirst = true;
                        }
                    }
                }
            }
        }

        #endregion



        #region MUDA DE painel

        ///
        /// selecao que veio do item
        /// 
        Welmerio_InventoryItem m_lastSelectedItem = null;

        /// <summary>
        /// Called from item code. Every panel switch clears it, ShowInventory included.
        /// </summary>
        public void SetLastSelected(Welmerio_InventoryItem item)
        {
            m_lastSelectedItem = item;
        }

        /// <summary>
        /// The mouse handlers do nothing when their panel is already open, which avoids the click
        /// sound and the focus reset.
        /// </summary>
        public void MouseGotoObjects()
        {
            if (CurrentPanel != Panels.Objects)
            {
                // ClearMessages
                ShowObjectInfo(null, string.Empty, string.Empty);

                GotoObjects();
            }
        }

        public void MouseGotoPages()
        {
            if (CurrentPanel != Panels.Pages)
            {
                // ClearMessages
                ShowObjectInfo(null, string.Empty, string.Empty);

                GotoDaily();
            }
        }

        public void MouseGotoExtras()
        {
            if (CurrentPanel != Panels.Extra)
            {
                // ClearMessages
                ShowObjectInfo(null, string.Empty, string.Empty);

                GotoExtra();
            }
        }

        // ------

        void GotoObjects()
        {
            // Switches to the Objects panel: forgets the last selection, clears the info texts and
            // selection, highlights the Objects title, drops focus and shows only the Objects
            // panel.
            m_lastSelectedItem = null;

            // ClearMessages
            ShowObjectInfo(null, string.Empty, string.Empty);

            CurrentPanel = Panels.Objects;

            ObjectTitleText.color = SelectedImageColor;
            PagesTitleText.color = NormalImageColor;
            ExtrasTitleText.color = NormalImageColor;

            clearFocus();

            ObjectsPanel.SetActive(true);
            PagessPanel.SetActive(false);
            ExtrasPanel.SetActive(false);

            // Posts the click sound event with this object as the emitter.
            AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
        }

        void GotoDaily()
        {
            // Same steps as GotoObjects, for the Pages panel.
            m_lastSelectedItem = null;

            // ClearMessages
            ShowObjectInfo(null, string.Empty, string.Empty);

            CurrentPanel = Panels.Pages;

            ObjectTitleText.color = NormalImageColor;
            PagesTitleText.color = SelectedImageColor;
            ExtrasTitleText.color = NormalImageColor;

            clearFocus();

            ObjectsPanel.SetActive(false);
            PagessPanel.SetActive(true);
            ExtrasPanel.SetActive(false);

            AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
        }

        void GotoExtra()
        {
            // Same steps as GotoObjects, for the Extra panel.
            m_lastSelectedItem = null;

            // ClearMessages
            ShowObjectInfo(null, string.Empty, string.Empty);

            CurrentPanel = Panels.Extra;

            ObjectTitleText.color = NormalImageColor;
            PagesTitleText.color = NormalImageColor;
            ExtrasTitleText.color = SelectedImageColor;

            clearFocus();

            ObjectsPanel.SetActive(false);
            PagessPanel.SetActive(false);
            ExtrasPanel.SetActive(true);

            AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
        }

        void clearFocus()
        {
            ObjectInfoText.text = string.Empty;
            // With focus gone, a gamepad user must press a direction, and the focus logic in
            // Update then picks the first filled slot.
            EventSystem.current.SetSelectedGameObject(null);
        }

        #endregion




        #region MOSTRA E ESCONDE O INVENTARIO


        public void ShowInventory()
        {
            // Requires delayedStart to have run. Steps: clear focus, set localized titles, enable
            // the canvas, open the remembered panel, re-show all slots, fade in, enter the
            // Inventory state, show the cursor, then try to restore the selection.
            clearFocus();

            // The Goto call below leaves only the current panel active.
            ObjectsPanel.SetActive(true);
            PagessPanel.SetActive(true);

            ObjectInfoText.text = string.Empty;
            ObjectTitleText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Objects.ToUpper();
            PagesTitleText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Daily.ToUpper();
            ExtrasTitleText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Extras.ToUpper();

            // sound
            AkSoundEngine.PostEvent("play_sx_int_item_backpack_open", gameObject);

            // enable
            cv.enabled = true;
            cvsc.enabled = true;
            cvgr.enabled = true;

            IsVisible = true;

            if (CurrentPanel == Panels.Objects)
            {
                GotoObjects();
            }
            else if (CurrentPanel == Panels.Pages)
            {
                GotoDaily();
            }
            else
            {
                GotoExtra();
            }

            // enable all
            EnableAllItems();

            // start fade animation
            StartCoroutine(FadeObject(0.0f, 1.0f, 0.2f, InventoryCanvas));

            // Once this state is set, Update's state check keeps the canvas and panels shown.
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Inventory);

            // enable mouse cursor
            Welmerio_SystemStates.Instance.UseMouseCursor();

            // Because the Goto call above cleared m_lastSelectedItem, a selection is only restored
            // if SetLastSelected runs within this delay.
            SelectLastItemDelayed();
        }

        public void SelectLastItemDelayed()
        {
            // Invoked by name after 0.15 seconds.
            Invoke("SelectLastItem", 0.15f);
        }

        public void SelectLastItem()
        {
            // Focuses the remembered item only while its object is active, and passes null as the
            // event data to its OnSelect.
            if (m_lastSelectedItem != null && m_lastSelectedItem.gameObject.activeSelf)
            {
                EventSystem.current.SetSelectedGameObject(m_lastSelectedItem.gameObject);
                m_lastSelectedItem.OnSelect(null);
            }
        }

        /// <summary>
        /// ESCONDE INVENTARIO
        /// </summary>
        public void HideInventory()
        {
            // Plays the back sound and ends input at once. For a living, undamaged player it fades
            // out over 0.2 seconds, and the fade's tail disables the canvas and restores the
            // playing state. Otherwise it skips the fade, sets the playing state and drops the
            // canvas immediately.
            clearFocus();

            CanControll = false;

            // SOUND
            AkSoundEngine.PostEvent("play_sx_ui_back", gameObject);

            // player is alive
            if (Welmerio_PlayerControl.Instance.PStates.IsDead == false && Welmerio_PlayerControl.Instance.PStates.IsRecivingDamage == false)
            {
                // start fade animation
                StartCoroutine(FadeObject(1.0f, 0.0f, 0.2f, InventoryCanvas, true, false));
            }
            else
            {
                // PLAYER IS DEAD
                // so do not allow him to go back to play mode
                Welmerio_SystemStates.Instance.SetPlayingState();
                // Without a fade, the group is made non-interactive and transparent here directly.
                InventoryCanvas.interactable = false;
                InventoryCanvas.blocksRaycasts = false;
                InventoryCanvas.alpha = 0;

                cv.enabled = false;
                cvsc.enabled = false;
                cvgr.enabled = false;
            }
        }

        #endregion






        #region EVENTOS DE MOSTRAR e FECHAR PAGINA


        /// <summary>
        /// Mostra Pages
        /// </summary>
        public void ReadPage()
        {
            // Hides the inventory for a page view. The raycaster stays enabled, and isShowingPages
            // blocks closing until HidePage runs.
            cv.enabled = false;
            cvsc.enabled = false;
            InventoryCanvas.alpha = 0;

            isShowingPages = true;
        }

        /// <summary>
        /// Esconde Pages (faz as paginas saberem que podem ser chamadas novamente)
        /// </summary>
        public void HidePage()
        {
            // Reverses ReadPage and allows closing again.
            isShowingPages = false;
            cv.enabled = true;
            cvsc.enabled = true;
            InventoryCanvas.alpha = 1;
        }


        #endregion





        #region GAME STUS


        /// <summary>
        /// AtualizaTexts
        /// Mostra no Inventario o info do item selecionado
        /// </summary>
        public void ShowObjectInfo(Welmerio_InventoryItem item, string info, string desc = "")
        {
            // Passing null clears the selection. Every panel switch does this, so inspect always
            // needs a fresh selection.
            _selection = item;
            ObjectInfoText.text = info;
            ObjectInfoDesc.text = desc;
        }

        /// <summary>
        /// Quando mouse sair do Btn Item
        /// </summary>
        public void HideObjectInfo()
        {
            // Clears only the info line; the description and the selection are kept.
            ObjectInfoText.text = string.Empty;
        }


        /// <summary>
        /// Esconde Message de Uso de item
        /// </summary>
        public void HideUsageMessage()
        {
            MessageUsageText.text = string.Empty;
        }


        /// <summary>
        /// Fade Inventory IN/OUT
        /// </summary>
        IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool canControll = true)
        {
            // is animating, so can't control it
            inTransition = true;

            // Reactivates the object and restores interactivity if either was lost, so a fade-in
            // after a fade-out that disabled them works again.
            if (!obj.gameObject.activeSelf || !obj.interactable)
            {
                obj.gameObject.SetActive(true);
                obj.interactable = true;
                obj.blocksRaycasts = true;
            }

            // i advances by deltaTime divided by length. For example, at 60 fps with length 0.2,
            // each step is about 0.083, so the fade lasts roughly 12 frames before alpha is
            // snapped to end.
            for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                yield return new WaitForEndOfFrame();
            }

            obj.alpha = end;

            // Only a fade-in has end above zero, so only a fade-in rechecks the slots and hides
            // the empty ones that EnableAllItems showed.
            if (end > 0)
            {
                CheckInventoryItems();
            }

            if (DisableAfter)
            {
                // A fade-out with DisableAfter leaves the group transparent and unclickable but
                // still active.
                obj.interactable = false;
                obj.blocksRaycasts = false;
            }

            inTransition = false;

            // True after a fade-in and false after a fade-out, with the default arguments used in
            // this class.
            CanControll = canControll;

            // Runs only when player has been fetched by Update. It turns the canvas off, marks the
            // inventory hidden and returns to the playing state.
            if (player != null && canControll == false)
            {
                cv.enabled = false;
                cvsc.enabled = false;
                cvgr.enabled = false;
                IsVisible = false;
                Welmerio_SystemStates.Instance.SetPlayingState();
            }
        }

        public void ShowMessageAfterClick(string msg, float duration = 1.5f)
        {
            // The text stays for duration seconds, but Update only counts down while CanControll
            // is true.
            _msgUsageTimeOut = duration;
            MessageUsageText.text = msg;
        }

        /// <summary>
        /// Fade Inventory IN/OUT msg
        /// </summary>
        IEnumerator FadeObjectMessage(float start, float end, float length, CanvasGroup obj)
        {
            // force active
            if (!obj.gameObject.activeSelf)
            {
                obj.gameObject.SetActive(true);
            }

            // Same alpha stepping as FadeObject, but it changes no control flags and does not
            // check the slots.
            for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                yield return new WaitForEndOfFrame();
            }
            obj.alpha = end;
        }

        #endregion
    }
}
