/*
 * Puzzle solved by placing the sword item. Its beforeStartPuzzle replaces the base sequence: with
 * the sword held it opens the inventory, otherwise, while the sword isn't shown, it moves the
 * camera to a close-up with a hint and a back button. Giving the sword through AddObject shows it,
 * solves the puzzle and plays a timed camera sequence that presents the glyph before leaving.
 */
namespace Welmerio.Puzzles
{
	using global::System.Collections;
	using global::System.Collections.Generic;
	using UnityEngine;
	using Welmerio.System;
	using Welmerio.IGUI;
	using Welmerio.Mistic;
	using Welmerio.Player;
	using Welmerio.Interaction;

	public class Welmerio_Puzzle_Darkness : Welmerio_Puzzle
	{
		public GameObject Sword;
		public Welmerio_Glyph_Unlocker Glyph;

		public Transform CameraPosition;
		public Transform CameraSolvePosition;

		protected override void setupPuzzle()
		{
			if (Solved)
				Sword.SetActive(true);
			else
				Sword.SetActive(false);
		}

		protected override void beforeStartPuzzle()
		{
			// Both conditions must hold; if the sword is already shown and not held, interacting
			// does nothing.
			if (profileManager.CollectedObject(Welmerio_Object.Id.Sword) && profileManager.IsObjectAtInventory(Welmerio_Object.Id.Sword))
			{
				Welmerio_Inventory.Instance.ShowInventory();
				return;
			}

			if (!Sword.activeSelf)
			{
				var s = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.DiningSwordPlace;
				Welmerio_HelperMessage.Instance.ShowSubtitle(s, 3f);
				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
				Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition, 0f);
				Welmerio_PlayerCamera.Instance.SetDOFSettings(1.5f, 1f);
				Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
				StartCoroutine(showBackButton());
			}
		}

		private IEnumerator showBackButton()
		{
			yield return new WaitForSeconds(1);
			// "ExitCamera" names the public method below, which restores normal play and the
			// player model.
			Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(gameObject, "ExitCamera");
		}

		public void ExitCamera()
		{
			Welmerio_SystemStates.Instance.SetPlayingState();
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			Welmerio_HelperMessage.Instance.KillAllMessages();
		}

		public override bool AddObject(Welmerio_Object.Id id)
		{
			// Checks only the type of the player's current puzzle, not that it is this instance.
			if (!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_Darkness)))
				return false;

			if (id != Welmerio_Object.Id.Sword)
				return false;

			enableGameObjects(Sword);
			StartCoroutine(waitToStartGlyph());
			return true;
		}

		private IEnumerator waitToStartGlyph()
		{
			// Solving comes first, so the result is recorded before the 6.5 seconds of camera
			// sequence.
			solvePuzzle();
			yield return new WaitForSeconds(0.5f);
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
			Welmerio_PlayerCamera.Instance.GoToPosition(CameraSolvePosition, 0f);
			Welmerio_PlayerCamera.Instance.SetDOFSettings(3f, .5f);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
			yield return new WaitForSeconds(1f);

			if (Glyph != null)
				Glyph.PresentGlyph();

			yield return new WaitForSeconds(5);
			beforeLeavePuzzle();
			player.PStates.CanStartPuzzle = false;
			player.PActions.SetPuzzle(null);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			// Removes only this component after three seconds; the GameObject and the shown sword
			// remain.
			Destroy(this, 3);
		}
	}
}
