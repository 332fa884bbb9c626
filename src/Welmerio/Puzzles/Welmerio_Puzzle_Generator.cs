/*
 * Generator that must be fueled with a gas gallon and then switched on through a yes/no prompt.
 * Fuel is stored per generator in the current profile, with GeneratorOne using its own flag and
 * every other Id using the second flag. Interacting without fuel opens the inventory if a gallon
 * is held or otherwise shows a hint; with fuel it asks after a quarter second. A yes answer solves
 * the puzzle and starts the generator, and a no returns to Playing.
 */
namespace Welmerio.Puzzles
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using UnityEngine;
	using Welmerio.Player;
	using Welmerio.System;
	using Welmerio.IGUI;
	using Welmerio.Interaction;

	public class Welmerio_Puzzle_Generator : Welmerio_Puzzle
	{
		public Welmerio_GeneratorOn GeneratorOn;
		private WaitForSeconds whs = new WaitForSeconds(0.25f);

		protected override void setupPuzzle()
		{
			base.setupPuzzle();

			if (Solved && GeneratorOn != null)
				GeneratorOn.PlaySfx();
		}

		protected override void beforeStartPuzzle()
		{
			if (Solved)
			{
				// A solved generator only replays its sound when interacted with.
				GeneratorOn.PlaySfx();
				return;
			}

			bool hasGas = false;

			if (Id == PuzzleId.GeneratorOne)
				hasGas = profileManager.CurrentProfile.GeneratorOneHasFuel;
			else
				hasGas = profileManager.CurrentProfile.GeneratorTwoHasFuel;

			if (!hasGas)
			{
				if (profileManager.IsObjectAtInventory(Welmerio_Object.Id.GasGallon))
				{
					Welmerio_Inventory.Instance.ShowInventory();
					return;
				}
				else
				{
					var s = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.Generators;
					Welmerio_HelperMessage.Instance.ShowSubtitle(s, 3f);

					// playedSFX limits the ponder line to once per instance, while the subtitle
					// shows every time.
					if (!playedSFX)
					{
						playedSFX = true;
						AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);
					}
				}
			}
			else
				tryToTurnOnGenerator();
		}

		private void tryToTurnOnGenerator()
		{
			StartCoroutine(waitToAsk());
		}

		public override bool AddObject(Welmerio_Object.Id id)
		{
			// The fuel is stored as soon as the gallon is accepted, so a later no answer still
			// leaves the generator fueled.
			if (id != Welmerio_Object.Id.GasGallon)
				return false;

			if (Id == PuzzleId.GeneratorOne)
				profileManager.CurrentProfile.GeneratorOneHasFuel = true;
			else
				profileManager.CurrentProfile.GeneratorTwoHasFuel = true;

			tryToTurnOnGenerator();
			return true;
		}

		private void finishGeneratorPuzzle(bool answear)
		{
			if (answear)
			{
				solvePuzzle();
				beforeLeavePuzzle();
				// Stops cancel handling before the component is removed two seconds later.
				CanInteract = false;

				GeneratorOn.PlayStartSfx();
				Destroy(this, 2);
			}
			else
			{
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
		}

		private IEnumerator waitToAsk()
		{
			yield return whs;
			string sv = null;
			sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.GeneratorTurnOn;

			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			Welmerio.IGUI.Welmerio_YesOrNoPrompt.Instance.ShowQuestion(sv, gameObject, "finishGeneratorPuzzle");
		}
	}
}
