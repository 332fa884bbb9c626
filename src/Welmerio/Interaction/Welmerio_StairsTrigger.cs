/*
 * Lets the player start a stairs cutscene by pressing accept while inside this trigger and facing
 * it during normal play. With AskQuestion set, a yes/no prompt comes first, and the game state is
 * Question until AnswerQuestion receives the answer.
 */
using Welmerio.Player;
using Rewired;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.SceneShots;
using UnityEngine;

namespace Welmerio.Interaction
{
	public class Welmerio_StairsTrigger : MonoBehaviour
	{
		private enum Location
		{
			InsideCollider,
			OutsideCollider
		}

		public enum Question
		{
			Up,
			Down
		}

		public Welmerio_SceneShot Cutscene;

		private Rewired.Player rw_Player;

		private Transform currentT;

		/// <summary>
		/// Tracks whether the Player is inside: set on enter, cleared on exit, and outside at
		/// start.
		/// </summary>
		private Location location = Location.OutsideCollider;

		public bool AskQuestion;

		public Question QuestionDir;

		private void Start()
		{
			currentT = base.transform;
			if (Rewired.ReInput.players != null)
			{
				rw_Player = Rewired.ReInput.players.GetPlayer(0);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!(other.tag != "Player"))
			{
				location = Location.InsideCollider;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (!(other.tag != "Player"))
			{
				location = Location.OutsideCollider;
			}
		}

		private void OnTriggerStay(Collider other)
		{
			// GetButtonDown is true only in the frame the button goes down, so holding accept
			// starts the action only once.
			if (other.tag == "Player" && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing && location == Location.InsideCollider && rw_Player.GetButtonDown("UI-ACCEPT") && isPlayerFacing())
			{
				if (AskQuestion)
				{
					askQuestion();
				}
				else
				{
					executeAll();
				}
			}
		}

		private bool isPlayerFacing()
		{
			// Uses the same 85 degree facing test as the pickable objects, measured from this
			// trigger's position.
			Vector3 from = currentT.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle(from, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			if (angle < 85f)
			{
				return true;
			}
			return false;
		}

		private void askQuestion()
		{
			string question = null;
			question = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.StairsGoUp;
			if (QuestionDir == Question.Down)
			{
				question = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.StairsGoDown;
			}
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			// The prompt receives this GameObject and the method name AnswerQuestion as a string,
			// so renaming that method breaks the reply.
			Welmerio_YesOrNoPrompt.Instance.ShowQuestion(question, base.gameObject, "AnswerQuestion");
		}

		public void AnswerQuestion(bool a)
		{
			if (a)
			{
				executeAll();
				return;
			}
			Welmerio_SystemStates.Instance.SetPlayingState();
		}

		private void executeAll()
		{
			if (Cutscene != null)
			{
				Welmerio_SystemStates.Instance.SetCutsceneState();
				Cutscene.PlayShot();
			}
		}
	}
}
