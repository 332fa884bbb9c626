/*
 * Opens a sliding door once all four pillar puzzles are solved in the profile. Three seconds after
 * Start, startDelay checks the pillars. If any is unsolved, it enables the message trigger;
 * otherwise it places the door at its open position. Later, TryOpenningDoor sets canOpenDoor, and
 * Update then lowers the door each frame during a cutscene until it reaches OpenDoorPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.Interaction;

namespace Welmerio.Puzzles {
	public class Welmerio_Puzzle_SwordDoor : MonoBehaviour {

		public static Welmerio_Puzzle_SwordDoor Instance;
		public Transform Door;
		public Welmerio_ObjectInformation MessageTrigger;
		public Transform OpenDoorPosition;
		public Transform CameraPosition;
		public bool AllOpenTest;
		public float DoorSpeed;

		bool canOpenDoor;
		float time;
		int numberFrames;
		/// <summary>
		/// Assigned only in startDelay, three seconds after Start, and TryOpenningDoor reads it.
		/// </summary>
		Welmerio_ProfileManager profileManager;

		void Awake () {
			Instance = this;
		}

		void Start () {

			Invoke ("startDelay", 3f);
		}

		void startDelay () {
			profileManager = Welmerio_ProfileManager.Instance;
			if (!profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.GoldenWombPillar) ||
			   !profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.MoonchildPillar) ||
			   !profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.TellurianPillar) ||
			   !profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar)) {
				MessageTrigger.enabled = true;
			} else {
				Door.position = OpenDoorPosition.position;
			}
		}
		    
		void Update () {
			checkIfCanOpenDoor ();
		}

		public void TryOpenningDoor () {
			if (profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.GoldenWombPillar) &&
				profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.MoonchildPillar) &&
				profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.TellurianPillar) &&
				profileManager.IsPuzzleSolved (Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar)) {
			
				MessageTrigger.enabled = false;
				canOpenDoor = true;
				// Opening the door consumes the Crank, which is removed from the inventory as the
				// lock sound plays.
				profileManager.SetObjectInventory (Interaction.Welmerio_Object.Id.Crank, false);
				AkSoundEngine.PostEvent("play_sx_env_puzzle_sliding_lock_door_open", this.gameObject);
			}
		}

		void checkIfCanOpenDoor () {
			if (canOpenDoor)
				openDoorAndFinishPuzzle ();
		}

		void openDoorAndFinishPuzzle () {
			Welmerio_SystemStates.Instance.SetCutsceneState ();
			Welmerio_PlayerCamera.Instance.GoToPosition (CameraPosition);
			// The door only moves down, DoorSpeed units per second. At DoorSpeed 3 and 60 frames
			// per second, that is 0.05 per frame, well inside the 0.2 stop band.
			Door.position += -Vector3.up * DoorSpeed * Time.deltaTime;

			float p = Door.position.y - OpenDoorPosition.position.y;
			if (Mathf.Abs(p)<0.2) {
				// Clearing the flag stops Update from calling back in here, and control returns to
				// normal play one second later.
				canOpenDoor = false;
				StartCoroutine (WaitToFinish ());
			}
		}

		IEnumerator WaitToFinish () {
			yield return new WaitForSeconds (1f);
			Welmerio_SystemStates.Instance.SetPlayingState ();
		}

	}
}
