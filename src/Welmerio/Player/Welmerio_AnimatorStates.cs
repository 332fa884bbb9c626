/*
 * Mirrors the player animator into the global game state. Entering a state tagged Action or
 * Cutscene sets the matching state. Entering the Locomotion sub-machine returns to Playing and
 * clears the Finish trigger, while the Actions and Cutscenes sub-machines set their own states.
 * Both callbacks do nothing unless both singletons exist.
 */
using UnityEngine;
using Welmerio.System;
using Welmerio.Player;

namespace Welmerio.Player
{
	public class Welmerio_AnimatorStates : StateMachineBehaviour
	{
		/// <summary>
		/// Full-path hashes match only sub-machines of a layer named Base, so renaming either stops
		/// them matching.
		/// </summary>
		private static int Actions = Animator.StringToHash("Base.Actions");
		private static int Cutscenes = Animator.StringToHash("Base.Cutscenes");
		private static int Locomotion = Animator.StringToHash("Base.Locomotion");

		private static int ActionTag = Animator.StringToHash("Action");
		private static int CutsceneTag = Animator.StringToHash("Cutscene");

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (Welmerio_PlayerControl.Instance == null)
				return;
			if (Welmerio_SystemStates.Instance == null)
				return;

			Welmerio_SystemStates state = Welmerio_SystemStates.Instance;

			if (stateInfo.tagHash == ActionTag)
			{
				state.SetActionState();
			}
			else if (stateInfo.tagHash == CutsceneTag)
			{
				state.SetCutsceneState();
			}
		}

		public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
		{
			if (Welmerio_PlayerControl.Instance == null)
				return;
			if (Welmerio_SystemStates.Instance == null)
				return;

			Welmerio_SystemStates state = Welmerio_SystemStates.Instance;

			if (stateMachinePathHash == Locomotion)
			{
				// Only Action and Cutscene return to Playing; any other state is left as it is.
				if (state.CurrentState == Welmerio_SystemStates.GameState.Action ||
					state.CurrentState == Welmerio_SystemStates.GameState.Cutscene)
				{
					state.SetPlayingState();
				}
				// Finish the Action options
				animator.ResetTrigger("Finish");
			}
			else if (stateMachinePathHash == Actions)
			{
				state.SetActionState();
			}
			else if (stateMachinePathHash == Cutscenes)
			{
				state.SetCutsceneState();
			}
		}
	}
}
