/*
 * Runs a pillar puzzle in which the player turns stacked blocks in 20-degree steps until each
 * block matches its target Y angle, and then a door lock slides open. setupPuzzle scrambles the
 * blocks, and beforeStartPuzzle, AddObject and beforeLeavePuzzle decide whether the crank is shown
 * or sent back to the inventory. On each update, rotateBlock reads input, starts a step through
 * setNextRotations and advances it with performRotation. When every block is aligned it calls
 * openDoorLockAndFinishPuzzle, which slides the lock and then starts WaitToFinish once. The
 * dirRotation state blocks new input while a step is still running.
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
  public class Welmerio_Puzzle_PillarGoldenWoomb : Welmerio_Puzzle {

    enum rotDir {
      None,
      RotRight,
      RotLeft
    }

    /// <summary>
    /// Degrees per step, used both for scrambling and for each turn the player makes.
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
    /// Index into Blocks of the block the player is turning.
    /// </summary>
    int currBlockIndex = 0;
    Quaternion nextDesiredRotation;
    Quaternion initRotation;

    rotDir dirRotation;
    /// <summary>
    /// Set once the lock reaches its open position, so WaitToFinish starts only once.
    /// </summary>
    bool isFinishing;

    #region Gameloop
    /// <summary>
    /// Sets Initial Stage on Puzzle
    /// </summary>
    protected override void setupPuzzle() {
      // A puzzle that is already solved snaps the lock to its open position and removes this
      // component, so the blocks are never scrambled.
      if(Solved){
        MainDoorLock.position = OpenLockPosition.position;
        Destroy(this);
        return;
      }
      Crank.SetActive(false);
      for (int i = 0; i < Blocks.Length; i++)
      {
        // The upper bound is exclusive, so 2 to 16 steps are added. For example, 5 adds 100
        // degrees to the local Y angle.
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
      // If the crank was never collected, the base call is skipped. If it is still in the
      // inventory, the inventory is shown instead so the player can hand it over.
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
      if(!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_PillarGoldenWoomb))) return false;

      // Only the crank is accepted, and accepting it shows the crank model on the pillar.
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
      
      // The crank goes back to the inventory on leaving, so the next start shows the inventory
      // again.
      if(profileManager.CollectedObject(Welmerio_Object.Id.Crank)) {
        profileManager.SetObjectInventory(Welmerio_Object.Id.Crank, true);
      }

    }

    /// <summary>
    /// Shows Player
    /// </summary>
    IEnumerator waitToShowPlayer() {
      // After a 0.2 second delay the player is shown again, and a solved puzzle then removes this
      // component.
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

      // Cycles the selected block and wraps from the last back to 0. It is ignored while a step is
      // running.
      if(rw_Player.GetButtonDown("UI-ACCEPT") && dirRotation == rotDir.None){
        if(currBlockIndex == Blocks.Length - 1) {
          currBlockIndex = 0;
        }
        else {
          currBlockIndex++;
        }
      }

      // A joystick steps on button presses. Other input uses the horizontal axis with a 0.1 dead
      // zone, so holding it starts a new step each time the previous one ends.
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

      // Counts aligned blocks from index 0 and stops at the first block that is off. DeltaAngle
      // handles wrap-around, so 359.8 against 0 counts as 0.2 degrees.
      var blocksRight = 0;
      if(dirRotation == rotDir.None) {
        for (int i = 0; i < Blocks.Length; i++) {
          if(Mathf.Abs(Mathf.DeltaAngle(Blocks[i].BlockGo.transform.eulerAngles.y, Blocks[i].FinalRotation.y)) < .5f) {
            blocksRight++;
          }
          else
            break;
        }
        // Once every block is aligned, this branch runs on each call and keeps moving the lock
        // until it arrives.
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
      // Within 0.1 on X the lock is snapped exactly into place.
      if(Mathf.Abs(MainDoorLock.position.x - OpenLockPosition.position.x) < .1) {
        MainDoorLock.position = OpenLockPosition.position;
        if(!isFinishing) {
          isFinishing = true;
          StartCoroutine(WaitToFinish());
        }
      }
      else {
        float before = OpenLockPosition.position.x - MainDoorLock.position.x;
        // Moves the lock along its local X axis. If the X gap changes sign, the lock has overshot
        // the target and is snapped onto it.
        MainDoorLock.localPosition += dir * Vector3.right * LockSpeed * Time.deltaTime;
        if(Mathf.Sign(OpenLockPosition.position.x - MainDoorLock.position.x) != Mathf.Sign(before))
          MainDoorLock.position = OpenLockPosition.position;
        // Turns the door gear about Z in step with the lock's movement.
        MainDoorGear.rotation = Quaternion.Euler(0, 0, dir * rotSpeed * Time.deltaTime) * MainDoorGear.rotation;
      }
    }

    /// <summary>
    /// Rotates All Gears on the Scene
    /// </summary>
    /// <param name="dir"> Direction to rotate</param>
    void rotateGears(int dir) {
      // Turns the crank about Y at the same rate as the block.
      Crank.transform.rotation = Quaternion.Euler(0, dir * rotSpeed * Time.deltaTime, 0) * Crank.transform.rotation;
      for (int i = 0; i < Gears.Length; i++){
        // Even gears get +1 and odd gears get -1, so neighbouring gears turn in opposite
        // directions.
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
      // Turns at most rotSpeed times deltaTime degrees per frame. With rotSpeed 40, a 20-degree
      // step takes about half a second.
      tr.rotation = Quaternion.RotateTowards(tr.rotation, nextDesiredRotation, rotSpeed * Time.deltaTime);
      var angleDiff = Quaternion.Angle(tr.rotation, nextDesiredRotation);
      // Within 1 degree the block is snapped to the exact target. Clearing dirRotation then allows
      // new input and the alignment check.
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
      // The target is the current world rotation turned by one step about world Y, so it follows
      // where the block is now.
      initRotation = Blocks[currBlockIndex].BlockGo.transform.rotation;
      nextDesiredRotation = Quaternion.Euler(0f, dir * rotationAngle, 0f) * initRotation;
    }

    #region Finish Puzzle
    /// <summary>
    /// Marks the puzzle solved, asks the sword door to try opening and leaves the puzzle with
    /// interaction turned off.
    /// </summary>
    void finishPillarPUzzle() {
        solvePuzzle();
        Welmerio_Puzzle_SwordDoor.Instance.TryOpenningDoor();
        beforeLeavePuzzle();
        CanInteract = false;
    }

    IEnumerator WaitToFinish(){
      // Waits 2 seconds after the lock opens before finishing.
      yield return new WaitForSeconds(2f);
      solvePuzzle();
      finishPillarPUzzle();
    }
    #endregion
  }

  #region Structs
  /// <summary>
  /// Editor-serialisable pairing of a block object with the rotation it must reach.
  /// </summary>
  [global::System.Serializable]
  public class PillarBlocksM
  {
    public GameObject BlockGo;
    public Vector3 FinalRotation;
  }
  #endregion
}
