/*
 * Runs a pillar puzzle in which the player turns blocks in 45-degree steps about their local Y
 * axis until each block matches its FinalLocalRotation, and then slides a door lock open. Setup
 * scrambles the blocks unless the puzzle is already solved. Until the crank has been collected,
 * beforeStartPuzzle gives only a hint view, and inserting the crank through AddObject re-enters it
 * half a second later. While the puzzle runs, onUpdatePuzzle checks the blocks each frame and
 * passes input to rotateBlock. Once every block matches, it drives openDoorLockAndFinishPuzzle;
 * three seconds after the lock arrives, the puzzle is solved, the sword door is asked to open and
 * the view is left.
 */
using UnityEngine;
using System.Collections;
using Rewired;

namespace Welmerio.Puzzles
{
    /// <summary>
    /// One rotatable block and the local Euler rotation it must reach. Only the Y component is
    /// compared when checking for a solution, while setupPuzzle applies all three components when
    /// restoring a solved pillar.
    /// </summary>
    [global::System.Serializable]
    public class PillarBlocksT
    {
        public GameObject BlockGo;
        public Vector3 FinalLocalRotation;
    }

    public class Welmerio_Puzzle_PillarTellurium : Welmerio_Puzzle
    {
        /// <summary>
        /// Direction of the turn in progress. None means no block is rotating, which every input
        /// and solution check waits for.
        /// </summary>
        enum rotDir
        {
            None,
            RotRight,
            RotLeft
        };

        /// <summary>
        /// currBlockIndex indexes this array, ItemHeight and the UI cursor together, so ItemHeight
        /// needs at least as many entries as Blocks.
        /// </summary>
        public PillarBlocksT[] Blocks;
        public Transform PillarCameraPosition;
        public GameObject Crank;
        public Transform[] Gears;
        public Transform MainDoorGear;
        public Transform MainDoorLock;
        public Transform MainDoorCamera;
        public Transform OpenLockPosition;
        public float LockSpeed;
        public float rotSpeed;
        /// <summary>
        /// Sign multipliers set in the inspector: the lock slides along its parent's X by one sign,
        /// and the door gear spins about Z by the other.
        /// </summary>
        public int mainDoorLockDirection;
        public int mainDoorGearDirection;

        public bool hasGears;

        [Header("UI")]
        public GameObject PuzzleUI;
        public RectTransform UIItem;
        public float[] ItemHeight;

        bool isOpen = false, finished = false;

        int currBlockIndex = 0;

        /// <summary>
        /// Target of the current turn, computed once by setNextRotations and approached by
        /// performRotation until it is within one degree.
        /// </summary>
        Quaternion nextDesiredRotation;
        Quaternion initRotation;

        rotDir dirRotation = rotDir.None;

        /// <summary>
        /// Debounce flag, set when the selection moves and cleared 0.2 seconds later by
        /// changeBarEnd, so a held stick steps one block per interval instead of one per frame.
        /// </summary>
        bool isChangingBar = false;

        /// <summary>
        /// Degrees per step. Scrambling and every player turn use multiples of it, so each block
        /// stays on a 45-degree grid relative to its starting rotation.
        /// </summary>
        float rotationAngle = 45;

        protected override void setupPuzzle()
        {

            // An already solved pillar is restored directly to the final rotations and the open
            // lock, and the component removes itself so no puzzle logic runs again.
            if (Solved) {
                for (int i = 0; i < Blocks.Length; i++)
                {
                    Blocks[i].BlockGo.transform.localEulerAngles = Blocks[i].FinalLocalRotation;
                }

                MainDoorLock.position = OpenLockPosition.position;
                Destroy(PuzzleUI);
                Destroy(this);
            }
            else
            {
                disableGameObjects(PuzzleUI);
                Crank.SetActive(false);
                for (int i = 0; i < Blocks.Length; i++)
                {
                    // Random.Range with ints excludes the maximum, so each block turns 2 to 16
                    // steps, i.e. 90 to 720 degrees. Multiplying on the left applies the turn
                    // about the parent-space Y axis.
                    int rot = Random.Range(2, 17);
                    Blocks[i].BlockGo.transform.localRotation = Quaternion.Euler(0, rot * rotationAngle, 0) * Blocks[i].BlockGo.transform.localRotation;
                    Debug.Log(Blocks[i].BlockGo.transform.localEulerAngles);
                }
            }
        }

