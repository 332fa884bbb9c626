/*
 * Runs one charging station: the player plugs a charger into its jack, a battery charges for
 * ChargingTime seconds, and collecting it recharges the flashlight and returns the charger to the
 * inventory. Status moves from Idle to Charging in PutCharger or PutBatteries, to Charged when the
 * startCharging wait ends, and back to Idle in TakeBatteries. Update mirrors IsChargerOnTheJack
 * and IsBatteryOnCharger onto the visible Charger and Battery objects each frame, and during a
 * charge keeps both items out of the profile inventory. The trigger callbacks point the static
 * Instance at the charger the player is touching and set the player's CanInteractWithCharger flag
 * by whether the player faces it, while the charger's emission color shows the state.
 */
using UnityEngine;
using System.Collections;

using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.Puzzles;

namespace Welmerio.Interaction {

    public class Welmerio_Charger : MonoBehaviour {

        public Welmerio_SystemStates.Location Location;
        /// <summary>
        /// Points at the last charger to wake, then at whichever charger the player's trigger last
        /// touched, so player-side calls reach that one.
        /// </summary>
        public static Welmerio_Charger Instance;

        [Header("-- GameObj --")]
        public GameObject Charger;
        public GameObject Battery;
        public GameObject UI3dCharger;
        public GameObject UI3dCBattery;
        
        [Header("-- Where is It --")]
        public bool IsChargerOnTheJack = false;
        public bool IsBatteryOnCharger = false;

        [Header("-- Status --")]
        public Status CurrentStatus;
        public Status LastStatus;

        [Header("-- Subterrain --")]
        public bool CheckGenerator = false;
        public Welmerio_Puzzle.PuzzleId GeneratorId;

        /// <summary>
        /// Seconds startCharging waits before marking the battery charged.
        /// </summary>
        [Header("-- TimeOut --")]
        public float ChargingTime = 10.0f;

        private Transform chTriggerTransform;
        private Material ChargerMaterial;

        /// <summary>
        /// Set once ShowInfoAboutInput has played the ponder voice line, so that line plays only
        /// once per charger.
        /// </summary>
        private bool playedSFX;

        //---------------------------------------------------
        // Setup
        void Awake() {

            Instance = this;
        }

        void Start() {
            
            this.chTriggerTransform = this.transform;
            // Renderer.material gives this renderer its own material instance, so the emission
            // changes below affect only this charger, and the keyword must be on for
            // _EmissionColor to show.
            this.ChargerMaterial = this.Charger.GetComponent<Renderer>().material;
            this.ChargerMaterial.EnableKeyword("_EMISSION");            
        }

        void Update() {

            // Charger State
            if(this.IsChargerOnTheJack && !this.Charger.activeSelf) {
                this.Charger.SetActive(true);
            }            

            // Together with the check above, this keeps the Charger object's active state equal to
            // IsChargerOnTheJack, toggling it only when they differ.
            if(!this.IsChargerOnTheJack && this.Charger.activeSelf) {
                this.Charger.SetActive(false);
            }

            // Battery State
            if(this.CurrentStatus == Status.Charging) {
                // During a charge the battery is forced onto the charger and both items are
                // cleared from the inventory every frame, so they stay out of it for the whole
                // charge.
                this.IsBatteryOnCharger = true;
                Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, false);
                Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.Battery, false);
            }
           
