/*
 * Runs a telephone keypad puzzle driven by a four-state machine held in PhoneSt. Starting the
 * puzzle moves the camera, shows the keypad UI and calls GoToIdle. GoToIdle either starts a
 * scripted incoming call (the ringing phone or the Nina messages) or plays a dial tone and waits
 * for digits. Digit buttons append to the code string, and the call button matches it against the
 * codes registered in setupPuzzle. A match either gives a busy tone or invokes the registered
 * method by name after a short ringing delay. Coroutines carry every timed step, and each call
 * ends through HangUpCall, which loops back to GoToIdle; SkipEvent cuts a call short using
 * m_canSkip and _unload_bank.
 */
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.SceneShots;
using Welmerio.Scene;
using Welmerio.System;
using Welmerio.VoiceOver;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_Phone : Welmerio_Puzzle
    {
        #region Variables
        #region Unity Variables
        [Space]
        [Header("* PHONE PUZZLE *")]
        public PhoneStatus PhoneSt;

        [Header("UI")]
        public GameObject PuzzleUI; 
        /// <summary>
        /// Must hold at least 12 buttons. Indices 0 to 8 dial 1 to 9, index 9 dials 0, index 10 is
        /// Call and index 11 is End. Index 0 also gets focus whenever the phone returns to idle.
        /// </summary>
        public UnityEngine.UI.Button[] Buttons;
        public UnityEngine.UI.Text UiText;
        public UnityEngine.UI.Text UiCallText;
        public UnityEngine.UI.Text UiEndText;

        /// <summary>
        /// Idle accepts digits, and Typing means at least one digit is entered. Waiting ignores
        /// digits, the End button and leaving while a timed transition runs. OnCall means a call
        /// sequence is playing.
        /// </summary>
        public enum PhoneStatus
        {
            Idle,
            OnCall,
            Typing,
            Waiting
        }

        [Space]
        public Transform CameraPosition;
        public GameObject[] DisableOnStartPuzzle;

        [Header("Reward")]
        public GameObject UI3D_1217;

        [Header("INGAME3 PhoneCall")]
		public GameObject PhoneRingObj;

		[Header("Messages from Nina")]
		public Welmerio_SceneEvent_NinaMessages FromNina;

        [Header("Cutscenes")]
        public Welmerio_SceneShot Cutscene;
        #endregion

        ///////

        #region Public Variables
        public bool IsPhoneRingging;
        #endregion

        #region Private Variables
        /// <summary>
        /// Digits dialled so far, kept as a string. It must be empty rather than null when idle,
        /// because insertDigit compares it with string.Empty to decide whether to stop the dial
        /// tone.
        /// </summary>
        string code;
        /// <summary>
        /// Code and method-name pairs, checked by GoToCall in insertion order. The method name is
        /// later passed to Invoke, so it must name a method of this class.
        /// </summary>
        private List<Numbers> _validNumbers;
        /// <summary>
        /// True while the current call may be cut short by UI-CANCEL or the End button.
        /// waitCallToStart clears it, so only calls that set it again (the scripted incoming calls
        /// and SteffanosFamily) are skippable.
        /// </summary>
        private bool m_canSkip;
        #endregion

        /// <summary>
        /// Marks which call is in progress so SkipEvent stops the right audio: 1 for the 032107
        /// music, 2 for the Nina messages bank, 3 for the ingame_03 bank.
        /// </summary>
        private int _unload_bank;
        #endregion

        #region Protected Functions
        protected override void setupPuzzle()
        {
            IsPhoneRingging = false;

            UiText.text = string.Empty;

            _validNumbers = new List<Numbers>();
            registerCommand ("1217", "ThirdPieceOfAString");
            registerCommand ("032107", "SteffanosFamily");

            // The 1225 code is registered only in the Xmas scene. Elsewhere, dialling it finds no
            // match and gets the busy tone.
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House_Xmas)
                registerCommand("1225", "XmasCode");

            PuzzleUI.SetActive(false);

            // The order of these lines fixes which array slot dials which digit; each lambda just
            // forwards the click to its handler.
            Buttons[0].onClick.AddListener(() => { NumOne(); });
            Buttons[1].onClick.AddListener(() => { NumTwo(); });
            Buttons[2].onClick.AddListener(() => { NumThree(); });
            Buttons[3].onClick.AddListener(() => { NumFour(); });
            Buttons[4].onClick.AddListener(() => { NumFive(); });
            Buttons[5].onClick.AddListener(() => { NumSix(); });
            Buttons[6].onClick.AddListener(() => { NumSeven(); });
            Buttons[7].onClick.AddListener(() => { NumEight(); });
            Buttons[8].onClick.AddListener(() => { NumNine(); });
            Buttons[9].onClick.AddListener(() => { NumZero(); });

            Buttons[10].onClick.AddListener(() => { CallButton(); });
            Buttons[11].onClick.AddListener(() => { EndButton(); });

            // Sets code to an empty string. Until this runs it is null, which would defeat the
            // string.Empty check in insertDigit.
            clearNumbers();
            _unload_bank = 0;
        }

        protected override void onStartPuzzle()
        {
            // Each session starts non-skippable; GoToIdle sets the flag again only if a scripted
            // call begins.
            m_canSkip = false;

            disableGameObjects(DisableOnStartPuzzle);

            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_pickup_external", this.currentGO);
            
            Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition);
            player.PComponents.Camera.SetDOFSettings(1f, 4.5f);
            
            PuzzleUI.SetActive(true);
            GoToIdle();
        }

        /// <summary>
        /// Leaving works only from Idle or Typing, where it tears down the UI and restores the
        /// hidden objects. During a call it acts like the End button. While Waiting it does
        /// nothing, so the player cannot exit mid-transition.
        /// </summary>
        protected override void beforeLeavePuzzle()
        {
            if (this.PhoneSt == PhoneStatus.Idle || this.PhoneSt == PhoneStatus.Typing)
            {
                AkSoundEngine.PostEvent("stop_sx_int_telephonepuzzle_dialtone", this.currentGO);
                AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_external", this.currentGO);
                clearFocus();
                clearNumbers();
                CanInteract = true;
                this.PhoneSt = PhoneStatus.Idle;
                PuzzleUI.SetActive(false);
                enableGameObjects(DisableOnStartPuzzle);
                LeavePuzzle();
            }
            else if (this.PhoneSt == PhoneStatus.OnCall)
            {
                this.EndButton();
            }
        }

        protected override void onUpdatePuzzle()
        {
            base.onUpdatePuzzle();

            // UI-CANCEL acts as a skip only while a skippable call is playing.
            if (m_canSkip && this.PhoneSt == PhoneStatus.OnCall)
            {
                if (rw_Player.GetButtonDown("UI-CANCEL"))
                {
                    SkipEvent();
                }
            }
        }
        #endregion

        #region Public Functions
        public void NumOne()
        {
            insertDigit(1);
        }

        public void NumTwo()
        {
            insertDigit(2);
        }

        public void NumThree()
        {
            insertDigit(3);
        }

        public void NumFour()
        {
            insertDigit(4);
        }

        public void NumFive()
        {
            insertDigit(5);
        }

        public void NumSix()
        {
            insertDigit(6);
        }

        public void NumSeven()
        {
            insertDigit(7);
        }

        public void NumEight()
        {
            insertDigit(8);
        }

        public void NumNine()
        {
            insertDigit(9);
        }

        public void NumZero()
        {
            insertDigit(0);
        }

        /// <summary>
        /// Appends one digit and enters Typing. Example: pressing 1, 2, 1, 7 from Idle builds
        /// "1217" and stops the dial tone on the first press only. Each press sets the dial switch
        /// to dial_ plus the digit before the dial sound plays.
        /// </summary>
        void insertDigit(int n)
        {
            if (this.PhoneSt == PhoneStatus.OnCall || this.PhoneSt == PhoneStatus.Waiting)
                return;

            if (this.PhoneSt == PhoneStatus.Idle && this.code == string.Empty)
			    AkSoundEngine.PostEvent ("stop_sx_int_telephonepuzzle_dialtone", this.currentGO);

            code += n;
            UiText.text = code;
            this.PhoneSt = PhoneStatus.Typing;
            AkSoundEngine.SetSwitch("telephone_dial", "dial_" + n, this.currentGO);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_dial", this.currentGO);
        }

        void clearNumbers()
        {
            code = string.Empty;
            UiText.text = string.Empty;
        }

        /// <summary>
        /// GoToCall stops at the first matching code, so if a code were registered twice its second
        /// method would never run.
        /// </summary>
        void registerCommand(string cmd, string action)
        {
            Numbers num = new Numbers();
            num.Code = cmd;
            num.Method = action;
            _validNumbers.Add(num);
        }

        /// <summary>
        /// The click sound plays in every state, but dialling proceeds only from Typing.
        /// </summary>
        void CallButton()
        {
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_button_generic", this.currentGO);

            if (this.PhoneSt == PhoneStatus.Typing)
            {
                GoToCall();
            }
        }

        /// <summary>
        /// While OnCall this either skips or hangs up. HangUpCall leaves the state Waiting, so the
        /// Typing check below clears digits only when End is pressed mid-typing.
        /// </summary>
        void EndButton()
        {
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_button_generic", this.currentGO);

            if (this.PhoneSt == PhoneStatus.Waiting)
            {
                return;
            }
            else if (this.PhoneSt == PhoneStatus.OnCall)
            {
                if (m_canSkip)
                    SkipEvent();
                else
                    HangUpCall();
            }
            
            if (this.PhoneSt == PhoneStatus.Typing)
                clearNumbers();
            
        }

        /// <summary>
        /// StopAllCoroutines halts whichever timed sequence is running on this component. The
        /// cleanup that sequence would have done at its end (unloading banks, killing subtitles,
        /// clearing callbacks) is therefore done here, chosen by _unload_bank.
        /// </summary>
        void SkipEvent()
        {
            this.StopAllCoroutines();
            HangUpCall();
            CanInteract = true;
            
            if (_unload_bank == 2)
            {
                AkSoundEngine.PostEvent("stop_all_vx_ingame_02", this.currentGO);
                Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_02);
            }
            
            
            if (_unload_bank == 3)
            {
                AkSoundEngine.PostEvent("stop_all_vx_ingame_03", this.currentGO);
                Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_03);
            }
            
            
            if (_unload_bank == 1)
            {
                this.StopCoroutine(Thelephone_032107());
                AkSoundEngine.PostEvent("stop_mx_easteregg_carroussel", this.currentGO);
            }
             
             Welmerio_VoiceOverManager.Instance.ClearCallback();
             Welmerio_HelperMessage.Instance.KillSubtitle();

        }

        /// <summary>
        /// Final step of the dial-tone and busy sequences. It clears the digits, re-enables
        /// interaction, focuses the first keypad button so keyboard or controller navigation has a
        /// starting point, and shows the mouse cursor that GoToCall hid.
        /// </summary>
        void instantIdle()
        {
            clearNumbers();
            CanInteract = true;
            this.PhoneSt = PhoneStatus.Idle;
            focusObject(this.Buttons[0].gameObject);
            this.Buttons[0].Select();
            Welmerio_SystemStates.Instance.UseMouseCursor();
        }

        void GoToIdle()
        {
            // The ringing call comes first. It plays outside the Xmas scene while the phone rings
            // and ThePhoneCallEnd is not yet recorded. INGAME3ThePhoneCall records that event when
            // the call starts, so coming back here after a hang-up or skip falls through to the
            // other branches.
            if (Welmerio_SystemStates.Instance.CurrentScene != Welmerio_SystemStates.Scenes.D_House_Xmas &&  
				IsPhoneRingging && !profileManager.IsEventExcuted(Welmerio_SceneEvent.EventId.ThePhoneCallEnd))
            {
                m_canSkip = true;

                this.PhoneSt = PhoneStatus.OnCall;
                this.INGAME3ThePhoneCall();

                AkSoundEngine.PostEvent("stop_sx_env_phone_ring", this.PhoneRingObj);

                _unload_bank = 3;
                IsPhoneRingging = false;
            }
            else if (Welmerio_SystemStates.Instance.CurrentScene != Welmerio_SystemStates.Scenes.D_House_Xmas && FromNina != null && !profileManager.IsEventExcuted(Welmerio_SceneEvent.EventId.MessagesFromNina)
            && FromNina.Status == Welmerio_SceneEvent.EventStatus.Running)
            {
                // Nina's messages play while her scene event is running and not yet recorded.
                // MessagesFromNinaPhoneCall records it at call start, so this branch also fires
                // only once.
                m_canSkip = true;

                this.PhoneSt = PhoneStatus.OnCall;
                this.MessagesFromNinaPhoneCall();

                _unload_bank = 2;
            }
            else
            {
                // Normal path: Waiting for 1s, then the dial tone, then Idle.
                StartCoroutine(waitDialToneToType());
            }
        }

        void GoToCall()
        {
            if (this.code.Length < 1)
                return;

            if (this.PhoneSt == PhoneStatus.OnCall || this.PhoneSt == PhoneStatus.Waiting)
                return;

            Welmerio_SystemStates.Instance.HideMouseCursor();

            // Waiting plus CanInteract false block digits, the End button and leaving until the
            // busy or call sequence finishes.
            this.PhoneSt = PhoneStatus.Waiting;
            CanInteract = false;

            // The first matching code decides the outcome. "1225" gives busy if ChristmasCode is
            // already solved or XmasDissolveTeddyBear is not yet solved, so it connects only
            // between those two. "1217" gives busy once its puzzle is solved. A code with no match
            // ends at GoToBusy below.
            foreach (Numbers num in _validNumbers)
            {
                if (num != null && num.Code == this.code)
                {
                    if (num.Code == "1217" && profileManager.IsPuzzleSolved(PuzzleId.Thelephone_1217))
                    {
                        GoToBusy();
                        return;
                    }
                    else if (num.Code == "1225" && profileManager.IsPuzzleSolved(PuzzleId.ChristmasCode))
                    {
                        GoToBusy();
                        return;
                    }
                    else if (num.Code == "1225" && !profileManager.IsPuzzleSolved(PuzzleId.XmasDissolveTeddyBear))
                    {
                        GoToBusy();
                        return;
                    }
                    else
                    {   
                        StartCoroutine(waitCallToStart(num.Method));
                        return;
                    }
                }
            }
            GoToBusy();
        }

        void GoToBusy()
        {
            StartCoroutine(waitCallToBusy());
        }

        /// <summary>
        /// The hang-up sound plays only from OnCall. The state goes to Waiting at once so input
        /// stays blocked, and GoToIdle runs 0.1s later, called by name through Invoke.
        /// </summary>
        void HangUpCall()
        {
            if (this.PhoneSt == PhoneStatus.OnCall)
                AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_internal", this.currentGO);
                

            this.PhoneSt = PhoneStatus.Waiting;
            this.Invoke("GoToIdle", 0.1f);
        }

        IEnumerator waitDialToneToType()
        {
            this.PhoneSt = PhoneStatus.Waiting;
            yield return new WaitForSeconds(1f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_dialtone", this.currentGO);
            yield return new WaitForSeconds(0.1f);
            this.instantIdle();
        }

        /// <summary>
        /// About 1.1s of dial tone and pauses, then the pickup sound. m_canSkip is cleared before
        /// the registered method runs, so a method must set it itself to become skippable. Invoke
        /// with a zero delay calls that method by its stored name.
        /// </summary>
        IEnumerator waitCallToStart(string method)
        {
            this.PhoneSt = PhoneStatus.Waiting;
            yield return new WaitForSeconds(0.1f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_dialtone", this.currentGO);
            yield return new WaitForSeconds(0.8f);
            AkSoundEngine.PostEvent("stop_sx_int_telephonepuzzle_dialtone", this.currentGO);
            yield return new WaitForSeconds(0.2f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_pickup_internal", this.currentGO);
            clearFocus();
            m_canSkip = false;
            this.PhoneSt = PhoneStatus.OnCall;
            this.Invoke(method, 0f);
        }

        /// <summary>
        /// The busy path takes 3.6s in total (0.1 + 0.8 + 0.2 + 2.5) before the phone returns to
        /// Idle with the digits cleared.
        /// </summary>
        IEnumerator waitCallToBusy()
        {
            this.PhoneSt = PhoneStatus.Waiting;
            yield return new WaitForSeconds(0.1f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_dialtone", this.currentGO);
            yield return new WaitForSeconds(0.8f);
            AkSoundEngine.PostEvent("stop_sx_int_telephonepuzzle_dialtone", this.currentGO);
            yield return new WaitForSeconds(0.2f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_busy", this.currentGO);
            yield return new WaitForSeconds(2.5f);
            AkSoundEngine.PostEvent("stop_sx_int_telephonepuzzle_busy", this.currentGO);
            this.instantIdle();
        }

        IEnumerator waitGiveReward()
        {
            yield return new WaitForSeconds(2f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_internal", this.currentGO);
            yield return new WaitForSeconds(1f);
            // Setting Idle first makes beforeLeavePuzzle take its tear-down-and-leave branch. Left
            // as OnCall it would route through EndButton, and as Waiting it would do nothing.
            this.PhoneSt = PhoneStatus.Idle;
            CanInteract = true;
            this.beforeLeavePuzzle();
            yield return new WaitForSeconds(1f);
            // The reward is handed over 1s after the puzzle view has closed.
            player.PActions.ReceiveReward(UI3D_1217, Welmerio_Object.Id.HealthString);
            yield break;
        }

        /// <summary>
        /// INGAME_3 The_phone_call
        /// </summary>
        /// <returns>The sequence.</returns>
        public IEnumerator playPhoneCallSequence()
        {
            yield return new WaitForSeconds(1f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_internal", this.currentGO);
            Welmerio_VoiceOverManager.Instance.ClearCallback();
            yield return new WaitForSeconds(1f);
            Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_3_The_phone_call;
            // Each line waits its Delay, plays, then waits its Length, so lines never overlap.
            // Example: delays 0 and 0.5 with lengths 3 and 2 finish 5.5s after the loop starts.
            for (int i = 0; i < vod.Length; i++)
            {
                yield return new WaitForSeconds(vod[i].Delay);
                Welmerio_VoiceOverManager.Instance.PlayVoiceOver(vod[i].Id, this, this.currentGO, vod[i].Length);
                yield return new WaitForSeconds(vod[i].Length);

            }
            // This cleanup matches SkipEvent's branch for _unload_bank 3, so a natural end and a
            // skip both unload the same bank.
            yield return new WaitForSeconds(1f);
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_03);
            HangUpCall();
            CanInteract = true;
            Welmerio_VoiceOverManager.Instance.ClearCallback();
        }

        /// <summary>
        /// INGAME_2 The_messages_from_Nina
        /// </summary>
        /// <returns>The nina messages phone call sequence.</returns>
        public IEnumerator playNinaMessagesPhoneCallSequence() 
        {
            yield return new WaitForSeconds(1f);
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_internal", this.currentGO);
            Welmerio_VoiceOverManager.Instance.ClearCallback();
            yield return new WaitForSeconds(1f);
            Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_2_The_messages_from_Nina;
            for (int i = 0; i < vod.Length; i++)
            {
                // Unlike the ringing-call sequence, a Delay of zero or less skips the wait
                // entirely.
                if (vod[i].Delay > 0f)
                {
                    yield return new WaitForSeconds(vod[i].Delay);
                }

                Welmerio_VoiceOverManager.Instance.PlayVoiceOver(vod[i].Id, this, this.currentGO, vod[i].Length);
                yield return new WaitForSeconds(vod[i].Length);

            }
            yield return new WaitForSeconds(1f);
            Welmerio_HelperMessage.Instance.KillSubtitle();
            Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_02);
            HangUpCall();
            CanInteract = true;
            Welmerio_VoiceOverManager.Instance.ClearCallback();
        }
        #endregion

        #region Puzzle Solution
        void INGAME3ThePhoneCall()
        {
            if (profileManager != null && profileManager.CurrentProfile != null)
                profileManager.ExecuteEvent(Welmerio_SceneEvent.EventId.ThePhoneCallStart);

            CanInteract = false;
            // The bank loaded here is unloaded either at the end of playPhoneCallSequence or by
            // SkipEvent.
            Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_03);
            // The end event is recorded before the sequence plays. A skipped call therefore still
            // counts as heard, and GoToIdle will not start it again.
            profileManager.ExecuteEvent(Welmerio_SceneEvent.EventId.ThePhoneCallEnd);
            StartCoroutine(playPhoneCallSequence());
        }

        void MessagesFromNinaPhoneCall()
        {
            CanInteract = false;
            FromNina.StopLight();
			Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_02);
            // Recording the event at call start makes this call play only once, even if it is
            // skipped.
            profileManager.ExecuteEvent(Welmerio_SceneEvent.EventId.MessagesFromNina);
            StartCoroutine(playNinaMessagesPhoneCallSequence());
        }

        /// <summary>
        /// Marks the 1217 puzzle solved at once, which also makes later dials of 1217 busy, then
        /// runs the reward sequence.
        /// </summary>
        void ThirdPieceOfAString()
        {
            profileManager.SolvePuzzle(PuzzleId.Thelephone_1217);
            StartCoroutine(waitGiveReward());
        }

        /// <summary>
        /// Unlike the reward call, this call turns skipping back on. It also sets _unload_bank to 1
        /// so SkipEvent stops the carousel music.
        /// </summary>
        void SteffanosFamily()
        {
            _unload_bank = 1;
            profileManager.SolvePuzzle(PuzzleId.Thelephone_032107);
            m_canSkip = true;
            CanInteract = false;
            StartCoroutine(Thelephone_032107());
        }

        public IEnumerator Thelephone_032107()
        {
            yield return new WaitForSeconds(2f);
            
            AkSoundEngine.PostEvent("play_sx_int_telephonepuzzle_hangup_internal", this.currentGO);
            yield return new WaitForSeconds(0.5f);
            AkSoundEngine.PostEvent("play_mx_easteregg_carroussel", this.currentGO);
            yield return new WaitForSeconds(31f); //31s
            // The song plays on the player's object rather than the phone, about 33.5s into the
            // call (2 + 0.5 + 31).
            AkSoundEngine.PostEvent("play_vx_alex_weird_song", Welmerio_PlayerControl.Instance.gameObject);
            Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.weird_song_01, 2f);
            HangUpCall();
            CanInteract = true;
            yield break;
        }

        void XmasCode()
        {
            CanInteract = true;
            clearFocus();
            clearNumbers();
            CanInteract = true;
            this.PhoneSt = PhoneStatus.Idle;
            // This is the same tear-down as leaving from Idle, but without LeavePuzzle; control
            // passes to the cutscene instead.
            PuzzleUI.SetActive(false);
            enableGameObjects(DisableOnStartPuzzle);
            Cutscene.PlayShot();
        }

        #endregion
    }
}
