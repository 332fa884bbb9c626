/*
 * Base behaviour for an in-world puzzle. It tracks whether the puzzle is solved and moves it
 * through Idle, Waiting and Running while switching the global game state between Puzzle and
 * Playing. On Start it resolves the input player and profile manager, then after a short random
 * delay restores the solved flag from the current profile and calls setupPuzzle so subclasses can
 * build their scene. StartPuzzle goes through beforeStartPuzzle and a 0.2 second wait to reach
 * Running, where Update forwards to onUpdatePuzzle until cancel calls LeavePuzzle, which waits 0.2
 * seconds before returning to Playing and Idle. Subclasses override the virtual hooks and call
 * solvePuzzle to record progress and achievements.
 */
namespace Welmerio.Puzzles
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.Reflection;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using Welmerio.System;
	using Welmerio.IGUI;
	using Welmerio.Player;
	using Welmerio.Interaction;

	public class Welmerio_Puzzle : MonoBehaviour
	{
		/// <summary>
		/// Keys the puzzle in the saved profile and selects the achievement handling in
		/// solvePuzzle; None is never restored as solved at load.
		/// </summary>
		public enum PuzzleId
		{
			None,
			JewelryBox,
			PaintingsOnTheWall,
			LivingDolls,
			ProjectorDisks,
			ShelfBooks,
			StatueOfTheSun,
			DarknessAndLight,
			LightCodeBoxOne,
			LightCodeBoxTwo,
			BloodWell,
			TempleEntrance,
			ChristmasCode,
			ComputerInTheWoods,
			TheOldClock,
			ToiletSeat,
			BloodBathtub,
			SwanBox,
			Thelephone_1217,
			TellurianPillar,
			MoonchildPillar,
			BurningCrinsomPillar,
			GoldenWombPillar,
			GeneratorOne,
			GeneratorTwo,
			MagneticDoorMain,
			MagneticDoorGoldenWomb,
			MagneticDoorBurningCrimson,
			JewelryBoxXmasCode,
			XmasDissolveTeddyBear,
			ArchGlyphs,
			MagneticDoorMoonchild,
			MoonchildSarcophagus,
			Thelephone_032107,
			SliderBox_A,
			SliderBox_B,
			SliderBox_C,
			SphynxStaches_Trovador,
			SphynxStaches_Head,
			SphynxStaches_LeftArm,
			SphynxStaches_RightArm,
			SphynxStaches_Coder,
			SphynxStaches_Dreamer,
			SphynxStaches_First
		}

		/// <summary>
		/// Idle accepts StartPuzzle, Waiting covers the 0.2 second transitions in both directions,
		/// and Running is the only state in which Update forwards to onUpdatePuzzle.
		/// </summary>
		public enum PuzzleStatus
		{
			Idle,
			Waiting,
			Running
		}

		// -------------------------------------------------------------------
		// Basic
		// -------------------------------------------------------------------
		[Header("Basic Data")]
		public PuzzleId Id;
		public PuzzleStatus Status;
		public bool Solved;

		// -------------------------------------------------------------------
		// Achievement
		// -------------------------------------------------------------------
		[Header("Achievement")]
		public bool UnlockAchievement = false;
		public Welmerio_Achievements.Achievement Achievement;

		protected Welmerio_PlayerControl player;
		protected Rewired.Player rw_Player;
		protected Welmerio_ProfileManager profileManager;
		protected GameObject currentGO;
		protected bool playedSFX;

		/// <summary>
		/// Gates the cancel button in onUpdatePuzzle; while false the player can't leave a running
		/// puzzle by pressing cancel.
		/// </summary>
		public bool CanInteract = true;

		/// <summary>
		/// Spreads the startup solved checks of many puzzles over different moments instead of one
		/// frame.
		/// </summary>
		private float[] checkdelay = new float[] {0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1.0f};

		// -------------------------------------------------------------------
 		// Unity's Methods
		// -------------------------------------------------------------------
		private void Start()
		{
			if (Rewired.ReInput.players != null)
			{
				// Assigned only when Rewired's player list exists; onUpdatePuzzle reads the cancel
				// button from it.
				rw_Player = Rewired.ReInput.players.GetPlayer(0);
			}

			profileManager = Welmerio_ProfileManager.Instance;
			currentGO = this.gameObject;
			// player is not set here but only inside the delayed check, so solvePuzzle and
			// checkPlayerPuzzleObject rely on that check having run.
			checkPuzzle();
		}

		private void Update()
		{
			if (Status == PuzzleStatus.Running)
				onUpdatePuzzle();
		}

		// -------------------------------------------------------------------
		// Public's Methods
		// -------------------------------------------------------------------
		private void checkPuzzle()
		{
			StartCoroutine(checkSolvedPuzzle());
		}

		public PuzzleId GetPuzzleId()
		{
			return Id;
		}

		public void StartPuzzle()
		{
			// Ignored when already solved, while a start or leave is in progress or running, or
			// when the game isn't in the Playing state.
			if (Solved || Status != PuzzleStatus.Idle || Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
				return;

			this.beforeStartPuzzle();
		}

		public void LeavePuzzle()
		{
			clearFocus();
			// Waiting blocks StartPuzzle until waitToLeave sets Idle, so a quick re-interaction
			// can't restart during the transition.
			Status	 = PuzzleStatus.Waiting;
			StartCoroutine(this.waitToLeave());
		}

		public virtual bool AddObject(Welmerio_Object.Id id)
		{
			// The default rejects every item; subclasses return true when they accept one.
			return false;
		}

		public virtual void RemoveObject(Welmerio_Object.Id id)
		{

		}

		// -------------------------------------------------------------------
		// Protected's Methods
		// -------------------------------------------------------------------
		protected virtual void beforeStartPuzzle()
		{
			this.clearFocus();
			Status = PuzzleStatus.Waiting;
			setPuzzleState();
			// Running and onStartPuzzle follow 0.2 seconds later through the shared secs wait.
			StartCoroutine(this.waitToStart());
		}

		protected virtual void onStartPuzzle()
		{
		}

		protected virtual void onUpdatePuzzle()
		{
			// GetButtonDown is true only on the frame the cancel action is pressed, so one press
			// leaves once.
			if (CanInteract && rw_Player.GetButtonDown("UI-CANCEL"))
			{
				beforeLeavePuzzle();
				return;
			}
		}

		protected virtual void beforeLeavePuzzle()
		{
			this.LeavePuzzle();
		}

		protected virtual void setupPuzzle()
		{
		}

		protected void setPuzzleState()
		{
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
		}

		protected virtual void solvePuzzle()
		{
			// Returning early keeps the profile update and achievement calls from repeating for an
			// already solved puzzle.
			if (Solved)
				return;

			if (profileManager == null)
			{
				if (Welmerio_ProfileManager.Instance != null)
					profileManager = Welmerio_ProfileManager.Instance;
			}

			// Solved is set only when a profile is loaded; without one, the achievement and
			// progression steps below still run but the flag stays false.
			if (profileManager != null)
			{
				if (profileManager.CurrentProfile != null)
				{
					Solved = true;
					// Detaches the puzzle from the player so the interact prompt stops targeting
					// it; this needs player from the startup check.
					player.PStates.CanStartPuzzle = false;
					player.PActions.SetPuzzle(null);
					profileManager.SolvePuzzle(Id);

					// True for any of the seven stash puzzles; because this puzzle was just
					// recorded, the check below succeeds when the last of the seven is solved.
					if (Id == PuzzleId.SphynxStaches_Coder | Id == PuzzleId.SphynxStaches_Dreamer | Id == PuzzleId.SphynxStaches_First |
						Id == PuzzleId.SphynxStaches_Head | Id == PuzzleId.SphynxStaches_LeftArm | Id == PuzzleId.SphynxStaches_RightArm |
						Id == PuzzleId.SphynxStaches_Trovador)
					{
						if (profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_Coder) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_Dreamer) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_First) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_Head) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_LeftArm) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_RightArm) && 
							profileManager.IsPuzzleSolved(PuzzleId.SphynxStaches_Trovador))
						{
							if (Welmerio_Achievements.Instance != null)
								Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.SOLVE_STASHES);

							// The text achievement is checked only at this moment, when the final
							// stash is solved with at least 68 pages collected.
							if (profileManager.CurrentProfile.CollectedPages.Count >= 68)
							{
								if (Welmerio_Achievements.Instance != null)
									Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.COLLECT_ALL_TEXT);
							}
						}
					}
				}
			}

			if (UnlockAchievement)
			{
				if (Welmerio_Achievements.Instance != null)
					Welmerio_Achievements.Instance.UnlockAchievement(Achievement);
			}

			// Each listed Id sets its progression entry to 1; other Ids report no progression.
			if (Welmerio_Achievements.Instance != null)
			{
				if (Id == PuzzleId.JewelryBox)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.JEWELLRY_BOX_PUZZLE, 1);

				if (Id == PuzzleId.ProjectorDisks)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PROJECTOR_PUZZLE, 1);

				if (Id == PuzzleId.LivingDolls)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.LIVING_PUPPETS_PUZZLE, 1);

				if (Id == PuzzleId.ShelfBooks)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.SHELF_BOOK_PUZZLE, 1);

				if (Id == PuzzleId.TempleEntrance)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.TEMPLE_ENTRANCE_PUZZLE, 1);

				if (Id == PuzzleId.TellurianPillar)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PILLAR_TELLURIAN, 1);

				if (Id == PuzzleId.GoldenWombPillar)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PILLAR_GOLDEN_WOMB, 1);

				if (Id == PuzzleId.BurningCrinsomPillar)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PILLAR_BURNING_CRIMSON, 1);

				if (Id == PuzzleId.MoonchildPillar)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PILLAR_MOONCHILD, 1);

				if (Id == PuzzleId.StatueOfTheSun)
					Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.VIKING_STATUE, 1);
			}
		}

		protected bool checkPlayerPuzzleObject(Type t)
		{
			// Compares exact runtime types, so a subclass of t doesn't match, and any instance of
			// that type counts, not only this one.
			if (player.PStates.CanStartPuzzle)
			{
				Welmerio_Puzzle po = player.PActions.GetPuzzleObj;
				if (po != null)
				{
					if (po.GetType() == t)
						return true;
				}
			}

			return false;
		}

		private IEnumerator checkSolvedPuzzle()
		{
			// The integer Random.Range excludes its upper bound, so with eight entries the index
			// runs 0 to 6 and the wait is 0.3 to 0.9 seconds.
			yield return new WaitForSeconds(checkdelay[(UnityEngine.Random.Range(0, checkdelay.Length - 1))]);

			if (profileManager == null)
			{
				if (Welmerio_ProfileManager.Instance != null)
					profileManager = Welmerio_ProfileManager.Instance;
			}

			if (player == null)
			{
				if (Welmerio_PlayerControl.Instance != null)
					player = Welmerio_PlayerControl.Instance;
			}

			if (Id != PuzzleId.None)
			{
				if (profileManager != null)
				{
					if (profileManager.CurrentProfile != null)
					{
						if (profileManager.IsPuzzleSolved(GetPuzzleId()))
						{
							Solved = true;
							Status = PuzzleStatus.Idle;
						}
					}
				}
			}

			// Runs whether or not the puzzle was found solved or a profile was available, so
			// setupPuzzle must handle both Solved values.
			this.setupPuzzle();
		}

		private IEnumerator waitToLeave()
		{
			// secs is one WaitForSeconds shared by both transitions, so no new wait object is
			// allocated each time.
			yield return secs;
			Welmerio_SystemStates.Instance.SetPlayingState();
			Status = Welmerio_Puzzle.PuzzleStatus.Idle;
		}

		private IEnumerator waitToStart()
		{
			yield return secs;
			Status = Welmerio_Puzzle.PuzzleStatus.Running;
			onStartPuzzle();
		}

		WaitForSeconds secs = new WaitForSeconds(0.2f);

		protected void clearFocus()
		{
			// Requires an active EventSystem; a selected Button first gets a pointer-exit event so
			// its hover highlight ends before the selection is removed.
			var lastObj = EventSystem.current.currentSelectedGameObject;

			if (lastObj != null)
			{
				Button btn = lastObj.GetComponent<Button>();

				if (btn != null)
				{
					PointerEventData ped = new PointerEventData(EventSystem.current);
					ExecuteEvents.Execute(lastObj, ped, ExecuteEvents.pointerExitHandler);
				}
			}

			EventSystem.current.SetSelectedGameObject(null);
		}

		protected void focusObject(GameObject go)
		{
			EventSystem.current.SetSelectedGameObject(go);
		}

		protected void enableDisableGameObject(GameObject go, bool val)
		{
			go.SetActive(val);
		}

		protected void enableGameObjects(params GameObject[] go)
		{
			enableDisableGameObjects(go, true);
		}

		protected void disableGameObjects(params GameObject[] go)
		{
			enableDisableGameObjects(go, false);
		}

		protected void enableDisableGameObjects(GameObject[] go, bool val)
		{
			// Called with no arguments, the params array is empty and nothing changes.
			if (go.Length > 0)
			{
				for (int i = 0; i < go.Length; i++)
				{
					go[i].SetActive(val);
				}
			}
		}
	}
}
