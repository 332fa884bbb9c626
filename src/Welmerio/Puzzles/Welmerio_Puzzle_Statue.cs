/*
 * Handles a statue puzzle that is solved by giving the statue a sword from the inventory.
 * Unsolved, the sword model is hidden. Starting the puzzle opens the inventory if the sword is
 * carried; otherwise, once the goop reports unlocked, it plays a 3-second subtitle from a fixed
 * camera. AddObject accepts only the sword, shows it in the hand, switches to the final camera and
 * runs waitToStartGlyph, which marks the puzzle solved, presents the glyph, leaves and destroys
 * this component.
 */
using System.Collections;
using UnityEngine;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.Mistic;
using Welmerio.Interaction;
using Welmerio.IGUI;

namespace Welmerio.Puzzles {
public class Welmerio_Puzzle_Statue : Welmerio_Puzzle {
	public Transform                CameraPosition;
	public Transform                CameraFinalPosition;
	public GameObject               Sword;
	public Welmerio_Glyph_Unlocker    Glyph;
	public Welmerio_MisticSmoke       VikingGoop;

	#region Puzzle Virtual Methods
	protected override void setupPuzzle() {
		// Loading a solved puzzle shows the sword and removes this component, so no further
		// interaction runs.
		if (Solved) {
			enableGameObjects(Sword);
			UnityEngine.Object.Destroy(this);
		} else {
			Sword.SetActive(false);
		}
	}

	protected override void beforeStartPuzzle() {
		// Object already in place
		if (Sword.activeSelf) return;
		// Check if has sword to put in its place
		if (!Solved && profileManager.IsObjectAtInventory(Welmerio_Object.Id.Sword)) {
			Welmerio_Inventory.Instance.ShowInventory();
		// You need the goop gone in order to start the puzzle
		} else if (VikingGoop.IsUnlocked){
			showText();
		}
	}

	public override bool AddObject(Welmerio_Object.Id id) {
		// Check if is at the right puzzle object
		if (!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_Statue))) return false;
		// Only sword goes in the hand, add to the palm
		if (id != Welmerio_Object.Id.Sword) return false;
		// Put sword on the palm of statue hand
		enableGameObjects(Sword);
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
		Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
		Welmerio_PlayerCamera.Instance.GoToPosition(CameraFinalPosition, 0f);
		Welmerio_PlayerCamera.Instance.SetDOFSettings(4.53f, .4f);
		StartCoroutine(waitToStartGlyph());
		AkSoundEngine.PostEvent ("play_sx_player_sword_insert", currentGO);	
		return true;
	}
	#endregion Puzzle Virtual Methods

	#region Private Auxiliary Methods
	private void showText() {
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
		Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
		Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition, 0f);	
		Welmerio_PlayerCamera.Instance.SetDOFSettings(1.42f, 3.3f);
		string _text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ForestRaiderStatue;
		Welmerio_HelperMessage.Instance.ShowSubtitle(_text, 3f);
		StartCoroutine(waitToShowPlayer());
	}

	/// <summary>
	/// Waits 3 s, matching the subtitle duration, then shows the player again and restores the
	/// playing state.
	/// </summary>
	private IEnumerator waitToShowPlayer() {
		yield return new WaitForSeconds(3f);
		Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
		Welmerio_SystemStates.Instance.SetPlayingState();
	}

	/// <summary>
	/// solvePuzzle runs at once, before the first wait. The glyph follows after 3 s, the puzzle is
	/// left 3 s after that, and the player's puzzle reference is cleared so it cannot be entered
	/// again. The component is destroyed 3 s later.
	/// </summary>
	private IEnumerator waitToStartGlyph() {
		solvePuzzle();
		yield return new WaitForSeconds(2f);
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
		yield return new WaitForSeconds(1f);
		if (Glyph != null)
			Glyph.PresentGlyph();
		yield return new WaitForSeconds(3f);
		beforeLeavePuzzle();
		player.PStates.CanStartPuzzle = false;
		player.PActions.SetPuzzle(null);
		Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
		UnityEngine.Object.Destroy(this, 3f);	
	}
	#endregion Private Auxiliary Methods
}}
