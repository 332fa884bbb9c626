/*
 * Shows one shared prompt panel in three modes, a yes/no question, a back-only button or a
 * skip-only button, and reports the player's choice to a caller-supplied GameObject through
 * SendMessage with a stored method name. Each Show method fills the labels, picks the active
 * buttons, enables the Canvas and CanvasScaler, records the callback target and fades the
 * CanvasGroup in. CanControll turns on only when that fade ends, so Update ignores input until
 * then. Update reads Rewired buttons for player 0 and routes them to AnswerYes, AnswerNo or
 * GoBackCallback, each of which sends the answer and then calls HideQuestion. HideQuestion clears
 * the callback and fades out, and the end of that fade disables the canvas and clears CanControll
 * and IsVisible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Welmerio;
using Welmerio.System;
using Welmerio.Player;
using Rewired;

namespace Welmerio.IGUI {

    /// <summary>
    /// Start also fetches a Canvas and a CanvasScaler from this object without a null check, so
    /// both must sit on the same object as the required CanvasGroup.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Welmerio_YesOrNoPrompt : MonoBehaviour {

        /// <summary>
        /// Set by the first instance to wake; later instances leave it unchanged, and other scripts
        /// reach the prompt through it.
        /// </summary>
        public static Welmerio_YesOrNoPrompt Instance;

        // Controll
        [HideInInspector]
        public bool CanControll;   
        /// <summary>
        /// Set true when a Show method starts and false only when the hide fade finishes, so it
        /// stays true during the fade-out.
        /// </summary>
        [HideInInspector]
        public bool IsVisible;  
        
        // UI
        [Header("Items")]
        public UnityEngine.UI.Text YesText;
        public UnityEngine.UI.Text NoText;
        public UnityEngine.UI.Text BackText;
        public UnityEngine.UI.Text Question;
        public UnityEngine.UI.Text SkipText;
        public GameObject YesBtn;
        public GameObject NoBtn;
        public GameObject BackBtn;
        public GameObject SkipBtn;
        [HideInInspector]
        public GameObject GOCallback;
        /// <summary>
        /// AnswerYes and AnswerNo call this method with one bool argument, while GoBackCallback
        /// calls it with none.
        /// </summary>
        [HideInInspector]
        public string CallbackMethod;      // callback function
        /// <summary>
        /// True in yes/no mode and false in back-only and skip-only mode; it decides whether
        /// Interact counts as yes and whether cancel means no or back.
        /// </summary>
        bool isQuestion = true;
        
        //--------------------------------------------------------------
        // Private attr
        //--------------------------------------------------------------
        private bool inTransition = false;
        private CanvasGroup messageCanvas;
        private Canvas cv;
        private UnityEngine.UI.CanvasScaler cvsc;

        // Rewired
        private Rewired.Player rw_Player;

        void Awake () {

            if (Instance == null) {
                Instance = this;
            }
        }

        void Start () {

            // Get the Rewired Player object for this player and keep it for the duration of the character's lifetime
            if(ReInput.players != null) {
                // Only player 0's input is read, and Update relies on this reference for every
                // button check.
                this.rw_Player = ReInput.players.GetPlayer(0);
            }
   
            this.messageCanvas = this.gameObject.GetComponent<CanvasGroup>();
            // The panel starts fully transparent and non-interactive; the Show methods fade it in.
            this.messageCanvas.alpha = 0.0f;
            this.messageCanvas.interactable = false;
            this.messageCanvas.blocksRaycasts = false;

            this.cv = this.gameObject.GetComponent<Canvas>();
            this.cvsc = this.gameObject.GetComponent<UnityEngine.UI.CanvasScaler>();

            // Canvas and scaler stay off until a Show method enables them, so the hidden panel is
            // not drawn.
            this.cv.enabled = false;
            this.cvsc.enabled = false;

            this.YesBtn.SetActive(false);
            this.NoBtn.SetActive(false);
            this.BackBtn.SetActive(false);
            this.SkipBtn.SetActive(false);

            // Wait some time to set the message
            Invoke("setQText", 0.8f);
        }

        /// <summary>
        /// Fills the four button labels from the current language definition 0.8 s after Start;
        /// each Show method fills them again, so a later language change still reaches the next
        /// prompt. Nothing happens if the system manager is absent.
        /// </summary>
        private void setQText() {

            if(Welmerio_SystemManager.Instance != null) {
                this.YesText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
                this.NoText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
                this.BackText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Back;
                this.SkipText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Skip;
            }
        }

        void Update () {

            // CanControll is false until a show fade completes and again from the moment
            // HideQuestion runs, so no button is read while the panel is hidden or fading in.
            if(!this.CanControll) {
                return;
            }

            // Hide the prompt if player is death 
            if(Welmerio_PlayerControl.Instance != null) {
                // Death or taking damage closes the prompt without calling back, so the caller
                // gets no answer for that prompt.
                if(Welmerio_PlayerControl.Instance.PStates.IsDead || Welmerio_PlayerControl.Instance.PStates.IsRecivingDamage) {
                    if(!this.inTransition) {
                        this.HideQuestion();
                    }
                }
            }

            // YES
            if((this.isQuestion && this.rw_Player.GetButtonDown("Interact")) || this.rw_Player.GetButtonDown("UI-ACCEPT") || this.rw_Player.GetButtonDown("UI-ACCEPT-SECONDARY")) {
                // In question mode Interact also confirms; UI-ACCEPT and UI-ACCEPT-SECONDARY
                // confirm in every mode, so in back-only or skip-only mode they too reach
                // AnswerYes and send true.
                if(!this.inTransition) {
                    this.AnswerYes();
                }
                // Returning here keeps a cancel pressed in the same frame from being handled after
                // the answer.
                return;
            }

            // NO
            if(this.rw_Player.GetButtonDown("UI-CANCEL")) {
                if(!this.inTransition) {
                    // Cancel answers no to a question; in back-only and skip-only mode it runs the
                    // argument-less callback instead.
                    if(this.isQuestion) {
                        this.AnswerNo();
                    } else {
                        this.GoBackCallback();
                    }
                }
            }
        }

        /// <summary>
        /// Show the Question Widget
        /// </summary>
        /// <param name="message">What will go to text item (Question)</param>
        /// <param name="go">GameObject to invoke the callback method</param>
        /// <param name="callbackMethod">Callback method</param>
        public void ShowQuestion(string message, GameObject go, string callbackMethod) {

            if(Welmerio_SystemManager.Instance != null) {
                this.YesText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
                this.NoText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
                this.BackText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Back;
                this.SkipText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Skip;
            }
                      
            // Question mode shows only the yes and no buttons.
            this.isQuestion = true; 
                    
            this.YesBtn.SetActive(true);
            this.NoBtn.SetActive(true);
            this.BackBtn.SetActive(false);
            this.SkipBtn.SetActive(false);
            
            this.cv.enabled = true;
            this.cvsc.enabled = true;

            // Clears helper messages so they do not sit over the question; the back and skip
            // variants leave them.
            Welmerio_HelperMessage.Instance.KillAllMessages();

            this.IsVisible = true;
            // An earlier target is overwritten, so a prompt shown while another is open answers
            // only the newer caller.
            this.GOCallback = go;
            this.CallbackMethod = callbackMethod;
            
            this.Question.text = message;
            // FadeObject's default arguments turn CanControll on when this 0.3 s fade-in ends.
            StartCoroutine(FadeObject(0.0f, 1.0f, 0.3f, this.messageCanvas));
        }

        /// <summary>
        /// Show the BACK Widget
        /// </summary>
        /// <param name="go">Go.</param>
        /// <param name="callbackMethod">Callback method.</param>
        public void ShowBackOnly(GameObject go, string callbackMethod) {
            
            if(Welmerio_SystemManager.Instance != null) {
                this.YesText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
                this.NoText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
                this.BackText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Back;
                this.SkipText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Skip;
            }
            
            this.isQuestion = false;                   
            // Back-only mode shows no question text, only the back button.
            this.Question.text = string.Empty;

            this.YesBtn.SetActive(false);
            this.NoBtn.SetActive(false);
            this.BackBtn.SetActive(true);
            this.SkipBtn.SetActive(false);
            
            this.cv.enabled = true;
            this.cvsc.enabled = true;

            this.IsVisible = true;
            this.GOCallback = go;
            this.CallbackMethod = callbackMethod;
                     
            StartCoroutine(FadeObject(0.0f, 1.0f, 0.3f, this.messageCanvas));
        }

        /// <summary>
        /// Show Skip Rule
        /// </summary>
        /// <param name="go">Go.</param>
        /// <param name="callbackMethod">Callback method.</param>
        public void ShowSkipOnly(GameObject go, string callbackMethod) {
            
            if(Welmerio_SystemManager.Instance != null) {
                this.YesText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
                this.NoText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
                this.BackText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Back;
                this.SkipText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Skip;
            }
            
            this.isQuestion = false;                   
            this.Question.text = string.Empty;
            
            this.YesBtn.SetActive(false);
            this.NoBtn.SetActive(false);
            this.BackBtn.SetActive(false);
            this.SkipBtn.SetActive(true);
            
            this.cv.enabled = true;
            this.cvsc.enabled = true;
            
            this.IsVisible = true;
            this.GOCallback = go;
            this.CallbackMethod = callbackMethod;
            
            StartCoroutine(FadeObject(0.0f, 1.0f, 0.3f, this.messageCanvas));
            // After 4 s only the canvas and scaler are switched off; the stored callback and input
            // handling stay active until HideQuestion runs.
            Invoke("autoHideSkipButton", 4.0f);
        }

        void autoHideSkipButton() {

            this.cv.enabled = false;
            this.cvsc.enabled = false;
        }

        /// <summary>
        /// YES
        /// </summary>
        public void AnswerYes() {
           
            // Sends true to the stored method, then hides; with no target stored the prompt just
            // hides.
            if(this.GOCallback != null) {
                GOCallback.SendMessage(this.CallbackMethod, true);
            }

            this.HideQuestion();
        }

        /// <summary>
        /// NO
        /// </summary>
        public void AnswerNo() {
          
            // Same path as AnswerYes but sends false.
            if(this.GOCallback != null) {
                GOCallback.SendMessage(this.CallbackMethod, false);
            }

            this.HideQuestion();
        }

        public void GoBackCallback() {

            // An empty method name, which HideQuestion leaves behind, skips the call.
            if(this.GOCallback != null && this.CallbackMethod != string.Empty) {
                GOCallback.SendMessage(this.CallbackMethod);
            }

            this.HideQuestion();
        }

        /// <summary>
        /// Hide the Message
        /// </summary>
        public void HideQuestion() {

            // Clearing the target first means nothing more can be sent for this prompt during the
            // fade-out.
            this.GOCallback = null;
            this.CallbackMethod = string.Empty;

            this.CanControll = false;
            // Stops a pending skip auto-hide so it cannot switch off the canvas of a prompt shown
            // within the next 4 s.
            CancelInvoke("autoHideSkipButton");

            // DisableAfter true and canControll false make the end of the fade disable canvas,
            // scaler and interactivity and clear IsVisible.
            StartCoroutine(FadeObject(1.0f, 0.0f, 0.3f, this.messageCanvas, true, false));
        }

        /// <summary>
        /// Just a simple animation
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="length"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool canControll = true) {

            // inTransition stays true for the whole fade, and Update and the death check start no
            // answer or further hide while it is set.
            this.inTransition = true;

            // Activate the object
            if(!obj.gameObject.activeSelf | !obj.interactable) {
                // An inactive or non-interactive group is switched on before fading, including at
                // the start of a fade-out.
                obj.gameObject.SetActive(true);
                obj.interactable = true;
                obj.blocksRaycasts = true;
            }

            // Do the coroutine
            if( obj.alpha != end) { 
                // i runs from 0 to 1 in steps of deltaTime/length: with length 0.3 and a 60 fps
                // frame of about 0.0167 s each step is about 0.056, so the fade lasts about 18
                // frames. The loop is skipped when alpha already equals end.
                for (float i = 0; i <= 1; i += Time.deltaTime * (1/length)){
                    obj.alpha = Mathf.Lerp(start, end, i);
                    yield return new WaitForEndOfFrame();
                }
            }
            
            // Force the final value
            obj.alpha = end;
            
            // Disable the object 
            if(DisableAfter) {
                this.cv.enabled = false;
                this.cvsc.enabled = false;
                obj.interactable = false;
                obj.blocksRaycasts = false;
            }

            this.inTransition = false;

            // Fades with canControll true, the Show fades, enable input only now; the hide fade
            // passes false and so also turns the canvas off and marks the prompt hidden.
            this.CanControll = canControll;

            if(!canControll) {
                this.cv.enabled = false;
                this.cvsc.enabled = false;
                this.IsVisible = false;
            }
        }
    }
}
