/*
 * Trigger volume that moves the player between scenes after a yes/no question. While the player is
 * inside, pressing Interact checks that the player is facing the portal and that the gate allows
 * passage. It then sets isLoadingScene and, after 0.25 s, shows a localized question naming
 * LoadNow as the callback. A yes answer updates the profile, picks the destination (house or
 * Christmas house) and posts a transition sound. A no answer restores the playing state and allows
 * another prompt after 1 s. isLoadingScene is also cleared when the player leaves the trigger.
 */
using UnityEngine;
using System.Collections;
using Welmerio.Player;
using Welmerio.IGUI;
using Welmerio.System;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Rewired;

namespace Welmerio.Scene
{
	public class Welmerio_ScenePortal : MonoBehaviour {
		
		/// <summary>
		/// Unity stores GoToScene as its integer value, so renumbering these members changes the
		/// destination of portals already set up in scenes.
		/// </summary>
		public enum Scenes
		{
			HouseToBackyard = 0,
			HouseToSubterrain = 1,
			BackyardToHouse = 2,
			BackyardToForest = 3,
			BackyardToSubterrain = 4,
			ForestToSubterrain = 5,
			ForestToBackyard = 6,			
			SubterrainToForest = 7,
			SubterrainToBackyard = 8,
			SubterrainToHouse = 9,
			SubterrainToFinalBattle = 10

		}
		
		[Header("Is Gate?")]
		public GateType Gate;
		/// <summary>
		/// Normal and SubterrainToForest gates always pass. A ForestToSubterrain gate needs the
		/// profile flag, which a SubterrainToForest portal sets when its question is answered yes.
		/// </summary>
		public enum GateType {Normal=0, ForestToSubterrain=1, SubterrainToForest=2}
		
		
		public bool CanLoadScene = true;
		public Scenes GoToScene = Scenes.BackyardToForest;		
		
		private Rewired.Player rw_Player;
		private bool isLoadingScene;
		WaitForSeconds one = new WaitForSeconds(1f);
		WaitForSeconds whf = new WaitForSeconds(0.25f);
		private Transform _scTransform;
		/// <summary>
		/// The transform is cached for the facing test.
		/// </summary>
		void Start()
		{
			_scTransform = this.transform;
		}
		
		private void OnTriggerEnter(Collider other)
		{	
			// With CanLoadScene false, nothing loads. A HouseToBackyard portal passes this check
			// but then reaches the else branch, which returns.
			if(!CanLoadScene && GoToScene != Scenes.HouseToBackyard)
				return;
			
			// Player 0 is looked up on the first contact and cached; without a player, input is
			// ignored.
			if(rw_Player == null) rw_Player = ReInput.players.GetPlayer(0);
			if(rw_Player == null) return;
			
			// GetButtonDown is true only on the frame of the press. Enter catches a press on the
			// frame the player arrives, and OnTriggerStay catches presses afterwards.
			// isLoadingScene stops a second prompt from opening.
			if(!isLoadingScene && other.tag == "Player" && rw_Player.GetButtonDown("Interact"))
			{
				if(CanLoadScene)
				{
					if (isPlayerFacing() && canOpenForestGateToSub ()) {
						isLoadingScene = true;
						StartCoroutine (waitToAsk ());	
					}
				}
				else if(GoToScene == Scenes.HouseToBackyard)
					return;
				
			}
		}
		
		private void OnTriggerExit(Collider other)
		{
			if(other.tag == "Player")
			{
				// Leaving the trigger clears the flag, so a new prompt can be opened on return.
				isLoadingScene = false;
			}
		}
		
		private void OnTriggerStay(Collider other)
		{
			if(!CanLoadScene && GoToScene != Scenes.HouseToBackyard)
				return;
			
			if(rw_Player == null) rw_Player = ReInput.players.GetPlayer(0);
			if(rw_Player == null) return;
			
			if(!isLoadingScene && other.tag == "Player" && rw_Player.GetButtonDown("Interact"))
			{
				if(CanLoadScene)
				{					
					if(isPlayerFacing()  && canOpenForestGateToSub ())
					{
						isLoadingScene = true;
						StartCoroutine(waitToAsk());					
					}
				}
				else if(GoToScene == Scenes.HouseToBackyard)
					return;
			}
		}

		private bool canOpenForestGateToSub()
		{
			if (Gate == GateType.Normal)
				return true;
			if(Gate == GateType.SubterrainToForest)
				return true;

			// A locked forest gate shows a locked-door subtitle for 2 s and refuses passage.
			if (!Welmerio_ProfileManager.Instance.CurrentProfile.SubterrainForestGateIsOpen) {
				string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedDoor;
				Welmerio_HelperMessage.Instance.ShowSubtitle(msg, 2.0f);
				return false;
			}
			return true;
		}