        protected override void beforeStartPuzzle()
        {
            // Without the crank the player only gets a hint: the Question state, a subtitle, an
            // instant camera cut to the pillar, and a back button one second later.
            if (!profileManager.CollectedObject(Welmerio.Interaction.Welmerio_Object.Id.Crank))
            {
                System.Welmerio_SystemStates.Instance.SetState(System.Welmerio_SystemStates.GameState.Question);
                string pillarDialog = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TempleTellurianPillarBefore;
                IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(pillarDialog, 4.0f);
                
                Player.Welmerio_PlayerCamera.Instance.GoToPosition(PillarCameraPosition, 0);
                player.PComponents.Camera.SetDOFSettings(4.0f, 4.0f);
                Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
                
                StartCoroutine(showBackButton());
            }
            else
            {
                // If the crank is collected but still carried, the inventory opens so it can be
                // inserted through AddObject. The base start runs only once the crank is no longer
                // in the inventory.
                if (profileManager.IsObjectAtInventory(Welmerio.Interaction.Welmerio_Object.Id.Crank))
                {
                    IGUI.Welmerio_Inventory.Instance.ShowInventory();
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
            // The callback is passed as a method-name string, which must match ExitCamera.
            IGUI.Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject, "ExitCamera");
        }

        /// <summary>
        /// Undoes the hint view: returns to the playing state, shows the player again and removes
        /// the subtitle.
        /// </summary>
        public void ExitCamera()
        {
            System.Welmerio_SystemStates.Instance.SetPlayingState();
            Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
            IGUI.Welmerio_HelperMessage.Instance.KillAllMessages();
        }

        protected override void onStartPuzzle()
        {

            enableGameObjects(PuzzleUI);

            // Places the cursor on the selected block before the first input is read.
            Vector3 newAnchor = UIItem.localPosition;
            newAnchor.y = ItemHeight[currBlockIndex];
            UIItem.localPosition = newAnchor;

            player.RenderPlayerOnOff(false);
            setPuzzleState();

            Player.Welmerio_PlayerCamera.Instance.GoToPosition(PillarCameraPosition);
            player.PComponents.Camera.SetDOFSettings(4.0f, 4.0f);
        }

        protected override void onUpdatePuzzle()
        {

            base.onUpdatePuzzle();

            // Counted only while no turn is running. During a turn it stays 0, so the check below
            // keeps calling rotateBlock to advance the turn.
            int correctBlocks = 0;

            if (dirRotation == rotDir.None && !finished)
            {
                // Counts matching blocks from index 0 and stops at the first mismatch, so the
                // count reaches Blocks.Length only if all blocks match. DeltaAngle wraps around,
                // e.g. 359.8 against 0 gives 0.2, which is inside the 0.5-degree tolerance.
                for (int i = 0; i < Blocks.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(Blocks[i].BlockGo.transform.localEulerAngles.y, Blocks[i].FinalLocalRotation.y)) < 0.5f)
                    {
                        correctBlocks++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (correctBlocks == Blocks.Length)
                {
                    Debug.Log("finisheeeed puzzzzlleee");
                    finished = true;
                }
            }

            if (correctBlocks != Blocks.Length)
            {
                rotateBlock();
            }

            // finished stays true, so the lock routine runs every frame, and after arrival its own
            // isOpen flag stops further work.
            if (finished)
            {
                openDoorLockAndFinishPuzzle();
            }
        }

        public override bool AddObject(Welmerio.Interaction.Welmerio_Object.Id id)
        {
            if (!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_PillarTellurium)))
            {
                return false;
            }

            switch (id)
            {
                case Welmerio.Interaction.Welmerio_Object.Id.Crank:
                    Crank.SetActive(true);
                    // Invoke finds the method by name and re-runs beforeStartPuzzle after half a
                    // second, now that the crank is in place.
                    Invoke("beforeStartPuzzle", 0.5f);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Also reached through finishPillarPUzzle. Hides the UI and crank now, shows the player
        /// 0.2 seconds later, and returns a collected crank to the inventory so it can be inserted
        /// again.
        /// </summary>
        protected override void beforeLeavePuzzle()
        {
            LeavePuzzle();
            disableGameObjects(PuzzleUI);

            StartCoroutine(waitToShowPlayer());

            Crank.SetActive(false);
            if (profileManager.CollectedObject(Welmerio.Interaction.Welmerio_Object.Id.Crank))
            {
                profileManager.SetObjectInventory(Welmerio.Interaction.Welmerio_Object.Id.Crank, true);
            }
        }

        IEnumerator waitToShowPlayer()
        {

            yield return new WaitForSeconds(0.2f);
            Player.Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);

            // A solved puzzle removes its UI and this component once the player is visible again.
            if (Solved)
            {
                Destroy(PuzzleUI);
                Destroy(this);
            }
        }


        void changeBarEnd()
        {
            isChangingBar = false;
        }

