/*
 * Runs a pillar puzzle in which the selected block turns 20 degrees at a time on input until each
 * block reaches its target Y angle, and then the door lock slides open. setupPuzzle scrambles the
 * blocks unless the puzzle is already solved. The crank's state moves between the inventory and
 * the pillar through beforeStartPuzzle, AddObject and beforeLeavePuzzle. Each update, rotateBlock
 * handles selection and step input, and performRotation eases the block toward the target computed
 * by setNextRotations. Once all blocks are aligned, openDoorLockAndFinishPuzzle moves the lock,
 * and WaitToFinish is guarded by isFinishing.
 */
using System.Collections;
using System.Collections.Generic;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;
using UnityEngine.Events;

namespace Welmerio.Puzzles{
  public class Welmerio_Puzzle_PillarMoonChild : Welmerio_Puzzle {

    enum rotDir {
      None,
      RotRight,
      RotLeft
    }

    /// <summary>
    /// Size in degrees of one scramble step or one turn step.
    /// </summary>
    float rotationAngle = 20f;
    public PillarBlocksG[] Blocks;
    public Transform PillarCameraPosition;
    public GameObject Crank;
    public Transform[] Gears;
    public Transform MainDoorGear;
    public Transform MainDoorLock;
    public Transform MainDoorCamera;
    public Transform OpenLockPosition;
    public float LockSpeed;
    public float rotSpeed;
    public bool hasGears;
    /// <summary>
    /// Selected block, cycled by the accept button.
    /// </summary>
    int currBlockIndex = 0;
    Quaternion nextDesiredRotation;
    Quaternion initRotation;

    rotDir dirRotation;
    /// <summary>
    /// Guards against starting WaitToFinish more than once.
    /// </summary>
    bool isFinishing;

    #region Gameloop
    /// <summary>
    /// Sets Initial Stage on Puzzle
    /// </summary>
    protected override void setupPuzzle() {
      // When the puzzle is already solved, the lock is placed open and this component is destroyed
      // before any scrambling.
      if(Solved){
        MainDoorLock.position = OpenLockPosition.position;
        Destroy(this);
        return;
      }
      Crank.SetActive(false);
      for (int i = 0; i < Blocks.Length; i++)
      {
        // Adds between 2 and 16 steps to the local Y angle, because the integer upper bound is
        // exclusive. For example, 9 adds 180 degrees.
        int randRotation = Random.Range(2, 17);
        var currRotX = Blocks[i].BlockGo.transform.localEulerAngles.x;
        var currRotZ = Blocks[i].BlockGo.transform.localEulerAngles.z;
        var currRotY = Blocks[i].BlockGo.transform.localEulerAngles.y + (randRotation * rotationAngle);
        Blocks[i].BlockGo.transform.localEulerAngles = new Vector3(currRotX, currRotY, currRotZ);
      }
    }

    /// <summary>
    /// Before Starts Puzzle (Used for Showing inventory in case you find a hide object )
    /// </summary>
    protected override void beforeStartPuzzle() {
      // Nothing happens without a collected crank. A crank still in the inventory opens the
      // inventory view instead of starting.
      if(!profileManager.CollectedObject(Welmerio_Object.Id.Crank)) return;

      if(profileManager.IsObjectAtInventory(Welmerio_Object.Id.Crank)){
        Welmerio_Inventory.Instance.ShowInventory();
        return;
      }

      base.beforeStartPuzzle();
    }

    /// <summary>
    /// Starts Puzzle
    /// </summary>
    protected override void onStartPuzzle() {
      player.RenderPlayerOnOff(false);
      setPuzzleState();
      Welmerio_PlayerCamera.Instance.GoToPosition(PillarCameraPosition); //Moves Player Camera
      player.PComponents.Camera.SetDOFSettings(4f, 4f);
    }

    /// <summary>
    /// Updates Puzzle
    /// </summary>
    protected override void onUpdatePuzzle() {
      rotateBlock();
      base.onUpdatePuzzle();
    }

