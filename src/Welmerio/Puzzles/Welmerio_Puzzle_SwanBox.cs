/*
 * Runs a two-part box puzzle: the box opens once both configured parts are attached, and then
 * grants a reward item. A part counts as attached when the profile has collected it and it is no
 * longer in the inventory, so placement is read from the profile rather than stored here.
 * AddObject accepts either part id, sets BoxSt to AddingPart and starts a timed sequence. That
 * sequence enters the puzzle view, shows the part, unlocks the box when both parts are in, and
 * leaves again if the box is still unsolved. BoxSt gates leaving while a part is being placed.
 */
using System.Collections;
using Welmerio.Interaction;
using Welmerio.IGUI;
using Welmerio.Player;
using UnityEngine;
using Welmerio.System;

namespace Welmerio.Puzzles {
	public class Welmerio_Puzzle_SwanBox : Welmerio_Puzzle {

		/*
		Box 			Idle -> Add Part -> Unlock Box (Idle)
		Part 1
			Attached	Check if Part 2 is Attached -> Yes / Unlock
										-> No / Idle
			Not			Idle
		Part 2
			Attached	Check if Part 1 is Attached -> Yes / Unlock
										-> No / Idle
			Not			Idle

		Idle 			with expty parts


		 */
		public enum BoxStatus {
			Idle,
			AddingPart,
			UnlockingBox
		}

		[Space]
		[Header( "Swan Box" )]
		public BoxStatus BoxSt;
		public Interaction.Welmerio_Object.Id Part1Id, Part2Id;
		public GameObject Part1, Part2;
		public Transform CameraPosition;
		[Header("Reward")]
		public Interaction.Welmerio_Object.Id RewardId;
		public GameObject Reward_UI3D;
		[Header( "Animation" )]
		public Animator BoxAnimator;

		protected override void setupPuzzle () {
			if (isPartOneAttached())
				Part1.SetActive(true);
			else
				Part1.SetActive(false);

				if (isPartTwoAttached())
				Part2.SetActive(true);
			else
				Part2.SetActive(false);

			// An already solved box replays its open animation and removes this component a second
			// later, leaving the opened model in the scene.
			if (Solved) {
				BoxAnimator.SetTrigger("Open");
				Destroy(this, 1);
			}
		}

		protected override void beforeStartPuzzle () {
			// In Idle, holding either part opens the inventory instead of entering the puzzle, so
			// the part can be chosen.
			if (BoxSt == BoxStatus.Idle) {
				if (profileManager.HasAtLeastOneSwanPartAtInventory()) {
					if(!Welmerio_Inventory.Instance.IsVisible)
						Welmerio_Inventory.Instance.ShowInventory();
					return;
				}
			}

			bool p1 = isPartOneAttached();
			bool p2 = isPartTwoAttached();

			// With no part attached, the box is only inspected: a subtitle, a fixed camera and a
			// back button are shown, and the puzzle itself is not started.
			if(p1==false && p2==false) {
				string subText = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BasementSwanbox;
				Welmerio_HelperMessage.Instance.ShowSubtitle(subText, 4);

				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);

				/*			HIDE PLAYER AND SET THE CAMERA			*/
				Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition, 0);
				Welmerio_PlayerCamera.Instance.SetDOFSettings(1, 2);
				Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
				StartCoroutine(showBackButton());

				if(!playedSFX) {
					playedSFX = true;
					AkSoundEngine.PostEvent("play_vx_alex_wild_ponder",Welmerio_PlayerControl.Instance.gameObject);
				}
			}
			else
				base.beforeStartPuzzle();
		}

		IEnumerator showBackButton() {
			yield return new WaitForSeconds(1);
			Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject, "ExitCamera");
		}

		public void ExitCamera() {
			Welmerio_SystemStates.Instance.SetPlayingState();
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			Welmerio_HelperMessage.Instance.KillAllMessages();
		}

		protected override void onStartPuzzle () {
			setPuzzleState ();

			Welmerio_PlayerControl.Instance.RenderPlayerOnOff (false);
			Welmerio_PlayerCamera.Instance.GoToPosition (CameraPosition);
			player.PComponents.Camera.SetDOFSettings (1, 2);
		}

		protected override void beforeLeavePuzzle () {
			// Ignored during AddingPart so that the delayed placement sequence is not cut short by
			// a leave request.
			if (BoxSt == BoxStatus.AddingPart)
				return;
			
			LeavePuzzle();
			StartCoroutine( waitToShowPlayer() );
		}

		public override bool AddObject (Interaction.Welmerio_Object.Id id) {
			if (!checkPlayerPuzzleObject (typeof(Welmerio_Puzzle_SwanBox)))
				return false;

			if (id != Part1Id && id != Part2Id)
				return false;
			
			BoxSt = BoxStatus.AddingPart;
			StartCoroutine( addPartDelayed (id) );

			return true;
		}