        void rotateBlock()
        {

            if (!isChangingBar && dirRotation == rotDir.None)
            {
                // Positive vertical input selects the previous index and negative input the next,
                // clamped to the array bounds. The cursor is repositioned on every idle frame,
                // even when the index is unchanged.
                if (rw_Player.GetAxis("Move Vertical") > 0.1f && currBlockIndex > 0)
                {
                    isChangingBar = true;
                    currBlockIndex--;
                    Invoke("changeBarEnd", 0.2f);
                }
                else if (rw_Player.GetAxis("Move Vertical") < -0.1f && currBlockIndex < Blocks.Length - 1)
                {
                    isChangingBar = true;
                    currBlockIndex++;
                    Invoke("changeBarEnd", 0.2f);
                }

                Vector3 newAnchor = UIItem.localPosition;
                newAnchor.y = ItemHeight[currBlockIndex];
                UIItem.localPosition = newAnchor;
            }

            // A turn starts only when none is running. CanInteract is cleared for its duration and
            // restored below when it ends, unless the puzzle is solved.
            if (rw_Player.GetAxis("Move Horizontal") > 0.2f && dirRotation == rotDir.None)
            {
                CanInteract = false;
                dirRotation = rotDir.RotRight;
                setNextRotations(1);
            }
            else if (rw_Player.GetAxis("Move Horizontal") < -0.2f && dirRotation == rotDir.None)
            {
                CanInteract = false;
                dirRotation = rotDir.RotLeft;
                setNextRotations(-1);
            }

            if (dirRotation != rotDir.None)
            {
                performRotation();
            }

            if (dirRotation == rotDir.None && !Solved)
            {
                CanInteract = true;
            }
        }


        void openDoorLockAndFinishPuzzle()
        {

            Player.Welmerio_PlayerCamera.Instance.GoToPosition(MainDoorCamera);

            if (!isOpen)
            {
                // open door lock
                if (Mathf.Abs(MainDoorLock.position.x - OpenLockPosition.position.x) < 0.1)
                {
                    // Once close enough, the lock snaps exactly into place, the three-second wait
                    // starts once, and isOpen makes later frames only hold the camera.
                    MainDoorLock.position = OpenLockPosition.position;

                    StartCoroutine(WaitToFinish());

                    isOpen = true;
                }
                else
                {

                    float before = OpenLockPosition.position.x - MainDoorLock.position.x;
                    // Moves the lock along its parent's X at LockSpeed per second. If the sign of
                    // the world-X distance flips, the step overshot, so the lock snaps to the open
                    // position and the 0.1 check passes next frame.
                    MainDoorLock.localPosition += mainDoorLockDirection * Vector3.right * LockSpeed * Time.deltaTime;
                    if (Mathf.Sign(OpenLockPosition.position.x - MainDoorLock.position.x) != Mathf.Sign(before))
                        MainDoorLock.position = OpenLockPosition.position;
                    // The door gear turns about Z at twice rotSpeed while the lock slides.
                    MainDoorGear.rotation = Quaternion.Euler(0, 0, mainDoorGearDirection * (rotSpeed * 2) * Time.deltaTime) * MainDoorGear.rotation;
                }
            }
        }

        /// <summary>
        /// Turns the crank and gears by dir * rotSpeed degrees per second about world Y. (-1)^i
        /// alternates the sign by index: gear 0 turns with the crank, gear 1 against it, gear 2
        /// with it again.
        /// </summary>
        void rotateGears(int dir)
        {

            Crank.transform.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * Crank.transform.rotation;

            for (int i = 0; i < Gears.Length; i++)
            {
                float dirMultiply = Mathf.Pow(-1, i);
                Gears[i].rotation = Quaternion.Euler(0, dirMultiply * dir * rotSpeed * Time.deltaTime, 0) * Gears[i].rotation;
            }
        }

        /// <summary>
        /// Advances the selected block by at most rotSpeed degrees per frame-second, so a 45-degree
        /// turn at rotSpeed 90 takes about half a second. The gears turn only during a block turn.
        /// </summary>
        void performRotation()
        {

            int dir = 1;

            if (dirRotation == rotDir.RotLeft)
            {
                dir = -1;
            }

            if (hasGears)
            {
                rotateGears(dir);
            }

            Transform puzzleTransform = Blocks[currBlockIndex].BlockGo.transform;
            puzzleTransform.localRotation = Quaternion.RotateTowards(puzzleTransform.localRotation, nextDesiredRotation, rotSpeed * Time.deltaTime);

            float rot = Quaternion.Angle(puzzleTransform.localRotation, nextDesiredRotation);

            // Snaps to the exact target within 1 degree.
            if (Mathf.Abs(rot) < 1)
            {
                puzzleTransform.localRotation = nextDesiredRotation;
                dirRotation = rotDir.None;
            }
        }

        void setNextRotations(int dir)
        {

            // Target is the current rotation plus dir * 45 degrees about parent-space Y, so turns
            // accumulate from wherever the block stopped.
            initRotation = Blocks[currBlockIndex].BlockGo.transform.localRotation;
            nextDesiredRotation = Quaternion.Euler(0, dir * rotationAngle, 0) * initRotation;
        }

        void finishPillarPUzzle()
        {
            // Runs once, from WaitToFinish, three seconds after the lock reached its open
            // position.
            solvePuzzle();

            Welmerio_Puzzle_SwordDoor.Instance.TryOpenningDoor();

            beforeLeavePuzzle();

            CanInteract = false;
        }

        IEnumerator WaitToFinish()
        {
            yield return new WaitForSeconds(3);
            finishPillarPUzzle();
        }
    }
}
