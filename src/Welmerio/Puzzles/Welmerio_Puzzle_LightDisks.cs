/*
 * Runs a three-disk light puzzle: the player places up to two collected disks, then cycles the
 * selection among visible disks with the accept button and turns the selected disk in fixed steps
 * with the horizontal axis. If a collected disk is still carried, beforeStartPuzzle opens the
 * inventory; otherwise it frames the camera, and onStartPuzzle selects disk 3 and enables input.
 * Each onUpdatePuzzle call then either switches disk or drives rotateDisk. rotateDisk,
 * rotateCurrDisk, LerpRotation and getFinalRotation share direction, currentLerpTime and the
 * start/end quaternions, so only one turn runs at a time. When all three disks rest near their
 * target angles the puzzle is solved, the glyph is presented and the component destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_LightDisks : Welmerio_Puzzle
    {
        #region Interface
        public enum Disk : int
        {
            D1 = 0,
            D2 = 1,
            D3 = 2,
        }
        #endregion

        #region Local Var
        /// <summary>
        /// direction doubles as a busy flag: while it is not None a turn is in progress, so new
        /// axis input and disk switching are ignored.
        /// </summary>
        private enum RotDir : int
        {
            None = 0,
            Left = 1,
            Right = 2,
        }
        #endregion

        #region Light
        [Space]
        [Header("Light")]
        public Light ProjectorLight;
        #endregion

        #region Main Disks
        [Header("Puzzle Disks")]
        public Transform Disk1;
        public Transform Disk2;
        public Transform Disk3;
        /// <summary>
        /// Public, but onStartPuzzle and startDiskPuzlle both reset it to D3, so an inspector value
        /// does not survive the start.
        /// </summary>
        public Disk SelectedDisk;
        #endregion

        #region Selected UI
        /// <summary>
        /// The four images of a disk are always toggled together; each selection step disables all
        /// twelve, then enables the set of the disk just chosen.
        /// </summary>
        [Header("Selection UI")]
        public GameObject SelectionCanvas;
        //disk 1
        public Image SelectionOne;
        public Image SelectionOneE;
        public Image SelectionOneL;
        public Image SelectionOneR;
        //disk 2
        public Image SelectionTwo;
        public Image SelectionTwoE;
        public Image SelectionTwoL;
        public Image SelectionTwoR;
        //disk 3
        public Image SelectionThree;
        public Image SelectionThreeE;
        public Image SelectionThreeL;
        public Image SelectionThreeR;
        /// <summary>
        /// Camera target passed to GoToPosition when the puzzle opens with no disk left to place.
        /// </summary>
        public Transform CameraPosition;
        #endregion

        #region Complementary Stuff

        [Header("Glyph Reward")]
        public Welmerio.Mistic.Welmerio_Glyph_Unlocker Glyph;

        #endregion

        #region Private Stuff

        /// <summary>
        /// Gates all puzzle input in onUpdatePuzzle; set in onStartPuzzle, cleared in
        /// beforeLeavePuzzle.
        /// </summary>
        private bool _canIteract;
        /// <summary>
        /// True only when the disk was collected and is no longer in the inventory, meaning it has
        /// been placed; recomputed by checkActiveDisks.
        /// </summary>
        private bool _isDisk2Active;
        private bool _isDisk1Active;

        #endregion

        #region Check Rotation

        [Header("Check Rotation")]
        public float RotationSpeed  = 65f;
        /// <summary>
        /// Degrees per turn; with 20, a right input turns the selected disk +20° and a left input
        /// −20° about the world X axis.
        /// </summary>
        public float RotationAngle  = 20f;

        /// <summary>
        /// Seconds into the current turn, shared by all disks; reset to 0 only when a turn finishes
        /// in rotateCurrDisk.
        /// </summary>
        private float currentLerpTime;

        /// <summary>
        /// Start and end of the current turn, captured once by getFinalRotation so the lerp runs
        /// between fixed endpoints rather than from the moving rotation.
        /// </summary>
        private Quaternion initRotation;
        private Quaternion finalRotation;
        private RotDir direction;

        #endregion

        #region Final Rotation

        [Header("Final Rotation")]
        public float Disk1FinalRotation = 270.8f;
        public float Disk2FinalRotation = 270.66f;
        public float Disk3FinalRotation = 275.4f;
        /// <summary>
        /// Duration of one turn in seconds; private, so not set from the inspector.
        /// </summary>
        private float diskRotatingTime = 1.25f;

        #endregion

        #region Setup

        /// <summary>
        /// Puts the scene in its resting state: every selection image and the canvas hidden, placed
        /// disks shown, and the projector lit only while unsolved.
        /// </summary>
        protected override void setupPuzzle()
        {
            //disable things
            SelectionOne.enabled = false;
            SelectionOneE.enabled = false;
            SelectionOneL.enabled = false;
            SelectionOneR.enabled = false;
            SelectionTwo.enabled = false;
            SelectionTwoE.enabled = false;
            SelectionTwoL.enabled = false;
            SelectionTwoR.enabled = false;
            SelectionThree.enabled = false;
            SelectionThreeE.enabled = false;
            SelectionThreeL.enabled = false;
            SelectionThreeR.enabled = false;
            SelectionCanvas.SetActive(false);
            checkActiveDisks();
            //check if the puzzle is solved
            if (!Solved)
            {
                ProjectorLight.enabled = true;
            }
            else
            {
                ProjectorLight.enabled = false;
            }
        }

        protected override void beforeStartPuzzle()
        {
            if (!Solved)
            {
                ProjectorLight.enabled = true;
            }
            else
            {
                ProjectorLight.enabled = false;
            }
            SelectionCanvas.SetActive(false);
            bool doneSpeaking = false;
            // A disk that was collected but is still carried must be placed first: the inventory
            // opens and the method returns before the camera moves or base.beforeStartPuzzle runs.
            if (profileManager.CollectedObject(Interaction.Welmerio_Object.Id.LightDisc2))
            {
                if (profileManager.IsObjectAtInventory(Interaction.Welmerio_Object.Id.LightDisc2))
                {
                    IGUI.Welmerio_Inventory.Instance.ShowInventory();
                    return;
                }
                else
                {
                    // The disk is already placed, so the pondering voice line below is skipped.
                    doneSpeaking = true;
                }
            }
            if (profileManager.CollectedObject(Interaction.Welmerio_Object.Id.LightDisc1))
            {
                if (profileManager.IsObjectAtInventory(Interaction.Welmerio_Object.Id.LightDisc1))
                {
                    IGUI.Welmerio_Inventory.Instance.ShowInventory();
                    return;
                }
                else
                {
                    doneSpeaking = true;
                }
            }

            SelectionCanvas.SetActive(true);
            setPuzzleState();
            Player.Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition);
            player.PComponents.Camera.SetDOFSettings(2.0f, 15.0f);

            //play sound
            if (!doneSpeaking && !playedSFX)
            {
                // playedSFX limits the voice line to the first entry made with no disk placed.
                playedSFX = true;
                AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio.Player.Welmerio_PlayerControl.Instance.gameObject);
            }

            base.beforeStartPuzzle();
        }

        protected override void onStartPuzzle()
        {
            //enable projector
            ProjectorLight.enabled = true;
            //start the puzzle with disk 3
            SelectedDisk = Disk.D3;
            startDiskPuzlle();
            _canIteract = true;
            SelectionCanvas.SetActive(true);

        }

        #endregion

        #region Leaving

        /// <summary>
        /// Disables input and hides the canvas and disk 3's selection images before leaving; the
        /// projector is left on.
        /// </summary>
        protected override void beforeLeavePuzzle()
        {
            _canIteract = false;
            SelectionCanvas.SetActive(false);
            SelectionThree.enabled = false;
            SelectionThreeE.enabled = false;
            SelectionThreeL.enabled = false;
            SelectionThreeR.enabled = false;
            LeavePuzzle();
            ProjectorLight.enabled = true;
        }

        #endregion

        #region Update

        protected override void onUpdatePuzzle()
        {
            //inputs
            if (_canIteract && !Solved)
            {
                if (!ProjectorLight.enabled)
                {
                    ProjectorLight.enabled = true;
                }
                // Checked before rotateDisk and only when no turn is running, so a switch never
                // interrupts a half-finished turn; the early return also skips base.onUpdatePuzzle
                // for that frame.
                if (rw_Player.GetButtonDown("UI-ACCEPT") && direction == RotDir.None)
                {
                    changeDisk();
                    return;
                }
                rotateDisk();
            }
            base.onUpdatePuzzle();
        }

        #endregion

        #region Add objects

        /// <summary>
        /// Accepts only the two light disks, and only when checkPlayerPuzzleObject passes for this
        /// puzzle type; returns true after placing one, false for any other id or a failed check.
        /// </summary>
        public override bool AddObject(Interaction.Welmerio_Object.Id id)
        {
            if (checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_LightDisks)))
            {
                if (id == Interaction.Welmerio_Object.Id.LightDisc2 || id == Interaction.Welmerio_Object.Id.LightDisc1)
                {
                    putDisk(id);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Puzzle Handler

        /// <summary>
        /// Always begins with disk 3, which checkActiveDisks never hides, so a selection exists
        /// even before any disk is placed.
        /// </summary>
        void startDiskPuzlle()
        {
            setPuzzleState();
            //disable things
            SelectedDisk = Disk.D3;
            SelectionOne.enabled = false;
            SelectionOneE.enabled = false;
            SelectionOneL.enabled = false;
            SelectionOneR.enabled = false;
            SelectionTwo.enabled = false;
            SelectionTwoE.enabled = false;
            SelectionTwoL.enabled = false;
            SelectionTwoR.enabled = false;
            SelectionThree.enabled = true;
            SelectionThreeE.enabled = true;
            SelectionThreeL.enabled = true;
            SelectionThreeR.enabled = true;
        }

        /// <summary>
        /// Runs once per frame while input is enabled, in three phases: start a turn from the
        /// horizontal axis (dead zone ±0.1), advance the running turn, and test the solution when
        /// idle. Starting a turn returns at once, so the first lerp step happens next frame.
        /// </summary>
        private void rotateDisk()
        {
            if(direction == RotDir.None)
            {
                if (rw_Player.GetAxis("Move Horizontal") > 0.1f)
                {
                    CanInteract = false;
                    direction = RotDir.Right;
                    getFinalRotation(1);
                    AkSoundEngine.PostEvent("play_sx_int_shadowpuzzle_rotate", currentGO);
                    return;
                }
                else if (rw_Player.GetAxis("Move Horizontal") < -0.1f)
                {
                    direction = RotDir.Left;
                    CanInteract = false;
                    getFinalRotation(-1);
                    AkSoundEngine.PostEvent("play_sx_int_shadowpuzzle_rotate", currentGO);
                    return;
                }
            }

            // This step can end the turn by resetting direction, in which case the solve check
            // below runs in the same frame.
            if(direction != RotDir.None)
            {
                switch (SelectedDisk)
                {
                    case Disk.D1:
                        {
                            rotateCurrDisk(ref Disk1);
                        }
                        break;
                    case Disk.D2:
                        {
                            rotateCurrDisk(ref Disk2);
                        }
                        break;
                    case Disk.D3:
                        {
                            rotateCurrDisk(ref Disk3);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Counts disks within 2 degrees of their target eulerAngles.x; rotations > 2 needs all
            // three. Example: Disk1 at 271.5, Disk2 at 270.0 and Disk3 at 276.9 differ by 0.7,
            // 0.66 and 1.5, so the count is 3 and the puzzle solves. All three transforms are
            // tested whether their GameObjects are active or not.
            if (direction == RotDir.None)
            {
                int rotations = 0;
                if (Mathf.Abs(Disk3.eulerAngles.x - Disk3FinalRotation) < 2f)
                {
                    rotations++;
                }
                if (Mathf.Abs(Disk2.eulerAngles.x - Disk2FinalRotation) < 2f)
                {
                    rotations++;
                }
                if (Mathf.Abs(Disk1.eulerAngles.x - Disk1FinalRotation) < 2f)
                {
                    rotations++;
                }
                if (rotations > 2)
                {
                    solvePuzzle();
                    finishDiskPUzzle();
                    AkSoundEngine.PostEvent("play_mx_generic_sti_solve_puzzle", currentGO);
                }
            }
        }

        /// <summary>
        /// Advances the selected disk one lerp step; once within 1 degree of the target it snaps
        /// exactly there, so the next turn starts from an exact angle, then clears direction and
        /// the timer, stops the loop sound and sets CanInteract back.
        /// </summary>
        private void rotateCurrDisk(ref Transform disk)
        {
            LerpRotation(ref disk, ref initRotation, ref finalRotation, diskRotatingTime);
            float rotTest = Quaternion.Angle(disk.rotation, finalRotation);
            if (rotTest < 1f)
            {
                disk.rotation = finalRotation;
                direction = RotDir.None;
                AkSoundEngine.PostEvent("stop_sx_int_shadowpuzzle_rotate", currentGO);
                CanInteract = true;
                currentLerpTime = 0;
            }
        }

        //smoothed lerp step, called every frame
        void LerpRotation(ref Transform disk, ref Quaternion start, ref Quaternion end, float time)
        {
            //update the timer
            currentLerpTime += Time.deltaTime;
            // Clamping keeps the percentage at most 1, so the disk never overshoots; at 1 the
            // rotation equals end, which guarantees rotateCurrDisk's 1-degree test ends the turn.
            if (currentLerpTime > time)
            {
                currentLerpTime = time;
            }

            //calculate the lerp percentage
            float lerpPercentage = currentLerpTime / time;
            // Smootherstep 6t^5 − 15t^4 + 10t^3, with zero slope at both ends. With time 1.25 s,
            // after 0.3125 s t = 0.25 gives about 0.104; after 0.625 s t = 0.5 gives 0.5.
            lerpPercentage = lerpPercentage * lerpPercentage * lerpPercentage * (lerpPercentage * (6f * lerpPercentage - 15f) + 10f);

            //lerp the rotation
            disk.rotation = Quaternion.Lerp(start, end, lerpPercentage);
        }

        /// <summary>
        /// Records the turn's endpoints for the selected disk. Pre-multiplying by
        /// Quaternion.Euler(direction * RotationAngle, 0, 0) rotates about the world X axis, not
        /// the disk's local one; with RotationAngle 20 and direction −1 the target is the current
        /// rotation turned −20°. The parameter shadows the direction field.
        /// </summary>
        void getFinalRotation(int direction)
        {
            switch (SelectedDisk)
            {
                case Disk.D1:
                    initRotation = Disk1.rotation;
                    finalRotation = Quaternion.Euler(direction * RotationAngle, 0, 0) * Disk1.rotation;
                    break;
                case Disk.D2:
                    initRotation = Disk2.rotation;
                    finalRotation = Quaternion.Euler(direction * RotationAngle, 0, 0) * Disk2.rotation;
                    break;
                case Disk.D3:
                    initRotation = Disk3.rotation;
                    finalRotation = Quaternion.Euler(direction * RotationAngle, 0, 0) * Disk3.rotation;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uncollected or still-carried disks are hidden. Disk3 is left untouched here and stays
        /// available in every case.
        /// </summary>
        void checkActiveDisks()
        {
            if (profileManager.CollectedObject(Interaction.Welmerio_Object.Id.LightDisc2))
            {
                if (profileManager.IsObjectAtInventory(Interaction.Welmerio_Object.Id.LightDisc2))
                {
                    _isDisk2Active = false;
                }
                else
                {
                    _isDisk2Active = true;
                }
            }
            else
            {
                _isDisk2Active = false;
            }
            if (profileManager.CollectedObject(Interaction.Welmerio_Object.Id.LightDisc1))
            {
                if (profileManager.IsObjectAtInventory(Interaction.Welmerio_Object.Id.LightDisc1))
                {
                    _isDisk1Active = false;
                }
                else
                {
                    _isDisk1Active = true;
                }
            }
            else
            {
                _isDisk1Active = false;
            }
            //enable discs
            if (_isDisk1Active)
            {
                Disk1.gameObject.SetActive(true);
            }
            else
            {
                Disk1.gameObject.SetActive(false);
            }
            if (_isDisk2Active)
            {
                Disk2.gameObject.SetActive(true);
            }
            else
            {
                Disk2.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Cycles the selection through active disks in the order D3 → D1 → D2 → D3, skipping
        /// inactive ones; from D1 it falls back to D3 when D2 is inactive. The flags are refreshed
        /// first so a disk placed since the last check is included.
        /// </summary>
        void changeDisk()
        {
            checkActiveDisks();
            //disable things
            SelectionOne.enabled = false;
            SelectionOneE.enabled = false;
            SelectionOneL.enabled = false;
            SelectionOneR.enabled = false;
            SelectionTwo.enabled = false;
            SelectionTwoE.enabled = false;
            SelectionTwoL.enabled = false;
            SelectionTwoR.enabled = false;
            SelectionThree.enabled = false;
            SelectionThreeE.enabled = false;
            SelectionThreeL.enabled = false;
            SelectionThreeR.enabled = false;
            //set to next active disk
            if (SelectedDisk == Disk.D1)
            {
                if (_isDisk2Active)
                {
                    SelectedDisk = Disk.D2;
                    SelectionTwo.enabled = true;
                    SelectionTwoE.enabled = true;
                    SelectionTwoL.enabled = true;
                    SelectionTwoR.enabled = true;
                    return;
                }
                SelectedDisk = Disk.D3;
                SelectionThree.enabled = true;
                SelectionThreeE.enabled = true;
                SelectionThreeL.enabled = true;
                SelectionThreeR.enabled = true;
            }
            else if(SelectedDisk == Disk.D2)
            {
                SelectedDisk = Disk.D3;
                SelectionThree.enabled = true;
                SelectionThreeE.enabled = true;
                SelectionThreeL.enabled = true;
                SelectionThreeR.enabled = true;
            }
            else if (SelectedDisk == Disk.D3)
            {
                if (_isDisk1Active)
                {
                    SelectedDisk = Disk.D1;
                    SelectionOne.enabled = true;
                    SelectionOneE.enabled = true;
                    SelectionOneL.enabled = true;
                    SelectionOneR.enabled = true;
                    return;
                }
                if (_isDisk2Active)
                {
                    SelectedDisk = Disk.D2;
                    SelectionTwo.enabled = true;
                    SelectionTwoE.enabled = true;
                    SelectionTwoL.enabled = true;
                    SelectionTwoR.enabled = true;
                    return;
                }
                SelectedDisk = Disk.D3;
                SelectionThree.enabled = true;
                SelectionThreeE.enabled = true;
                SelectionThreeL.enabled = true;
                SelectionThreeR.enabled = true;
            }
            AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
        }

        /// <summary>
        /// Shows the placed disk at once; after 0.65 s addDiskDelayed re-reads the active flags and
        /// restarts the puzzle.
        /// </summary>
        private void putDisk(Interaction.Welmerio_Object.Id obj)
        {
            if (obj == Interaction.Welmerio_Object.Id.LightDisc2)
            {
                Disk2.gameObject.SetActive(true);
            }
            if (obj == Interaction.Welmerio_Object.Id.LightDisc1)
            {
                Disk1.gameObject.SetActive(true);
            }
            StartCoroutine(addDiskDelayed());
            AkSoundEngine.PostEvent("play_sx_int_shadowpuzzle_object_place", currentGO);
        }

        /// <summary>
        /// Hides every selection image and hands the rest of the ending to waitToStartGlyph.
        /// </summary>
        void finishDiskPUzzle()
        {
            SelectionOne.enabled = false;
            SelectionOneE.enabled = false;
            SelectionOneL.enabled = false;
            SelectionOneR.enabled = false;
            SelectionTwo.enabled = false;
            SelectionTwoE.enabled = false;
            SelectionTwoL.enabled = false;
            SelectionTwoR.enabled = false;
            SelectionThree.enabled = false;
            SelectionThreeE.enabled = false;
            SelectionThreeL.enabled = false;
            SelectionThreeR.enabled = false;
            StartCoroutine(waitToStartGlyph());
        }

        #endregion

        #region Delayed Events

        IEnumerator addDiskDelayed()
        {
            yield return new WaitForSeconds(0.65f);
            checkActiveDisks();
            StartPuzzle();
        }

        /// <summary>
        /// Ending sequence: the glyph after 0.5 s (skipped if none is assigned), then 1 s later the
        /// voice line with a 1.5 s subtitle, leaving the puzzle, blocking new puzzle starts and
        /// clearing the player's puzzle, and finally destroying this component 3 s later.
        /// </summary>
        IEnumerator waitToStartGlyph()
        {
            yield return new WaitForSeconds(0.5f);
            if (Glyph != null)
            {
                Glyph.PresentGlyph();
            }
            yield return new WaitForSeconds(1f);
            AkSoundEngine.PostEvent("play_vx_alex_wild_what", Player.Welmerio_PlayerControl.Instance.gameObject);
            IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.wild_what_01, 1.5f);
            beforeLeavePuzzle();
            player.PStates.CanStartPuzzle = false;
            player.PActions.SetPuzzle(null);
            Destroy(this, 3f);
        }
        #endregion
    }
}
