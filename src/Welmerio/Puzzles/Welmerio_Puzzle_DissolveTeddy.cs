/*
 * Puzzle that rebuilds a teddy from three items and then dissolves it into a card. setupPuzzle
 * hides every part on each load and shows only the card and its info object when the profile says
 * solved. Interacting while holding any part opens the inventory, otherwise it shows a camera
 * close-up with a back button. AddObject accepts parts in the order legs, body, head, and once all
 * three are shown waitToFinish solves the puzzle and fades the teddy out and the card in by
 * animating the shared materials' _DissolveAmount.
 */
namespace Welmerio.Puzzles
{
	using global::System.Collections;
	using global::System.Collections.Generic;
	using UnityEngine;
	using Welmerio.Player;
	using Welmerio.Interaction;
	using Welmerio.System;
	using Welmerio.IGUI;

	public class Welmerio_Puzzle_DissolveTeddy : Welmerio_Puzzle
	{
		[Header("Teddy")]
		public GameObject TeddyHead;
		public GameObject TeddyBody;
		public GameObject TeddyLegs;
		public GameObject XmasCard;

		[Header("Materials")]
		public Material TeddyMaterial;
		public Material CardMaterial;

		[Header("Camera position")]
		public Transform CameraPos;

		[Header("Obj Info")]
		public Welmerio_ObjectInformation ObjInfo;

		/// <summary>
		/// Resets both shared materials: teddy fully visible at 0, card fully dissolved at 1 unless solved;
		/// changes to the material assets also persist in the editor.
		/// </summary>
		protected override void setupPuzzle()
		{
			TeddyMaterial.SetFloat("_DissolveAmount", 0);
			CardMaterial.SetFloat("_DissolveAmount", 1);
			TeddyHead.SetActive(false);
			TeddyBody.SetActive(false);
			TeddyLegs.SetActive(false);
			XmasCard.SetActive(false);
			// Parts placed earlier are not restored on reload; only the solved outcome is.
			ObjInfo.gameObject.SetActive(false);

			if (Solved)
			{
				CardMaterial.SetFloat("_DissolveAmount", 0);
				XmasCard.SetActive(true);
				ObjInfo.gameObject.SetActive(true);
			}
		}

		protected override void beforeStartPuzzle()
		{
			// Holding any single part, collected or in inventory, is enough to open the inventory;
			// the three checks differ only by item.
			if (profileManager.CollectedObject(Welmerio_Object.Id.TeddyHead) || profileManager.IsObjectAtInventory(Welmerio_Object.Id.TeddyHead))
			{
				Welmerio_Inventory.Instance.ShowInventory();
				return;
			}

			if (profileManager.CollectedObject(Welmerio_Object.Id.TeddyLegs) || profileManager.IsObjectAtInventory(Welmerio_Object.Id.TeddyLegs))
			{
				Welmerio_Inventory.Instance.ShowInventory();
				return;
			}

			if (profileManager.CollectedObject(Welmerio_Object.Id.TeddyBody) || profileManager.IsObjectAtInventory(Welmerio_Object.Id.TeddyBody))
			{
				Welmerio_Inventory.Instance.ShowInventory();
				return;
			}

			var s = "...";
			Welmerio_HelperMessage.Instance.ShowSubtitle(s, 3f);
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			Welmerio_PlayerCamera.Instance.GoToPosition(CameraPos, 0f);
			Welmerio_PlayerCamera.Instance.SetDOFSettings(1.5f, 1f);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
			StartCoroutine(showBackButton());
		}

		private IEnumerator showBackButton()
		{
			yield return new WaitForSeconds(1);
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
			// Unlike the sword puzzle, the player's current puzzle isn't checked here, only the
			// item and the order.
			if (Solved)
				return false;

			if (id != Welmerio_Object.Id.TeddyLegs && id != Welmerio_Object.Id.TeddyHead && id != Welmerio_Object.Id.TeddyBody)
				return false;

			// Order rule: legs are always accepted, body needs legs shown, and head needs both, so
			// adding the head before the body returns false and changes nothing.
			if (id == Welmerio_Object.Id.TeddyHead && !TeddyBody.activeSelf)
				return false;

			if (id == Welmerio_Object.Id.TeddyHead && !TeddyLegs.activeSelf)
				return false;

			if (id == Welmerio_Object.Id.TeddyBody && !TeddyLegs.activeSelf)
				return false;

			// Re-adding a part that is already shown still returns true.
			if (id == Welmerio_Object.Id.TeddyLegs)
				TeddyLegs.SetActive(true);

			if (id == Welmerio_Object.Id.TeddyBody)
				TeddyBody.SetActive(true);

			if (id == Welmerio_Object.Id.TeddyHead)
				TeddyHead.SetActive(true);

			checkIfAddedAll();

			return true;
		}

		private void checkIfAddedAll()
		{
			if (TeddyLegs.activeSelf && TeddyBody.activeSelf && TeddyHead.activeSelf)
				StartCoroutine(waitToFinish());
		}

		private IEnumerator waitToFinish()
		{
			// Recorded before the animation, so the result is saved even if the sequence is cut
			// short.
			solvePuzzle();
			XmasCard.SetActive(true);
			// Wwise events: the completion music is posted on the player camera and the transmute
			// sound on the puzzle object.
			AkSoundEngine.PostEvent("play_mx_house_bear_puzzle_complete", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
			AkSoundEngine.PostEvent("play_sx_env_item_transmute", this.gameObject);
			yield return new WaitForSeconds(0.5f);
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
			Welmerio_PlayerCamera.Instance.GoToPosition(CameraPos, 0f);
			Welmerio_PlayerCamera.Instance.SetDOFSettings(3f, .5f);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
			yield return new WaitForSeconds(1f);
			yield return frm;

			// a and ac move in opposite steps of 0.01 per frame, so the teddy dissolves to 1 while
			// the card goes to 0 over about 100 frames; the clamps cover float rounding past the
			// limits.
			float a = 0f;
			float ac = 1f;
			while (a < 1f)
			{
				a += 0.01f;
				ac-= 0.01f;

				if (a > 1f)
					a = 1;
				
				if (ac <= 0f)
					ac = 0;

				TeddyMaterial.SetFloat("_DissolveAmount", a);
				CardMaterial.SetFloat("_DissolveAmount", ac);
				yield return frm;
			}

			yield return frm;
			yield return new WaitForSeconds(1);
			beforeLeavePuzzle();
			player.PStates.CanStartPuzzle = false;
			player.PActions.SetPuzzle(null);
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			ObjInfo.gameObject.SetActive(true);

			// Removes only this component; the card and info object stay visible.
			Destroy(this, 0.5f);
		}

		WaitForEndOfFrame frm = new WaitForEndOfFrame();
	}
}
