/*
 * Defines a serializable block entry and a pillar puzzle in which the player turns stacked blocks
 * in 20-degree steps until each matches its target Y angle. setupPuzzle scrambles the blocks, and
 * the puzzle starts only once the crank has been placed through AddObject. Each puzzle frame,
 * rotateBlock reads input and animates the selected block (and optionally the crank and gears) via
 * setNextRotations and performRotation. Once no block is turning, it checks for the solution. When
 * every block matches, openDoorLockAndFinishPuzzle slides the door lock each frame, and
 * WaitToFinish solves the puzzle and leaves 3s after the lock arrives.
 */
using Welmerio.Player;
using Welmerio.Interaction;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.Puzzles
{
    /// <summary>
    /// One pillar block and the world Y angle it must reach; only FinalRotation.y is checked.
    /// </summary>
    [global::System.Serializable]
    public class PillarBlocksC
    {
        public GameObject BlockGo;
        public Vector3 FinalRotation;
    }

    public class Welmerio_Puzzle_PillarCrimson : Welmerio_Puzzle
    {
        #region Variables
        #region Unity Variables
        public PillarBlocksC[] Blocks;
        public Transform PillarCameraPosition;
        public GameObject Crank;
        public Transform[] Gears;
        public Transform MainDoorGear;
        public Transform MainDoorLock;
        public Transform MainDoorCamera;
        public Transform OpenLockPosition;
        /// <summary>
        /// Lock slide speed in units per second along the lock's parent X axis.
        /// </summary>
        public float LockSpeed;
        /// <summary>
        /// Degrees per second shared by block turns, the crank, the side gears and the door gear.
        /// </summary>
        public float rotSpeed;
        /// <summary>
        /// When false, only the block turns, and the crank and Gears stay still.
        /// </summary>
        public bool hasGears;
        #endregion
        #region Private Variables
        private enum rotDir
        {
            None,
            RotRight,
            RotLeft
        }
        /// <summary>
        /// Size of one turn step in degrees, also used as the unit of the random scramble.
        /// </summary>
        private float rotationAngle = 20f;
        /// <summary>
        /// Selected block. UI-ACCEPT cycles it and wraps from the last block back to 0.
        /// </summary>
        private int currBlockIndex = 0;
        private Quaternion nextDesiredRotation;
        private Quaternion initRotation;
        /// <summary>
        /// None means no turn is animating. While a turn runs, new turn and select input is
        /// ignored.
        /// </summary>
        private rotDir dirRotation = rotDir.None;
        /// <summary>
        /// Keeps WaitToFinish from starting more than once while the finish branch runs every
        /// frame.
        /// </summary>
        private bool finishStarted = false;
        #endregion
        #endregion

        #region Private Functions
        protected override void setupPuzzle()
        {
            // A solved pillar only needs its lock in the open position. Destroying this component
            // (not its GameObject) stops all further puzzle logic.
            if(Solved)
            {
                MainDoorLock.position = OpenLockPosition.position;
				Destroy(this);
				return;
            }
            this.Crank.SetActive(false);
            for (int i = 0; i < Blocks.Length; i++)
            {
                // Random.Range with int arguments excludes 17, so each block gains 2 to 16 steps.
                // For example, 5 steps add 100 degrees, and every block ends 40 to 320 degrees
                // from where it started.
                int randomRot = UnityEngine.Random.Range(2,17);
                float x = Blocks[i].BlockGo.transform.localEulerAngles.x;
                float z = Blocks[i].BlockGo.transform.localEulerAngles.z;
                float y = Blocks[i].BlockGo.transform.localEulerAngles.y + (randomRot * rotationAngle);
                Blocks[i].BlockGo.transform.localEulerAngles = new Vector3(x,y,z); 
            }
        }

        protected override void beforeStartPuzzle()
        {
            // Without a collected crank the puzzle does not start. A crank still in the inventory
            // opens the inventory instead; the normal start runs only once the crank is no longer
            // listed there.
            if (!profileManager.CollectedObject(Welmerio_Object.Id.Crank))
                return;

            if (profileManager.IsObjectAtInventory(Welmerio_Object.Id.Crank))
            {
                IGUI.Welmerio_Inventory.Instance.ShowInventory();
            }
            else
            {
                base.beforeStartPuzzle();
            }
        }

        protected override void onStartPuzzle()
        {
            // The player model is hidden for the close pillar camera and shown again by
            // waitToShowPlayer on leave.
            player.RenderPlayerOnOff(false);

            setPuzzleState();
            Welmerio_PlayerCamera.Instance.GoToPosition(PillarCameraPosition,0f);
            player.PComponents.Camera.SetDOFSettings(4f, 4f);
        }

        protected override void onUpdatePuzzle()
        {
            rotateBlock();
            base.onUpdatePuzzle();
        }

        public override bool AddObject(Welmerio_Object.Id id)
        {
            if (!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_PillarCrimson)))
                return false;

            // Only the crank is accepted, and only when the player's active puzzle is this type;
            // accepting it shows the crank model.
            if (id == Welmerio_Object.Id.Crank)
            {
                this.Crank.SetActive(true);
                return true;
            }
            return false;
        }

        protected override void beforeLeavePuzzle()
        {
            this.LeavePuzzle();
            this.StartCoroutine(this.waitToShowPlayer());
            // The crank is hidden and put back into the inventory, so each new attempt requires
            // placing it again.
            Crank.SetActive(false);
            if(profileManager.CollectedObject(Welmerio_Object.Id.Crank))
                profileManager.SetObjectInventory(Welmerio_Object.Id.Crank,true);
        }

        global::System.Collections.IEnumerator waitToShowPlayer()
        {
            yield return new WaitForSeconds(0.2f);
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
            // A solved puzzle removes this component only after the player is visible again.
            if(Solved)
                Destroy(this);
        }
        #endregion

        #region Private Methods
        void rotateBlock()
        {
            var inputState = Welmerio_SystemManager.Instance.GetInputState();

            // Selection changes only while no block is turning. Example with 3 blocks: index 2
            // wraps to 0.
            if (this.rw_Player.GetButtonDown("UI-ACCEPT") && this.dirRotation == rotDir.None)
            {
                if (currBlockIndex == Blocks.Length - 1)
                    currBlockIndex = 0;
                else
                    currBlockIndex++;
            }

            // Joystick turns need a fresh UI-NEXT or UI-PREV press for each step.
            if (inputState == Welmerio_SystemManager.InputState.Joystick)
            {
                if (this.rw_Player.GetButtonDown("UI-NEXT") && this.dirRotation == rotDir.None)
                {
                    CanInteract = false;
                    this.dirRotation = rotDir.RotRight;
                    setNextRotations(1);
                }
                else if (this.rw_Player.GetButtonDown("UI-PREV") && this.dirRotation == rotDir.None)
                {
                    CanInteract = false;
                    this.dirRotation = rotDir.RotLeft;
                    setNextRotations(-1);
                }
            }
            else
            {
                // Without a joystick, the axis is read every frame rather than as a press. Holding
                // a direction therefore starts a new 20-degree step as soon as the previous one
                // snaps into place.
                if (this.rw_Player.GetAxis ("Move Horizontal") > .1f && this.dirRotation == rotDir.None) 
                {
                    CanInteract = false;
                    this.dirRotation = rotDir.RotRight;
                    setNextRotations (1);
                }
                else if (this.rw_Player.GetAxis ("Move Horizontal") < -.1f && this.dirRotation == rotDir.None) 
                {
                    CanInteract = false;
                    this.dirRotation = rotDir.RotLeft;
                    setNextRotations (-1);
                }
            }

            if (this.dirRotation != rotDir.None)
            {
                performRotation();
            }
            // The check runs only between steps and stops at the first block more than 0.5 degrees
            // off. DeltaAngle treats 359.8 and a target of 0 as 0.2 apart, so such a block counts
            // as matched.
            int count = 0;
            if (this.dirRotation == rotDir.None)
            {
                for (int i = 0; i < Blocks.Length; i++)
                {
                    if (Mathf.Abs(Mathf.DeltaAngle(Blocks[i].BlockGo.transform.eulerAngles.y, Blocks[i].FinalRotation.y)) < .5f)
                        count++;
                    else
                        break;
                }
                if(count == Blocks.Length)
                {
                    Debug.Log("finisheeeed puzzzzlleee");
                    // While all blocks stay matched, this call repeats every puzzle frame, which
                    // is what animates the lock.
                    openDoorLockAndFinishPuzzle(1);
                }
            }
        }

        void openDoorLockAndFinishPuzzle(int dir)
        {
            Welmerio_PlayerCamera.Instance.GoToPosition(MainDoorCamera);
            // The lock counts as open once it is within 0.1 units on world X. It snaps there and
            // finishes after 3s. This branch can run on several frames, but WaitToFinish starts
            // only once.
            if(Mathf.Abs(MainDoorLock.position.x - OpenLockPosition.position.x) < .1)
            {
                MainDoorLock.position = OpenLockPosition.position;
                if (!finishStarted)
                {
                    finishStarted = true;
                    StartCoroutine(WaitToFinish());
                }
            }
            else
            {
                // If one frame's step carries the lock past the target, the sign of the remaining
                // X distance flips and the lock snaps onto the target. Example: 0.15 remaining and
                // a 0.2 step leave -0.05, so it snaps.
                float before = OpenLockPosition.position.x - MainDoorLock.position.x;
                MainDoorLock.localPosition += dir * Vector3.right * LockSpeed * Time.deltaTime;
                if (Mathf.Sign(OpenLockPosition.position.x - MainDoorLock.position.x) != Mathf.Sign(before))
                    MainDoorLock.position = OpenLockPosition.position;
                MainDoorGear.rotation = Quaternion.Euler(0,0,-dir * rotSpeed * Time.deltaTime) * MainDoorGear.rotation;
            }

        }
        void rotateGears(int dir)
        {
            Crank.transform.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * Crank.transform.rotation;
            
            for (int i = 0; i < Gears.Length; i++)
            {
                // Pow(-1, i) alternates +1 and -1, so gear 0 turns with the crank, gear 1 against
                // it, gear 2 with it again.
                float sign = Mathf.Pow(-1, i);
                Gears[i].rotation = Quaternion.Euler(0,sign * dir * rotSpeed * Time.deltaTime,0) * Gears[i].rotation;
            }
        }
        void performRotation()
        {
            int dir = 1;
            if (this.dirRotation == rotDir.RotLeft)
                dir = -1;

            if(hasGears)
                rotateGears(dir);

            Transform next = Blocks[currBlockIndex].BlockGo.transform;
            // The turn is applied in world space about Y at rotSpeed degrees per second.
            next.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * next.rotation;

            // Euler Y wraps at 360, so the remaining angle is measured the short way round in the
            // turning direction. The loop keeps turning until it is within 1 degree or past the
            // target, and the block then snaps exactly onto the target.
            float y = Mathf.DeltaAngle(next.eulerAngles.y, nextDesiredRotation.eulerAngles.y) * dir;
            // Example with dir 1 and a target of 40: reaching 39.5 gives 0.5 and snaps, and
            // overshooting to 41 gives -1, which also snaps.
            if (y < 1f)
            {
                next.rotation = nextDesiredRotation;
                this.dirRotation = rotDir.None;
            }
        }

        void setNextRotations(int dir)
        {
            // The target is captured once per step, one rotationAngle step from the block's
            // rotation at the moment of input, and performRotation compares against it every
            // frame.
            initRotation = Blocks[currBlockIndex].BlockGo.transform.rotation;
            this.nextDesiredRotation = Quaternion.Euler(0, (dir * rotationAngle), 0) * initRotation;
        }

        /// <summary>
        /// Asks the sword door to try opening, leaves through beforeLeavePuzzle, and leaves
        /// interaction off afterwards.
        /// </summary>
        void finishPillarPUzzle()
        {
            solvePuzzle();
            Welmerio_Puzzle_SwordDoor.Instance.TryOpenningDoor();
            beforeLeavePuzzle();
            CanInteract = false;
        }
        #endregion
        /// <summary>
        /// Holds the door camera on the opened lock for 3s before the puzzle finishes.
        /// </summary>
        global::System.Collections.IEnumerator WaitToFinish()
        {
            yield return new WaitForSeconds(3f);
            solvePuzzle();
            finishPillarPUzzle();
        }
    }
}