		bool isPlayerFacing ()
		{
			if (!CanLoadScene)
				return false;

			// The angle is measured between the player's forward vector and the direction to the
			// portal. A portal straight ahead gives 0° and passes; one directly to the side gives
			// 90° and fails the 85° limit.
			Vector3 targetDir = _scTransform.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle (targetDir, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			if (angle < 85) {
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// LoadNow receives the prompt's answer, with true meaning yes.
		/// </summary>
		public void LoadNow(bool v)
		{
			if(v)
			{
				if (Gate == GateType.SubterrainToForest)
					Welmerio_ProfileManager.Instance.CurrentProfile.SubterrainForestGateIsOpen = true;

				// A collected battery charger or battery that is no longer in the inventory is put
				// back before the scene changes.
				if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.BatteryCharger) && !Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger))
					Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, true);
				if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Battery) && !Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.Battery))
					Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.Battery, true);

				switch(GoToScene)
				{
				case Scenes.HouseToBackyard:
					Welmerio_SceneLoader.Instance.Backyard(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_house_to_garden", gameObject);
					break;
				case Scenes.HouseToSubterrain:											
					Welmerio_SceneLoader.Instance.Subterrain(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_house_to_temple", gameObject);
					break;
				case Scenes.BackyardToHouse:
					
					// canLoadXmasHouse also rewrites two profile entries when it returns true, so
					// calling it has side effects and not just a result.
					if(canLoadXmasHouse())
					{	
						Welmerio_SceneLoader.Instance.XmasHouse(null, null);						
					}	else						
						Welmerio_SceneLoader.Instance.House(null, null);

					AkSoundEngine.PostEvent("play_sx_env_tranistion_garden_to_house", gameObject);					
					break;
				case Scenes.BackyardToForest:	
					Welmerio_SceneLoader.Instance.Forest(null, null);
					AkSoundEngine.PostEvent("play_sx_env_transition_forestgate", gameObject);
					break;
				case Scenes.BackyardToSubterrain:											
					Welmerio_SceneLoader.Instance.Subterrain(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_garden_to_temple", gameObject);
					break;
				case Scenes.ForestToSubterrain:
					Welmerio_SceneLoader.Instance.Subterrain(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_forest_to_temple", gameObject);
					break;
				case Scenes.ForestToBackyard:					
					Welmerio_SceneLoader.Instance.Backyard(null, null);
					AkSoundEngine.PostEvent("play_sx_env_transition_forestgate", gameObject);
					break;
				case Scenes.SubterrainToForest:
					Welmerio_SceneLoader.Instance.Forest(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_temple_to_forest", gameObject);
					break;
				case Scenes.SubterrainToBackyard:					
					Welmerio_SceneLoader.Instance.Backyard(null, null);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_temple_to_garden", gameObject);
					break;
				case Scenes.SubterrainToHouse:					
					if(canLoadXmasHouse())
					{	
						Welmerio_SceneLoader.Instance.XmasHouse(null, null);						
					}	else						
						Welmerio_SceneLoader.Instance.House(null, null);
					
					AkSoundEngine.PostEvent("play_sx_env_tranistion_temple_to_house", gameObject);															
					break;
				case Scenes.SubterrainToFinalBattle:
					Welmerio_SceneLoader.Instance.FinalBattle(null, null);
					AkSoundEngine.PostEvent("stop_sx_env_end_portal", gameObject);
					AkSoundEngine.PostEvent("play_sx_env_tranistion_portal", gameObject);
					break;		
				}
				

			
			}else
			{				
				// After a no answer, the playing state returns at once, but isLoadingScene stays
				// set for one more second, so the prompt cannot reopen right away.
				Welmerio_SystemStates.Instance.SetPlayingState();
				StartCoroutine(waitToIdle());
				
			}
		}

		private bool canLoadXmasHouse ()
		{
			// finishing condition for Victor's Path...
			if (Welmerio_ProfileManager.Instance.HasAllGlyphs () && !Welmerio_ProfileManager.Instance.CollectedObject (Welmerio_Object.Id.SwanHeart) && !Welmerio_ProfileManager.Instance.IsPuzzleSolved (Welmerio_Puzzle.PuzzleId.ChristmasCode)) {
				int OpenOSCodeIndex = 28;					// Piano Is Open Object ID
				Welmerio_ProfileManager.Instance.CurrentProfile.Objects [OpenOSCodeIndex].Collected = false;
				Welmerio_ProfileManager.Instance.CurrentProfile.Objects [OpenOSCodeIndex].AtInventory = false;
				
				int XmasCodeIndex = 24;						// Christmas Code
				Welmerio_ProfileManager.Instance.CurrentProfile.Objects [XmasCodeIndex].Collected = true;
				Welmerio_ProfileManager.Instance.CurrentProfile.Objects [XmasCodeIndex].AtInventory = false;
				return true;
			}		
			return false;	
		}
		
		IEnumerator waitToIdle()
		{
			yield return one;
			isLoadingScene = false;
		}			
		
		IEnumerator waitToAsk()
		{	
			// The question appears 0.25 s after the press.
			yield return whf;
			// sv stays empty if GoToScene matches no case; each current member has one.
			string sv = string.Empty;
			switch(GoToScene)
			{
			case Scenes.HouseToBackyard:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.HouseToBackyardQuestion;
				break;
			case Scenes.HouseToSubterrain:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.HouseToSubterrainQuestion;
				break;
			case Scenes.BackyardToHouse:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToHouseQuestion;
				break;
			case Scenes.BackyardToForest:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToForestQuestion;
				break;
			case Scenes.BackyardToSubterrain:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackyardToSubterrainQuestion;					
				break;	
			case Scenes.ForestToSubterrain:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestToSubterrainQuestion;
				break;
			case Scenes.ForestToBackyard:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestToBackyardQuestion;
				break;	
			case Scenes.SubterrainToForest:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToForestQuestion;
				break;
			case Scenes.SubterrainToBackyard:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToForestQuestion;
				break;
			case Scenes.SubterrainToHouse:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToHouseQuestion;
				break;	
			case Scenes.SubterrainToFinalBattle:
				sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.SubterrainToHouseQuestion;
				break;	
			}			
			// The game enters the Question state before the prompt is shown.
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			
			// LoadNow is named here as a string, so the compiler will not catch a rename of that
			// method.
			Welmerio_YesOrNoPrompt.Instance.ShowQuestion(sv, gameObject, "LoadNow");			
		}
	}
}