/* *****************			*****************/
/* *****************   BODYS   *****************/
/* *****************			*****************/

		bool isPartOneAttached() {
			// Collected and out of the inventory means placed on the box. Collected but still
			// held, or never collected, both give false.
			if (profileManager.CollectedObject (Part1Id))
				if (!profileManager.IsObjectAtInventory (Part1Id))
					return true;
			return false;
		}

		bool isPartTwoAttached() {
			if (profileManager.CollectedObject (Part2Id))
				if(!profileManager.IsObjectAtInventory (Part2Id))
					return true;
			return false;
		}

		void addPartAfterDelay (Interaction.Welmerio_Object.Id id) {
			if (id == Part1Id)
				ShowPart1 ();
			if (id == Part2Id)
				ShowPart2 ();
			BoxSt = BoxStatus.Idle;
		}

		void ShowPart2 () {
			Part2.SetActive (true);
			AkSoundEngine.PostEvent("play_sx_ui_puzzle_swanbox_item_place",this.Part2);
			
			// Both checks read the profile, so whichever part is placed second, in either order,
			// opens the box.
			if (isPartOneAttached() && isPartTwoAttached())
				finishBoxPuzzle ();
		}

		void ShowPart1 () {
			Part1.SetActive (true);
			AkSoundEngine.PostEvent("play_sx_ui_puzzle_swanbox_item_place",this.Part1);
			
			if (isPartOneAttached() && isPartTwoAttached())
				finishBoxPuzzle ();
		}

		void finishBoxPuzzle() {
			BoxSt = BoxStatus.UnlockingBox;
			
			//playUnlockSound
			AkSoundEngine.PostEvent("play_sx_env_puzzle_swanbox_unlock",this.currentGO);
			AkSoundEngine.PostEvent("play_mx_generic_sti_solve_puzzle",this.currentGO);
			BoxAnimator.SetTrigger("Open");
			//playSoundAndTransition
			StartCoroutine( unlockBoxDelayed() );
		}

		IEnumerator unlockBoxDelayed() {
			yield return new WaitForSeconds(2.5f);
			// Solved is set 2.5 seconds after the open trigger. The component is destroyed one
			// second later, which lets the rest of this coroutine run first.
			solvePuzzle ();
			Destroy (this, 1f);

			profileManager.CollectObject(RewardId, 1);
			string rew = string.Empty;
			// The reward title is looked up by casting RewardId to an index, so the Objects table
			// must follow the enum order.
			rew = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects [(int)RewardId].Title;
			Welmerio_Message.Instance.ShowMessage (rew, null, false, Welmerio.Interaction.Welmerio_Object.Id.OldGodsAmulet);

			Welmerio_UI3DItem.Instance.RenderCollectedObject(Reward_UI3D, true);
			AkSoundEngine.PostEvent("play_sx_int_item_generic_pickup",player.PComponents.Camera.gameObject);
		}

		IEnumerator addPartDelayed (Interaction.Welmerio_Object.Id id) {
			// Timeline from AddObject: the puzzle view opens at 0.27 s and the part appears at
			// 1.07 s. At 3.07 s the view is left unless the box is solved by then.
			yield return new WaitForSeconds(0.27f);
			StartPuzzle ();
			yield return new WaitForSeconds (0.8f);
			addPartAfterDelay (id);

			yield return new WaitForSeconds (2);
			if (!Solved)
				beforeLeavePuzzle ();
		}

		IEnumerator waitToShowPlayer () {
			yield return new WaitForSeconds (0.2f);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff (true);
		}


	}

	

}
