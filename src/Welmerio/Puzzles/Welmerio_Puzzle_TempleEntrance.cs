/*
 * Runs the temple entrance: four idol totems are placed into slots, and once all four stand the
 * puzzle is solved and the door slides down with its gears turning. The idols' visibility records
 * which totems are placed. checkTotems derives it from the profile (collected and no longer held),
 * AddObject switches one idol on directly, and allTotemsInserted and atLeastOneTotemInserted read
 * it back. Placing the fourth idol leads, through delayed Invoke calls, from AddObject to
 * beforeStartPuzzle, then FinishPuzzle, then startMovingDoor. After that, onUpdatePuzzle moves the
 * door and leaves the puzzle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Interaction;
using Welmerio.System;

namespace Welmerio.Puzzles {
	public class Welmerio_Puzzle_TempleEntrance : Welmerio_Puzzle {

		[Space]
		[Header( "* Roullet code puzzle *" )]
		public GameObject PuzzleUI;
		public Text UiText;
		public Transform CameraPosition;
		public Transform OpenDoorCamPosition;

		/// <summary>
		/// Local y where the door stops; onUpdatePuzzle snaps the door to it once the door is
		/// within 0.1.
		/// </summary>
		public float DoorYFinalPos = -16;
		public string[] Answers;

		[Header( "Idols" )]
		public GameObject BurningCrinsom;
		public GameObject GoldenWomb;
		public GameObject Tellurian;
		public GameObject Moonchild;

		[Header( "Option Item" )]
		public GameObject ItemsRoot;
		[HideInInspector]
		public List<Welmerio_PuzzleRouletteItem> Items;
		public string[] Options;
		public Color ActiveItemColor;
		public Color InactiveItemColor;

		[Header("Temple Door")]
		public Transform UpGear;
		public Transform  DownGear;
		public Transform Door;
		/// <summary>
		/// Ticking this at play time starts the door move through onUpdatePuzzle, without solving
		/// the puzzle or playing its sounds.
		/// </summary>
		public bool MoveDoorEditor;
		bool isMovingDoor = false;

		protected override void setupPuzzle () {
			// A solved temple snaps the door open and removes both the UI and this component, so
			// none of the flow below runs again.
			if(Solved) {
				setDoorFinalPos ();
				Destroy(PuzzleUI);
				Destroy(this);
			} else {
				// Answers is replaced with one entry, the current profile's name.
				Answers = new string[] { profileManager.CurrentProfile.Name };
				disableGameObjects ( PuzzleUI );
				Welmerio_PuzzleRouletteItem[] items = ItemsRoot.GetComponentsInChildren<Welmerio_PuzzleRouletteItem> ();
				Items = new List<Welmerio_PuzzleRouletteItem>();
				for(int i=0; i<items.Length; i++) {
					Items.Add( items[i] );
				}
				checkTotems ();
				UiText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleEntranceOldGodName;
			}
		}

		protected override void beforeStartPuzzle () {
			// While any totem is held, interacting opens the inventory so it can be placed,
			// instead of entering the puzzle.
			if(profileManager.HasAtLeastOneTotem())
				Welmerio_Inventory.Instance.ShowInventory();
			else {
					checkTotems ();
					if (allTotemsInserted ()) {
						Invoke ("FinishPuzzle", 1);
					}

					setPuzzleState ();
				
				base.beforeStartPuzzle ();
			}
		}

		protected override void onStartPuzzle () {
			setPuzzleState();

			player.RenderPlayerOnOff(false);
			player.PComponents.Camera.GoToPosition(CameraPosition);
			player.PComponents.Camera.SetDOFSettings(1f, 8);

			
			if(!atLeastOneTotemInserted()) {
			string subText = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleMainDoorIdols;
				Welmerio_HelperMessage.Instance.ShowSubtitle(subText, 4.5f);
				if(!playedSFX) {
					playedSFX = true;
					AkSoundEngine.PostEvent("play_vx_alex_wild_ponder",Welmerio_PlayerControl.Instance.gameObject);
				}
			}
		}

		protected override void beforeLeavePuzzle () {
			LeavePuzzle ();
			disableGameObjects(new GameObject[]{PuzzleUI});
			StartCoroutine(waitToShowPlayer());
		}

		protected override void onUpdatePuzzle () {
			if (MoveDoorEditor) {
				player.PComponents.Camera.GoToPosition (OpenDoorCamPosition);
				player.PComponents.Camera.SetDOFSettings (8, 0.3f);
				MoveDoorEditor = false;
				CanInteract = false;
				isMovingDoor = true;
			}

			if(isMovingDoor) {
				Vector3 pos = Door.localPosition;
				// The door falls 2.9 local units per second while the gears turn 60 degrees per
				// second in opposite directions. Going from a local y of 0 to the default -16
				// takes about 5.5 seconds.
				pos.y -= 2.9f * Time.deltaTime;
				Door.localPosition = pos;
				UpGear.Rotate(new Vector3(0,0,60*Time.deltaTime));
				DownGear.Rotate(new Vector3(0,0,-60*Time.deltaTime));

				if(Door.localPosition.y <= DoorYFinalPos + 0.1f) {
					setDoorFinalPos();
					isMovingDoor = false;
					// Interaction comes back once the door is down, and the puzzle is then left;
					// waitToShowPlayer does the cleanup.
					CanInteract = true;
					beforeLeavePuzzle ();
				}
			}

			base.onUpdatePuzzle ();
		}

		void checkTotems(){

			// An idol shows when its totem was collected and is no longer in the inventory,
			// meaning it was placed here.
			if(profileManager.CollectedObject(Welmerio_Object.Id.BurningCrimsonTotem) && !profileManager.IsObjectAtInventory(Welmerio_Object.Id.BurningCrimsonTotem))
				BurningCrinsom.SetActive(true);
			else
				BurningCrinsom.SetActive(false);

			if(profileManager.CollectedObject(Welmerio_Object.Id.GoldenWombTotem) && !profileManager.IsObjectAtInventory(Welmerio_Object.Id.GoldenWombTotem))
				GoldenWomb.SetActive(true);
			else
				GoldenWomb.SetActive(false);

			if(profileManager.CollectedObject(Welmerio_Object.Id.TellurianTotem) && !profileManager.IsObjectAtInventory(Welmerio_Object.Id.TellurianTotem))
				Tellurian.SetActive(true);
			else
				Tellurian.SetActive(false);

			if(profileManager.CollectedObject(Welmerio_Object.Id.MoonchildTotem) && !profileManager.IsObjectAtInventory(Welmerio_Object.Id.MoonchildTotem))
				Moonchild.SetActive(true);
			else
				Moonchild.SetActive(false);
		}

		bool allTotemsInserted () {

			// Reads the idols' own active flags, so the result is current only after checkTotems
			// or AddObject has run.
			if(!Moonchild.activeSelf) { return false;  }
			if(!BurningCrinsom.activeSelf) { return false;  }
			if(!GoldenWomb.activeSelf) { return false;  }
			if(!Tellurian.activeSelf) { return false;  }
			return true;
		}

		bool atLeastOneTotemInserted () {
			if(Moonchild.activeSelf) { return true;  }
			if(BurningCrinsom.activeSelf) { return true;  }
			if(GoldenWomb.activeSelf) { return true;  }
			if(Tellurian.activeSelf) { return true;  }
			return false;
		}

		public override bool AddObject (Interaction.Welmerio_Object.Id id) {

			// Each totem id lights its idol and may start the finish; any other id is refused with
			// false.
			if (id == Welmerio_Object.Id.BurningCrimsonTotem) {
				BurningCrinsom.SetActive (true);
				checkIfShouldPuzzleStartAfterAddingObject ();
				AkSoundEngine.PostEvent("play_sx_player_stoneidol_place",this.currentGO);
				return true;
			}

			if (id == Welmerio_Object.Id.GoldenWombTotem) {
				GoldenWomb.SetActive (true);
				checkIfShouldPuzzleStartAfterAddingObject ();
				AkSoundEngine.PostEvent("play_sx_player_stoneidol_place",this.currentGO);
				return true;
			}

			if (id == Welmerio_Object.Id.TellurianTotem) {
				Tellurian.SetActive (true);
				checkIfShouldPuzzleStartAfterAddingObject ();
				AkSoundEngine.PostEvent("play_sx_player_stoneidol_place",this.currentGO);
				return true;
			}

			if (id == Welmerio_Object.Id.MoonchildTotem) {
				Moonchild.SetActive (true);
				checkIfShouldPuzzleStartAfterAddingObject ();
				AkSoundEngine.PostEvent("play_sx_player_stoneidol_place",this.currentGO);
				return true;
			}

			return false;
		}

		void checkIfShouldPuzzleStartAfterAddingObject () {
			if (allTotemsInserted ())
				Invoke ("beforeStartPuzzle", 0.47f);
		}

		void setDoorFinalPos () {
			Vector3 pos = Door.localPosition;
			pos.y = DoorYFinalPos;
			Door.localPosition = pos;
		}

		public void FinishPuzzle () {
			solvePuzzle ();
			AkSoundEngine.PostEvent("play_sx_int_item_jewelrybox_unlock", this.currentGO);
			AkSoundEngine.PostEvent("play_mx_forest_sti_idol_puzzle_complete", this.currentGO);
			Invoke ("startMovingDoor", 0.8f);
			Invoke ("startMovingDoorSFX", 1f);
			// Interaction stays off until onUpdatePuzzle finishes the door. The door move starts
			// at 0.8 s and its sound at 1 s.
			CanInteract = false;
		}

		void startMovingDoor () {
			disableGameObjects ( PuzzleUI );
			player.PComponents.Camera.GoToPosition (OpenDoorCamPosition);
			player.PComponents.Camera.SetDOFSettings (8f, 0.3f);
			MoveDoorEditor = false;
			CanInteract = false;
			isMovingDoor = true;
			AkSoundEngine.PostEvent("play_vx_alex_wild_woah", Welmerio_PlayerControl.Instance.gameObject);

			Welmerio_HelperMessage.Instance.ShowSubtitle( Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.wild_woah_01, 1.5f );
		}

		void startMovingDoorSFX () {
			AkSoundEngine.PostEvent("play_sx_env_door_temple_entrance_open", this.currentGO);
		}

		IEnumerator waitToShowPlayer () {
			yield return new WaitForSeconds (0.2f);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff (true);

			// Once the solved door has finished, leaving the puzzle ends here. The door is pinned
			// to its final position and the UI and this component are destroyed, as setupPuzzle
			// does on later loads.
			if(Solved) {
				setDoorFinalPos();
				Destroy(PuzzleUI);
				Destroy(this);
			}
		}

	}
}
