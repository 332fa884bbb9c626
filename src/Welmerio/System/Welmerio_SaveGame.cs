/*
 * Runs a save point in the game world. While a collider tagged Player stays in the trigger, the
 * game is in the Playing state, and the player presses Interact while facing the point, it
 * switches the game to the Question state and asks a yes/no question that calls AnswerQ back by
 * name. A yes stores SavePoint and the current scene in the profile and opens the save slots,
 * which call SaveDataNow or CancelSaving by name. A no cancels at once. SaveSt blocks new prompts
 * from the first press until a coroutine returns it to Idle, and after a save the light and the
 * renderers' emission stay dark for a while.
 */
using UnityEngine;
using System.Collections;

namespace Welmerio.System {
    public class Welmerio_SaveGame : MonoBehaviour {

        /// <summary>
        /// Idle accepts a new Interact press. Waiting covers the open prompt, the slot choice and
        /// the delays that follow it.
        /// </summary>
        private enum SaveStatus {
            Idle,
            Waiting
        }

        public Light SaveLight;
        public Renderer[] Materials;

        [Range(0,1)]
        public int SavePoint=0;

        private SaveStatus SaveSt = SaveStatus.Idle;

        /// <summary>
        /// Seconds the lights stay off after a save. Idle returns one second after that, so the
        /// point is blocked for 16 seconds in all.
        /// </summary>
        private float _saveAgainTimeOut = 15;
        private Transform _svTransform;

        private Rewired.Player rw_Player;

        private float _originalLightIntensity;
        /// <summary>
        /// Emission colour taken from the first renderer and written back to every renderer when
        /// the lights come on.
        /// </summary>
        private Color _emissionColor;
               

        // Use this for initialization
        void Start() {
            // If either early return is taken, rw_Player stays unset, and OnTriggerStay fetches
            // player 0 itself.
            if (Rewired.ReInput.players == null) {
                return;
            }
            if (SaveLight == null) {
                return;
            }

            _originalLightIntensity = SaveLight.intensity;
            _svTransform = this.transform;
            rw_Player = Rewired.ReInput.players.GetPlayer(0);
            if (Materials.Length > 0)
                _emissionColor = Materials[0].material.GetColor("_EmissionColor");
            turnLightsOn();
        }

        void OnTriggerStay(Collider other) {

            if (rw_Player == null) {
                rw_Player = Rewired.ReInput.players.GetPlayer(0);
            }
            if (rw_Player == null) {
                return;
            }

            if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing) {
                return;
            }

            // Checking SaveSt here means a collider that stays in the trigger can raise only one
            // prompt until the flow returns to Idle.
            if (other.tag == "Player" && SaveSt == SaveStatus.Idle) {
                if (rw_Player.GetButtonDown("Interact") && isPlayerFacing()) {
                    SaveSt = SaveStatus.Waiting;

                    Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
                    string saveQuestion = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.SaveGameConfirm;
                    // The prompt receives this GameObject and the method name AnswerQ as its
                    // callback, so renaming AnswerQ breaks the answer.
                    IGUI.Welmerio_YesOrNoPrompt.Instance.ShowQuestion(saveQuestion, this.gameObject, "AnswerQ");
                }
            }
        }


        bool isPlayerFacing() {

            if (Player.Welmerio_PlayerControl.Instance == null ||
                Player.Welmerio_PlayerControl.Instance.PComponents == null ||
                Player.Welmerio_PlayerControl.Instance.PComponents.PTransform == null)
                return false;

            if(_svTransform==null) 
                _svTransform = this.transform;

            // dif points from the player to the save point. The angle to the player's forward is 0
            // when the point is straight ahead and 90 when it is directly to the side, so the 85
            // limit accepts only a point in front.
            Vector3 dif = _svTransform.position - Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
            float angle = Vector3.Angle(dif, Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
            if (angle < 85) {
                return true;
            } return false;       
        }

        public void AnswerQ(bool v) {
            if (v) {
                Welmerio_ProfileManager.Instance.CurrentProfile.SavePoint = this.SavePoint; //Update Profile With last 
                Welmerio_ProfileManager.Instance.CurrentProfile.LastScene = Welmerio_SystemStates.Instance.CurrentScene;
                if (Welmerio_SaveSlots.Instance != null) {
                    // The slot screen receives this component and the method names SaveDataNow and
                    // CancelSaving as its callbacks.
                    Welmerio_SaveSlots.Instance.ShowSaveSlots(true, this, "SaveDataNow", "CancelSaving");
                }
            } else { CancelSaving();
                AkSoundEngine.PostEvent("play_sx_ui_negative", this.gameObject);
            }

        }

        /// <summary>
        /// Both coroutines run side by side. The loading icon hides after 1.5 seconds and the saved
        /// message appears, while the lights stay off for 15 seconds and SaveSt returns to Idle one
        /// second after they come back.
        /// </summary>
        public void SaveDataNow() {
            StartCoroutine(waitToSaveAgain());
            Welmerio_SystemStates.Instance.SetPlayingState();
            Welmerio.Menu.Welmerio_Loading.Instance.ShowLoadingIconOnly();
            StartCoroutine(waitHideLoading());
        }

        public void CancelSaving() {        
            // Idle returns one second later, so no new prompt can open during that second.
            StartCoroutine(waitToIdle());
            Welmerio_SystemStates.Instance.SetPlayingState();
        }


        void turnLightsOff() {

            if (SaveLight != null)
                SaveLight.intensity = 0;
            if (Materials.Length > 0) {
                // The current emission is captured before it is blacked out, so turnLightsOn
                // restores the colour shown just before the save.
                _emissionColor = Materials[0].material.GetColor("_EmissionColor");
                foreach (Renderer r in Materials) {
                    r.material.EnableKeyword("_EMISSION");
                    r.material.SetColor("_EmissionColor", Color.black);
                }
            }
        }


        void turnLightsOn() {

            if (Materials.Length > 0) {
                foreach (Renderer r in Materials) {
                    // Start reads _emissionColor from the first renderer before its call,
                    // so the call from Start writes that colour.
                    r.material.SetColor("_EmissionColor", _emissionColor);
                }
            }
        }

        IEnumerator waitToSaveAgain() {
            turnLightsOff();

            yield return new WaitForSeconds(_saveAgainTimeOut);
            // turnLightsOn restores only the emission. The light's intensity is reset on the next
            // step.
            turnLightsOn();

            if (SaveLight != null)
                SaveLight.intensity = _originalLightIntensity;

            yield return new WaitForSeconds(1);
            SaveSt = SaveStatus.Idle;

        }

        IEnumerator waitToIdle() {
            yield return new WaitForSeconds(1);
            SaveSt= SaveStatus.Idle;
        }

        IEnumerator waitHideLoading() {

            yield return new WaitForSeconds(1.5f);

            if (Menu.Welmerio_Loading.Instance != null) {
                Menu.Welmerio_Loading.Instance.HideLoadingIcon();
            }
            AkSoundEngine.PostEvent("play_sx_ui_savegame", this.gameObject);
            string savedMessage = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.GameSaved;
            IGUI.Welmerio_HelperMessage.Instance.ShowTipText(savedMessage, 3f);
        }
    }
}
