/*
 * Trigger volume that tells the player whether its puzzle can be started. While the Player stands
 * inside during Playing, each enter and stay event sets the player's start flag and current puzzle
 * from whether they can interact and face this transform, and leaving clears both. A missing
 * puzzle destroys the activator, and a solved one with a real Id destroys it on the next trigger
 * event or, through the delayed lazyStart, when the profile already records it.
 */
namespace Welmerio.Puzzles
{
	using global::System.Collections;
	using global::System.Collections.Generic;
	using UnityEngine;
	using Welmerio.Player;
	using Welmerio.System;
	using Welmerio.IGUI;

	public class Welmerio_Puzzle_Activator : MonoBehaviour
	{
		public Welmerio_Puzzle Puzzle;

		private Transform puzzleTransform;
		private Welmerio_PlayerControl player;
		private bool canStartPuzzle;

		private void Start()
		{
			puzzleTransform = this.transform;
			player = Welmerio_PlayerControl.Instance;
			// lazyStart runs one second later and fetches the player again, covering a player
			// singleton that wasn't available yet in Start.
			this.Invoke("lazyStart", 1f);
		}

		private void lazyStart()
		{
			player = Welmerio_PlayerControl.Instance;
			checkIfSolved();
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Puzzle == null)
			{
				player.PStates.CanStartPuzzle = false;
				player.PActions.SetPuzzle(null);
				Destroy(this.gameObject);
				return;
			}

			// Any collider reaches this branch, not only the Player, and clears the player's start
			// state the same way.
			if (Puzzle.Solved || Puzzle.Status != Welmerio_Puzzle.PuzzleStatus.Idle)
			{
				player.PStates.CanStartPuzzle = false;
				player.PActions.SetPuzzle(null);

				if (Puzzle.Id != Welmerio_Puzzle.PuzzleId.None && Puzzle.Solved)
					Destroy(this.gameObject);
			}
			else
			{
				// Passing false makes setCanStart re-evaluate interaction and facing on every stay
				// event.
				if (col.tag == "Player" && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
					setCanStart(false);
			}
		}

		private void OnTriggerStay(Collider col)
		{
			if (Puzzle == null)
			{
				player.PStates.CanStartPuzzle = false;
				player.PActions.SetPuzzle(null);
				Destroy(this.gameObject);
				return;
			}

			if (Puzzle.Solved || Puzzle.Status != Welmerio_Puzzle.PuzzleStatus.Idle)
			{
				player.PStates.CanStartPuzzle = false;
				player.PActions.SetPuzzle(null);

				if (Puzzle.Id != Welmerio_Puzzle.PuzzleId.None && Puzzle.Solved)
					Destroy(this.gameObject);
			}
			else
			{
				if (col.tag == "Player" && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
					setCanStart(false);
			}
		}

		private void OnTriggerExit(Collider col)
		{
			if (col.tag == "Player")
			{
				// Setting false first and passing true skips re-evaluation, so false is pushed to
				// the player.
				canStartPuzzle = false;
				setCanStart(true);
			}
		}

		/// <summary>
		/// With forceFalse true the current canStartPuzzle is kept; the player's puzzle reference
		/// changes only while the puzzle is unsolved, but the start flag is always written.
		/// </summary>
		private void setCanStart(bool forceFalse = false)
		{
			if (!forceFalse)
			{
				if (player.PActions.CanInteract() == true && player.IsPlayerFacingObject(puzzleTransform) == true)
					canStartPuzzle = true;
				else
					canStartPuzzle = false;
			}

			if (Puzzle != null)
			{
				if (!Puzzle.Solved)
				{
					if (canStartPuzzle)
						player.PActions.SetPuzzle(Puzzle);
					else
						player.PActions.SetPuzzle(null);
				}
			}

			player.PStates.CanStartPuzzle = canStartPuzzle;
		}

		private void checkIfSolved()
		{
			var dataManager = Welmerio_ProfileManager.Instance;

			if (Puzzle != null && dataManager != null)
			{
				if (Puzzle.Id != Welmerio_Puzzle.PuzzleId.None && dataManager.IsPuzzleSolved(Puzzle.GetPuzzleId()))
					Destroy(this.gameObject, 0.1f);
			}
		}
	}
}