            if(this.IsBatteryOnCharger) {
                if(!this.Battery.activeSelf) {
                    this.Battery.SetActive(true);
                }

            } else {
                if(this.Battery.activeSelf) {
                    this.Battery.SetActive(false);
                }
            }
        }

        //---------------------------------------------------
        // Charger Actions
        public void TakeBatteries() {
  
            // If there isn't charger on the jack
            if(!this.IsChargerOnTheJack) {
                this.ShowInfoAboutInput();

            // If is charging
            } else if(this.CurrentStatus == Status.Charging) {
                this.ShowInfoCharging();

            // Already charged
            } else if(this.CurrentStatus == Status.Charged) {

                // Only a Charged station yields anything; with the charger plugged in and Status
                // Idle the call does nothing. Collecting resets the emission to black, recharges
                // the flashlight and unplugs the charger into the inventory, so the next charge
                // needs PutCharger again.
                this.CurrentStatus = Status.Idle;
                this.ChargerMaterial.SetColor("_EmissionColor", Color.black);

                // Recharge
                Welmerio_PlayerControl.Instance.PFlashLight.IncreaseFlashLightEnergy();

                if(this.Battery.activeSelf) {
                    this.Battery.SetActive(false);
                }

                this.IsBatteryOnCharger = false;

                Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, true);
                // With the flag cleared, Update hides the Charger object on the next frame.
                this.IsChargerOnTheJack = false;


                AkSoundEngine.PostEvent("play_sx_int_item_generic_pickup", this.gameObject);
                Welmerio_UI3DItem.Instance.RenderCollectedObject(this.UI3dCharger, true);


                // The object names list is indexed by object id, so this is the charger's title.
                string t = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)Welmerio_Object.Id.BatteryCharger].Title;
                Welmerio_Message.Instance.ShowMessage(t, null, false, Welmerio_Object.Id.OldGodsAmulet);
            }  
        }

        private IEnumerator startCharging() {

            // Wait
            yield return new WaitForSeconds(this.ChargingTime);

            // Multiplying green by 9 pushes its components above 1 for a bright emission, as red
            // times 13 does while charging.
            this.CurrentStatus = Status.Charged;
            this.ChargerMaterial.SetColor("_EmissionColor", Color.green * 9.0f);

            AkSoundEngine.PostEvent("play_sx_int_battery_charge_complete", this.gameObject);
        }

        // Optional
        private IEnumerator waitToAskAboutCharger() {

            // Wait some time
            yield return new WaitForSeconds(0.2f);

            // Wait until the Message is hide
            while(Welmerio_Message.Instance.IsVisible) {
                yield return new WaitForEndOfFrame();
            }

            // Ask something
            Welmerio_YesOrNoPrompt.Instance.ShowQuestion(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.ChargerRemoval, this.gameObject, "TakeChargerBack");  
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);    
        }

        public void TakeChargerBack(bool Yes) {
        }
 
        public void PutBatteries() {

            // Not in here
            if(!this.IsChargerOnTheJack) {
                return;
            }

            // As PutCharger: a charge starts only from Idle; Update takes the battery out of the
            // inventory while it charges.
            if(this.CurrentStatus == Status.Idle) {
                AkSoundEngine.PostEvent("play_int_battery_charge_start", this.gameObject);
                this.ChargerMaterial.SetColor("_EmissionColor", Color.red * 13.0f);
                this.IsBatteryOnCharger = true;
                this.CurrentStatus = Status.Charging;

                StartCoroutine(this.startCharging());
            }
        }

        /// <summary>
        /// sfx false skips only the plug-in sound; the charge-start sound still plays if a charge
        /// begins.
        /// </summary>
        public void PutCharger(bool sfx = true) {

            // Already got the charger
            if(this.IsChargerOnTheJack) {
                return;
            }

            if(sfx) {
                AkSoundEngine.PostEvent("play_sx_int_battery_charger_plugin", this.Charger);
            }

            this.ChargerMaterial.SetColor("_EmissionColor", Color.black);
            Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, false);
            this.IsChargerOnTheJack = true;

            // Plugging in while Idle starts a charge at once with the battery shown on the
            // charger; in Charging or Charged the status is left as it is.
            if (this.CurrentStatus == Status.Idle) { 
                // Setup the values
                AkSoundEngine.PostEvent("play_int_battery_charge_start", this.gameObject);
                this.ChargerMaterial.SetColor("_EmissionColor", Color.red * 13.0f);
                this.IsBatteryOnCharger = true;
                // Change the item state
                this.CurrentStatus = Status.Charging;

                // Just like a timer
                StartCoroutine(this.startCharging());
            }
        }        
        
        //-----------------------------------------------------
        // Messages
        public void ShowInfoOutOfPower() {

            string info = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TemplePuzzleDoorsPower;

            // Texts over 20 characters stay 4 s and shorter ones 2.5 s: a 25-character text gets 4
            // s and a 20-character one 2.5 s. The other message methods follow the same rule.
            if(info.Length > 20) {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 4.0f);
            } else {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 2.5f);
            }         
        }
                
        public void ShowInfoNeedBattery() {
           
            string info = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NeedBattery;
            
            if(info.Length > 20) {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 4.0f);
            } else {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 2.5f);
            }       
        }        

        public void ShowInfoCharging() {

            string info = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.StillCharging;
            
            if(info.Length > 20) {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 4.0f);
            } else {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 2.5f);
            }       
        }

        public void ShowInfoAboutInput() {

           string info = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.InputJack;

            if(info.Length > 20) {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 4.0f);
            } else {
                Welmerio_HelperMessage.Instance.ShowSubtitle(info, 2.5f);
            }

            if(!this.playedSFX) {
                this.playedSFX = true;
                AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);     
            }       
        } 

        //------------------------------------------------------------------
        // Triggers
        private bool isPlayerFacingObject() {

            // The direction runs from the player to this object's position, and the angle to the
            // player's forward must be under 85 degrees: a charger straight ahead gives 0 and
            // counts, one directly to the side gives 90 and does not.
            Vector3 direction = this.chTriggerTransform.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
            float angle = Vector3.Angle(direction, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
        
            if(angle < 85) {
                return true;
            }

            return false;
        }

        void OnTriggerEnter(Collider col) {
            
            if(col.tag == "Player") {
                // Entering or staying makes this the charger that player actions address, and
                // interact refreshes the facing flag on every trigger callback.
                Welmerio_Charger.Instance = this;
                interact();
            }
        }

        void OnTriggerStay(Collider col) {

            if(col.tag == "Player") {
                Welmerio_Charger.Instance = this;
                interact();
            }
        }

        private void interact() {

            if(isPlayerFacingObject()) {
                Welmerio_PlayerControl.Instance.PStates.CanInteractWithCharger = true;
            } else {
                Welmerio_PlayerControl.Instance.PStates.CanInteractWithCharger = false;
            }
        }
        
        void OnTriggerExit(Collider col) {
            
            if(col.tag == "Player") {
                // Leaving clears the flag but keeps Instance pointing at this charger.
                Welmerio_PlayerControl.Instance.PStates.CanInteractWithCharger = false;
            }
        }
        
        public enum Status {
            Idle,
            Charging,
            Charged
        }
    }
}
