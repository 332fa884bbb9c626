/*
 * Runs one of four pillar puzzles, chosen by Id, in which the player turns blocks in 45-degree
 * steps about their local Y until each matches its FinalLocalRotation, and then slides that
 * pillar's door lock open. setupPuzzle caches the block transforms, picks the lock and gear
 * directions for the Id, and scrambles the blocks unless the puzzle is already solved. The crank
 * gates entry through beforeStartPuzzle and AddObject. Inside the puzzle, onUpdatePuzzle checks
 * the blocks and routes input to rotateBlock; on success it solves, plays a sting or the final
 * music, and drives the lock, whose arrival calls finishPillarPUzzle. Each turn eases over two
 * seconds, with Wwise sound events.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using Welmerio.IGUI;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_Pillars : Welmerio_Puzzle
    {
        enum rotDir
        {
            None,
            RotRight,
            RotLeft
        };

		/// <summary>
		/// A struct, so setupPuzzle's writes through Blocks[i] change the array element in place.
		/// Copying an element into a local and assigning there would leave the array unchanged.
		/// </summary>
		[global::System.Serializable]
		public struct PillarBlocksT
		{
			public GameObject BlockGo;
			public Vector3 FinalLocalRotation;

            /// <summary>
            /// Cached transform of BlockGo, filled in setupPuzzle and hidden from the inspector
            /// because it is derived.
            /// </summary>
            [HideInInspector]
            public Transform BlocksTransform;
		}

		public PillarBlocksT[] Blocks;
        
		public GameObject Crank;
		public Transform[] Gears;
		public Transform MainDoorGear;
		public Transform MainDoorLock;
		public Transform MainDoorCamera;
		public Transform OpenLockPosition;
		public float LockSpeed;
		public float rotSpeed;
		/// <summary>
		/// Sign multipliers for lock travel and door-gear spin, set per pillar Id in setupPuzzle.
		/// They keep their default 0 for any Id not listed in that switch.
		/// </summary>
		int mainDoorLockDirection;
		int mainDoorGearDirection;

		public bool hasGears;

        /// <summary>
        /// When set, changing the selected block also moves the camera to that block's entry in
        /// CameraPositions and hides the UI until the camera has stopped repositioning.
        /// </summary>
        public bool NeedMoveCamera = false;

        [Header("UI")]
        public GameObject PuzzleUI;
        public RectTransform UIItem;
        public float[] ItemHeight;

        /// <summary>
        /// One camera shot per block index. beforeStartPuzzle and onStartPuzzle index it without
        /// checks, so it needs an entry for currBlockIndex even when NeedMoveCamera is off.
        /// </summary>
        public Transform[] CameraPositions;

		bool isOpen = false,
			finished = false;
		
		int currBlockIndex = 0;
		
		Quaternion nextDesiredRotation;
		Quaternion initRotation;

        /// <summary>
        /// Seconds elapsed in the current eased turn. LerpRotation advances it, and it is reset to
        /// 0 when the turn completes.
        /// </summary>
        float currentLerpTime = 0;
        
        
        rotDir dirRotation = rotDir.None;
		
		bool isChangingBar = false;

        /// <summary>
        /// Keeps the lock slide sound to a single post per instance instead of one per frame of the
        /// slide.
        /// </summary>
        bool playedMainDoorSlideSound = false;

        /// <summary>
        /// Duration in seconds of one eased 45-degree turn.
        /// </summary>
        float blockRotatingTime = 2f;
        
        float rotationAngle = 45;
        
        protected override void setupPuzzle() {

			

            // Transforms are cached before the solved branch, which reads them.
            for (int i = 0; i < Blocks.Length; i++)
            {
                Blocks[i].BlocksTransform = Blocks[i].BlockGo.transform;
            }
                        
            disableGameObjects(PuzzleUI);

            // Each pillar has its own lock slide direction and gear spin direction.
            switch (Id) {
			case PuzzleId.TellurianPillar:
				mainDoorGearDirection = 1;
				mainDoorLockDirection = 1;
				break;
			case PuzzleId.MoonchildPillar:
				mainDoorGearDirection = 1;
				mainDoorLockDirection = -1;
				break;
			case PuzzleId.GoldenWombPillar:
				mainDoorGearDirection = -1;
				mainDoorLockDirection = -1;
				break;
			case PuzzleId.BurningCrinsomPillar:
				mainDoorGearDirection = -1;
				mainDoorLockDirection = 1;
				break;
			}
            Crank.SetActive(false);

            if (Solved) {
                for (int i = 0; i < Blocks.Length; i++)
                {
                    Blocks[i].BlocksTransform.localEulerAngles = Blocks[i].FinalLocalRotation;
                }

                MainDoorLock.position = OpenLockPosition.position;
                Destroy(PuzzleUI);
                Destroy(this);
            }
            else {
                for (int i = 0; i < Blocks.Length; i++) {
                    // Ints exclude the maximum, so each block turns 2 to 6 steps, i.e. 90 to 270
                    // degrees about parent-space Y.
                    int rot = Random.Range(2, 7);
                    Blocks[i].BlocksTransform.localRotation = Quaternion.Euler(0, rot * rotationAngle, 0) * Blocks[i].BlocksTransform.localRotation;
                }
            }
		}

		protected override void beforeStartPuzzle()
		{

            // Same hint view as the Tellurium pillar, with the camera at the current block's shot.
            // A ponder voice line plays once per instance, guarded by the inherited playedSFX
            // flag.
            if (!profileManager.CollectedObject(Welmerio.Interaction.Welmerio_Object.Id.Crank))
            {

                System.Welmerio_SystemStates.Instance.SetState(System.Welmerio_SystemStates.GameState.Question);
                string pillarDialog = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleTellurianPillarBefore;
                IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(pillarDialog, 4f);

                Player.Welmerio_PlayerCamera.Instance.GoToPosition(CameraPositions[currBlockIndex], 0);
                player.PComponents.Camera.SetDOFSettings(4.0f, 4.0f);
                Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
                
                StartCoroutine(showBackButton());

                if (!playedSFX) {
                    playedSFX = true;
                    AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Player.Welmerio_PlayerControl.Instance.gameObject);
                }
            }
            else {
                // Carrying the crank opens the inventory so it can be inserted through AddObject.
                // The base start runs only when the crank is collected and no longer in the
                // inventory.
                if (profileManager.IsObjectAtInventory(Welmerio.Interaction.Welmerio_Object.Id.Crank))
                {
                    Welmerio_Inventory.Instance.ShowInventory();
                }
                else
                {
                    base.beforeStartPuzzle();
                }
            }
		}

        IEnumerator showBackButton()
        {
            yield return new WaitForSeconds(1);
            Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject, "ExitCamera");
        }

        public void ExitCamera()
        {
            System.Welmerio_SystemStates.Instance.SetPlayingState();
            Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
            Welmerio_HelperMessage.Instance.KillAllMessages();
        }
        
        protected override void onStartPuzzle() {
            
            enableGameObjects(PuzzleUI);

			// ItemHeight values are used as anchored Y positions of the cursor, one per block
			// index.
			Vector3 newAnchor = UIItem.anchoredPosition3D;
            newAnchor.y = ItemHeight[currBlockIndex];
			UIItem.anchoredPosition3D = newAnchor;

			player.RenderPlayerOnOff(false);
			setPuzzleState();
            
            // Cuts the camera instantly to the current block's shot.
            Player.Welmerio_PlayerCamera.Instance.GoToPosition(CameraPositions[currBlockIndex], 0);
            player.PComponents.Camera.SetDOFSettings(4.0f, 4.0f);
        }
        
        protected override void onUpdatePuzzle() {

            base.onUpdatePuzzle();
			
            // Stays 0 while a turn is running, because blocks are counted only when idle and not
            // yet finished.
            int correctBlocks = 0;
            
            if (dirRotation == rotDir.None && !finished) {
                // Counts matching blocks from index 0 and stops at the first mismatch, so all
                // blocks must match within 0.5 degrees. DeltaAngle wraps around, e.g. 0.3 against
                // 360 gives an absolute difference of 0.3.
                for (int i = 0; i < Blocks.Length; i++) {
                    if (Mathf.Abs(Mathf.DeltaAngle(Blocks[i].BlocksTransform.localEulerAngles.y, Blocks[i].FinalLocalRotation.y)) < 0.5f) {
                        correctBlocks++;
                    }
                    else {
                        break;
                    }
                }

                if (correctBlocks == Blocks.Length) {
                    finished = true;
                }
            }
            
            if (!finished) {
                rotateBlock();
            }

            if (finished) {
                // Guarded by Solved, so the solve and its music happen only while the puzzle is
                // not yet marked solved. The lock routine below runs on every finished frame.
                if (!Solved)
                {
                    solvePuzzle();
                    // Both conditions read the same profile state and are exact opposites, so
                    // exactly one event plays: the short sting while any pillar is unsolved, and
                    // the final music when all four are solved.
                    if (!profileManager.IsPuzzleSolved(PuzzleId.GoldenWombPillar) ||
                        !profileManager.IsPuzzleSolved(PuzzleId.MoonchildPillar) ||
                        !profileManager.IsPuzzleSolved(PuzzleId.TellurianPillar) ||
                        !profileManager.IsPuzzleSolved(PuzzleId.BurningCrinsomPillar))
                    {
                        AkSoundEngine.PostEvent("play_mx_subterrain_sti_puzzle_pillar_solve", this.gameObject);
                    }

                    //Se completar o quarto pilar -> toca a música longa
                    if (profileManager.IsPuzzleSolved(PuzzleId.GoldenWombPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.MoonchildPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.TellurianPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.BurningCrinsomPillar))
                    {
                        AkSoundEngine.PostEvent("play_mx_subterrain_sti_puzzle_pillar_solve_final", this.gameObject);
                    }
                }
                // Input stays blocked from here on.
                CanInteract = false;
				openDoorLockAndFinishPuzzle();
			}
        }

		/// <summary>
		/// Inserting the crank shows it on the pillar, plays the insert sound and re-runs
		/// beforeStartPuzzle by name after half a second. Any other object is refused.
		/// </summary>
		public override bool AddObject(Welmerio.Interaction.Welmerio_Object.Id id)
        {
            switch (id)
            {
                case Welmerio.Interaction.Welmerio_Object.Id.Crank:
                    Crank.SetActive(true);
                    Invoke("beforeStartPuzzle", 0.5f);
                    AkSoundEngine.PostEvent("play_sx_player_puzzle_crank_insert", currentGO);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Also reached from finishPillarPUzzle. Hides the UI and crank now and shows the player
        /// 0.2 seconds later.
        /// </summary>
        protected override void beforeLeavePuzzle()
        {
			LeavePuzzle();
            disableGameObjects(PuzzleUI);

			StartCoroutine(waitToShowPlayer());

            Crank.SetActive(false);

            // Once all four pillars are solved, the crank is taken out of the inventory. Otherwise
            // a collected crank is returned to it so it can be inserted again.
            if (profileManager.IsPuzzleSolved(PuzzleId.GoldenWombPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.MoonchildPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.TellurianPillar) &&
                        profileManager.IsPuzzleSolved(PuzzleId.BurningCrinsomPillar))
            {
                profileManager.SetObjectInventory(Welmerio.Interaction.Welmerio_Object.Id.Crank, false);
            }
            else if (profileManager.CollectedObject(Welmerio.Interaction.Welmerio_Object.Id.Crank))
            {
                profileManager.SetObjectInventory(Welmerio.Interaction.Welmerio_Object.Id.Crank, true);
            }
        }

		/// <summary>
		/// After the delay, the UI is hidden again; if the puzzle is solved, the UI and this
		/// component are then destroyed.
		/// </summary>
		IEnumerator waitToShowPlayer() {

			yield return new WaitForSeconds(0.2f);
            disableGameObjects(PuzzleUI);
            Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			
			if (Solved) {
				Destroy(PuzzleUI);
				Destroy(this);
			}
        }


		void changeBarEnd() {
			isChangingBar = false;
		}

        void rotateBlock()
        {
            // While the camera moves between block shots, no selection change or turn can start,
            // and the UI stays hidden.
            bool isRepositioning = Player.Welmerio_PlayerCamera.Instance.IsRepositioning;

			// Positive vertical input selects the previous index and negative input the next,
			// clamped to the array. The debounce lasts 0.2 seconds going up and 0.3 going down.
			if (!isChangingBar && dirRotation == rotDir.None && CanInteract && !isRepositioning) {
				if (rw_Player.GetAxis("Move Vertical") > 0.1f && currBlockIndex > 0) {
					isChangingBar = true;
					currBlockIndex--;
                    if (NeedMoveCamera && CameraPositions != null && CameraPositions.Length > 0)
                    {
                        Player.Welmerio_PlayerCamera.Instance.GoToPosition(CameraPositions[currBlockIndex], 0);
                        disableGameObjects(PuzzleUI);
                    }
					Invoke("changeBarEnd", 0.2f);
                    AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
				}
				else if (rw_Player.GetAxis("Move Vertical") < -0.1f && currBlockIndex < Blocks.Length - 1 && !isRepositioning) {
					isChangingBar = true;
					currBlockIndex++;
                    if (NeedMoveCamera && CameraPositions != null && CameraPositions.Length > 0)
                    {
                        Player.Welmerio_PlayerCamera.Instance.GoToPosition(CameraPositions[currBlockIndex], 0);
                        disableGameObjects(PuzzleUI);
                    }
					Invoke("changeBarEnd", 0.3f);
                    AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
				}

				Vector3 newAnchor = UIItem.anchoredPosition3D;
                newAnchor.y = ItemHeight[currBlockIndex];
				UIItem.anchoredPosition3D = newAnchor;
			}

			// Negative horizontal input starts a +45-degree turn labelled RotRight, and positive
			// input a -45-degree turn labelled RotLeft. Each turn starts the stone and gear
			// sounds, which performRotation stops when the turn ends.
			if (rw_Player.GetAxis("Move Horizontal") < -0.2f && dirRotation == rotDir.None && !isChangingBar && !isRepositioning) {
                CanInteract = false;
                dirRotation = rotDir.RotRight;
                setNextRotations(1);
                AkSoundEngine.PostEvent("play_sx_env_pillar_stone_rotate", PuzzleUI);
                AkSoundEngine.PostEvent("play_sx_env_puzzle_gears_turn", PuzzleUI);
            }
            else if (rw_Player.GetAxis("Move Horizontal") > 0.2f && dirRotation == rotDir.None && !isChangingBar && !isRepositioning) {
                CanInteract = false;
                dirRotation = rotDir.RotLeft;
                setNextRotations(-1);
                AkSoundEngine.PostEvent("play_sx_env_pillar_stone_rotate", PuzzleUI);
                AkSoundEngine.PostEvent("play_sx_env_puzzle_gears_turn", PuzzleUI);
            }

			if (dirRotation != rotDir.None) {
				performRotation();
			}
            
			if (dirRotation == rotDir.None && !Solved) {
				CanInteract = true;
			}

			// Shows the UI again, after a camera move hid it, once the camera has settled.
			if (!isRepositioning && !PuzzleUI.activeSelf)
			{
                enableGameObjects(PuzzleUI);
			}
        }


        void openDoorLockAndFinishPuzzle() {

            // Runs every frame after success. It sets the Puzzle state and keeps the camera on the
            // door while the lock slides.
            System.Welmerio_SystemStates.Instance.SetState(System.Welmerio_SystemStates.GameState.Puzzle);
			Player.Welmerio_PlayerCamera.Instance.GoToPosition(MainDoorCamera);

			if (!isOpen) {
				// open door lock
				if (Mathf.Abs(MainDoorLock.position.x - OpenLockPosition.position.x) < 0.1) {
					MainDoorLock.position = OpenLockPosition.position;

                    // Finishes as soon as the lock arrives, and isOpen prevents a second call. The
                    // solve itself already happened in onUpdatePuzzle.
                    finishPillarPUzzle();

					
					isOpen = true;
				}
                else {

                    if (!playedMainDoorSlideSound) {
                        playedMainDoorSlideSound = true;
                        AkSoundEngine.PostEvent("play_sx_env_puzzle_sliding_lock_open", PuzzleUI);
                    }

					// Moves the lock along its parent's X. A flipped sign of the world-X distance
					// means the step overshot, so the lock snaps to the open position and is
					// detected as arrived next frame.
					float before = OpenLockPosition.position.x - MainDoorLock.position.x;
					MainDoorLock.localPosition += mainDoorLockDirection * Vector3.right * LockSpeed * Time.deltaTime;
					if (Mathf.Sign(OpenLockPosition.position.x - MainDoorLock.position.x) != Mathf.Sign(before))
						MainDoorLock.position = OpenLockPosition.position;
					MainDoorGear.rotation = Quaternion.Euler(0, 0, mainDoorGearDirection * (rotSpeed * 2f) * Time.deltaTime) * MainDoorGear.rotation;
					
				}
			}
        }

		/// <summary>
		/// The crank turns with dir, and the gears alternate by index through (-1)^i: gear 0 turns
		/// with the crank, gear 1 against it, and so on, at rotSpeed degrees per second.
		/// </summary>
		void rotateGears(int dir) {

            Crank.transform.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * Crank.transform.rotation;
		
            for (int i = 0; i < Gears.Length; i++) {
				float dirMultiply = Mathf.Pow(-1, i);
                Gears[i].rotation = Quaternion.Euler(0, dirMultiply * dir * rotSpeed * Time.deltaTime, 0) * Gears[i].rotation;
            }
		}

        void performRotation() {

            int dir = 1;

            if (dirRotation == rotDir.RotLeft) {
                dir = -1;
            }

            if (hasGears) {
                rotateGears(dir);
            }

            Transform puzzleTransform = Blocks[currBlockIndex].BlockGo.transform;
            // Eases from the rotation saved at turn start, so each frame recomputes the pose from
            // that fixed start instead of stepping from the current rotation.
            LerpRotation(ref puzzleTransform, ref initRotation, ref nextDesiredRotation, blockRotatingTime);

            float rot = Quaternion.Angle(puzzleTransform.localRotation, nextDesiredRotation);

            // At the latest when the two seconds are up, the ease reaches 1 and the angle reaches
            // 0, so this branch fires. It resets the lerp clock for the next turn and stops both
            // sounds.
            if (rot < 1) {

                    puzzleTransform.localRotation = nextDesiredRotation;
                dirRotation = rotDir.None;
                currentLerpTime = 0;
                AkSoundEngine.PostEvent("stop_sx_env_pillar_stone_rotate", PuzzleUI);
                AkSoundEngine.PostEvent("stop_sx_env_puzzle_gears_turn", PuzzleUI);
            }
        }

        void setNextRotations(int dir) {
			
            // The block's rotation at this moment becomes the fixed start of the ease, and the
            // target lies dir * 45 degrees beyond it about parent-space Y.
            initRotation = Blocks[currBlockIndex].BlockGo.transform.localRotation;
            nextDesiredRotation = Quaternion.Euler(0, dir * rotationAngle, 0) * initRotation;
		}

        /// <summary>
        /// Smootherstep 6t^5 - 15t^4 + 10t^3 maps elapsed / time to a curve with zero speed at both
        /// ends. With time 2, after 0.5 s t = 0.25 gives about 0.10 of the turn, and after 1 s it
        /// gives exactly 0.5. The clamp keeps the result at or below 1.
        /// </summary>
        void LerpRotation(ref Transform disk, ref Quaternion start, ref Quaternion end, float time)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > time)
            {
                currentLerpTime = time;
            }

            float perc = currentLerpTime / time;
            //Acceleration easing:
            perc = perc * perc * perc * (perc * (6f * perc - 15f) + 10f);

            disk.localRotation = Quaternion.Lerp(start, end, perc);
        }

        /// <summary>
        /// Called once from the lock routine. It asks the sword door to try opening and then leaves
        /// the puzzle, whose delayed waitToShowPlayer removes the component if Solved is set.
        /// </summary>
        void finishPillarPUzzle() {

			Welmerio_Puzzle_SwordDoor.Instance.TryOpenningDoor();

			beforeLeavePuzzle();
			
			CanInteract = false;
        }
    }
}