    /// <summary>
    /// Add An Object from Player to Puzzle
    /// </summary>
    /// <param name="id"> Object to add</param>
    /// <returns> Returns if Object was added to Puzzle</returns>
    public override bool AddObject(Welmerio_Object.Id id) {
      if(!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_PillarMoonChild))) return false;

      // Rejects every object but the crank. Accepting it makes the crank visible.
      if(id != Welmerio_Object.Id.Crank) return false;
      Crank.SetActive(true);   

      return true;
    }

    #endregion

    #region Stop Puzzle

    /// <summary>
    /// Before Leaving Puzzle
    /// </summary>
    protected override void beforeLeavePuzzle() {
      LeavePuzzle();
      StartCoroutine(waitToShowPlayer());
      Crank.SetActive(false);
      
      // Puts a collected crank back into the inventory, which the next beforeStartPuzzle relies
      // on.
      if(profileManager.CollectedObject(Welmerio_Object.Id.Crank)) {
        profileManager.SetObjectInventory(Welmerio_Object.Id.Crank, true);
      }

    }

    /// <summary>
    /// Shows Player
    /// </summary>
    IEnumerator waitToShowPlayer() {
      // The player is shown after 0.2 seconds, and a solved puzzle then destroys this component.
      yield return new WaitForSeconds(.2f);
      Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
      if(Solved) {
        Destroy(this);
      }
    }

    #endregion

    /// <summary>
    /// Rotate Block
    /// </summary>
    void rotateBlock() {

      var currInputState = Welmerio_SystemManager.Instance.GetInputState();

      // Moves to the next block and wraps to 0 after the last. Selection is locked while a block
      // turns.
      if(rw_Player.GetButtonDown("UI-ACCEPT") && dirRotation == rotDir.None){
        if(currBlockIndex == Blocks.Length - 1) {
          currBlockIndex = 0;
        }
        else {
          currBlockIndex++;
        }
      }

      // Joystick input steps with the next and previous buttons. Otherwise a horizontal axis value
      // beyond plus or minus 0.1 starts a step, repeating while held.
      if(currInputState == Welmerio_SystemManager.InputState.Joystick) {
        if(rw_Player.GetButtonDown("UI-NEXT") && dirRotation == rotDir.None) {
          CanInteract = false;
          dirRotation = rotDir.RotRight;
          setNextRotations(1);
        }
        else if(rw_Player.GetButtonDown("UI-PREV") && dirRotation == rotDir.None) {
          CanInteract = false;
          dirRotation = rotDir.RotLeft;
          setNextRotations(-1);
        }
      }
      else {
        if(rw_Player.GetAxis("Move Horizontal") > .1f && dirRotation == rotDir.None) {
          CanInteract = false;
          dirRotation = rotDir.RotRight;
          setNextRotations(1);
        }
        else if(rw_Player.GetAxis("Move Horizontal") < -.1f && dirRotation == rotDir.None) {
          CanInteract = false;
          dirRotation = rotDir.RotLeft;
          setNextRotations(-1);
        }
      }

      if(dirRotation != rotDir.None) {
        performRotation();
      }

      // Counts blocks whose world Y is within 0.5 degrees of FinalRotation.y, starting from the
      // first and stopping at the first miss.
      var blocksRight = 0;
      if(dirRotation == rotDir.None) {
        for (int i = 0; i < Blocks.Length; i++) {
          if(Mathf.Abs(Mathf.DeltaAngle(Blocks[i].BlockGo.transform.eulerAngles.y, Blocks[i].FinalRotation.y)) < .5f) {
            blocksRight++;
          }
          else
            break;
        }
        // When every block is aligned, the lock keeps moving on each call until it reaches the
        // open position.
        if(blocksRight == Blocks.Length) {
          Debug.Log("finisheeeed puzzzzlleee");
          openDoorLockAndFinishPuzzle(-1);
          return;
        }
      }
    }

    /// <summary>
    /// Opens Door Lock and Finish Puzzle
    /// </summary>
    void openDoorLockAndFinishPuzzle(int dir) {
      Welmerio_PlayerCamera.Instance.GoToPosition(MainDoorCamera);
      // Once the X gap is under 0.1, the lock is snapped to the open position.
      if(Mathf.Abs(MainDoorLock.position.x - OpenLockPosition.position.x) < .1) {
        MainDoorLock.position = OpenLockPosition.position;
        if(!isFinishing) {
          isFinishing = true;
          StartCoroutine(WaitToFinish());
        }
      }
      else {
        // The sign of the X gap is recorded before moving. A flipped sign after the move means an
        // overshoot, so the lock is snapped to the target.
        float before = OpenLockPosition.position.x - MainDoorLock.position.x;
        MainDoorLock.localPosition += dir * Vector3.right * LockSpeed * Time.deltaTime;
        if(Mathf.Sign(OpenLockPosition.position.x - MainDoorLock.position.x) != Mathf.Sign(before))
          MainDoorLock.position = OpenLockPosition.position;
        // Turns the door gear about Z with the direction negated.
        MainDoorGear.rotation = Quaternion.Euler(0, 0, -dir * rotSpeed * Time.deltaTime) * MainDoorGear.rotation;
      }
    }

    /// <summary>
    /// Rotates All Gears on the Scene
    /// </summary>
    /// <param name="dir"> Direction to rotate</param>
    void rotateGears(int dir) {
      Crank.transform.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * Crank.transform.rotation;
      for (int i = 0; i < Gears.Length; i++){
        // Alternates +1 and -1 by index, so each gear turns opposite to the one before it.
        float gearInverse = Mathf.Pow(-1f, i);
        Gears[i].rotation = Quaternion.Euler(0f, gearInverse * dir * rotSpeed * Time.deltaTime, 0) * Gears[i].rotation;
      }
    }

    /// <summary>
    /// Rotates a Block
    /// </summary>
    void performRotation() {

      var dir = 1;

      if(dirRotation == rotDir.RotLeft){
        dir = -1;
      }

      if(hasGears) {
        rotateGears(dir);
      }

      Transform tr = Blocks[currBlockIndex].BlockGo.transform;
      // Turns no more than rotSpeed times deltaTime degrees per frame toward the target.
      tr.rotation = Quaternion.RotateTowards(tr.rotation, nextDesiredRotation, rotSpeed * Time.deltaTime);
      var angleDiff = Quaternion.Angle(tr.rotation, nextDesiredRotation);
      // Under 1 degree the turn ends exactly on target and dirRotation returns to None, which
      // re-enables input.
      if(Mathf.Abs(angleDiff) < 1f){
        tr.rotation = nextDesiredRotation;
        dirRotation = rotDir.None;
      }

    }

    /// <summary>
    /// Sets the Direction and Next Rotations
    /// </summary>
    /// <param name="dir"> Direction to where it's going to rotate</param>
    void setNextRotations(int dir){
      initRotation = Blocks[currBlockIndex].BlockGo.transform.rotation;
      // Premultiplying applies the 20-degree step about world Y to the block's current rotation.
      nextDesiredRotation = Quaternion.Euler(0f, dir * rotationAngle, 0f) * initRotation;
    }

    #region Finish Puzzle
    /// <summary>
    /// Solves the puzzle, tells the sword door to try opening, then leaves the puzzle and disables
    /// interaction.
    /// </summary>
    void finishPillarPUzzle() {
        solvePuzzle();
        Welmerio_Puzzle_SwordDoor.Instance.TryOpenningDoor();
        beforeLeavePuzzle();
        CanInteract = false;
    }

    IEnumerator WaitToFinish(){
      // Waits 3 seconds with the lock open before finishing the puzzle.
      yield return new WaitForSeconds(3f);
      solvePuzzle();
      finishPillarPUzzle();
    }
    #endregion
  }
}
