/*
 * Manages one of four wall slots for the flower-painting puzzle, keeping the hung painting in step
 * with the player profile and inventory. Other code must call OnStart, which reads this slot's
 * saved state and spawns the matching frame prefab. While the player is in the trigger and facing
 * the frame, the player's actions hold this object, and WhatToDo then offers removal, a
 * missing-painting hint or the inventory. RemovePainting and PutPainting update the scene,
 * inventory and profile through SetProfileWall, then return to normal play after a short delay.
 */
using System;
using Welmerio.Puzzles;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.Player;
using UnityEngine;

namespace Welmerio.Interaction
{
	public class Welmerio_WallPaintingFrame : MonoBehaviour
	{
		public enum PaintingFramePosition
		{
			One,
			Two,
			Three,
			Four
		}

		/// <summary>
		/// One painting choice. Id is the string key saved in the profile and matched by
		/// checkPaintingOnTheWall and SetProfileWall.
		/// </summary>
		[Serializable]
		public class PaintingFrame
		{
			public GameObject FramePrefab;

			public Welmerio_Object.Id FrameId;

			public GameObject Frame_UI3D;

			public string Id = string.Empty;
		}

		[Header("Puzzle")]
		public Welmerio_Puzzle_PaintingFrame PuzzleInstance;

		[Header("-- GameObj --")]
		public PaintingFramePosition Position;

		public bool IsOnTheWall;

		public string IdOnTheWall = string.Empty;

		public Transform FramePosition;

		[Header("-- Tipos --")]
		public PaintingFrame[] Frames;

		private GameObject currentFrame;

		private bool playedSFX;

		/// <summary>
		/// WhatToDo does nothing while this is false. RemovePainting clears it for the 0.6 second
		/// removal delay.
		/// </summary>
		private bool canInteract = true;

		public void SetInteractive(bool val)
		{
			canInteract = val;
		}

		/// <summary>
		/// OnStart is not a Unity message, so it runs only when called. Only a slot whose profile
		/// flag is set copies the saved id; otherwise IdOnTheWall keeps its inspector value.
		/// </summary>
		public void OnStart()
		{
			if (Position == PaintingFramePosition.One && Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame1OnTheWall)
			{
				IdOnTheWall = Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame1OnTheWallId;
			}
			if (Position == PaintingFramePosition.Two && Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame2OnTheWall)
			{
				IdOnTheWall = Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame2OnTheWallId;
			}
			if (Position == PaintingFramePosition.Three && Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame3OnTheWall)
			{
				IdOnTheWall = Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame3OnTheWallId;
			}
			if (Position == PaintingFramePosition.Four && Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame4OnTheWall)
			{
				IdOnTheWall = Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame4OnTheWallId;
			}
			checkPaintingOnTheWall();
			canInteract = true;
		}

		private void checkPaintingOnTheWall()
		{
			// Instantiates the prefab of the entry whose Id equals IdOnTheWall at FramePosition
			// and parents it there, so the spawned frame moves with the slot.
			if (Frames != null && Frames.Length >= 1)
			{
				foreach (PaintingFrame paintingFrame in Frames)
				{
					if (IdOnTheWall == paintingFrame.Id)
					{
						IdOnTheWall = paintingFrame.Id;
						IsOnTheWall = true;
						GameObject frameObject = UnityEngine.Object.Instantiate(paintingFrame.FramePrefab, FramePosition.position, FramePosition.rotation);
						frameObject.transform.parent = FramePosition;
						if (frameObject != null)
						{
							currentFrame = frameObject;
						}
					}
				}
				return;
			}
		}

		public void WhatToDo()
		{
			if (!canInteract)
			{
				return;
			}
			if (PuzzleInstance != null && PuzzleInstance.Solved)
			{
				return;
			}
			// A hung painting is offered for removal first. With none hung and no flower painting
			// in the inventory, a 4 second subtitle appears, with its voice line only the first
			// time for this object. Otherwise the inventory opens.
			if (IsOnTheWall)
			{
				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
				Welmerio_YesOrNoPrompt.Instance.ShowQuestion(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TakePaintingFrameQuestion, base.gameObject, "RemovePainting");
			}
			else if (!Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting1) && !Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting2) && !Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting3) && !Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.FlowerPainting4))
			{
				string tip = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.MissingPaintingFrame;
				Welmerio_HelperMessage.Instance.ShowSubtitle(tip, 4);
				if (!playedSFX)
				{
					playedSFX = true;
					AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);
				}
			}
			else
			{
				Welmerio_Inventory.Instance.ShowInventory();
			}
		}

		public void RemovePainting(bool Yes)
		{
			if (Yes)
			{
				Debug.Log("Remove: " + IdOnTheWall);
				if (currentFrame != null)
				{
					UnityEngine.Object.Destroy(currentFrame);
				}
				IsOnTheWall = false;
				// SetProfileWall runs before IdOnTheWall is cleared because it needs the old id to
				// return that painting to the inventory.
				SetProfileWall(IsOnTheWall, IdOnTheWall);
				IdOnTheWall = string.Empty;
				Debug.Log("Removeed: " + IdOnTheWall);
				AkSoundEngine.PostEvent("play_sx_int_item_painting_pickup", base.gameObject);
				canInteract = false;
				// Interaction stays off and the game stays out of Playing until waitRemoval ends
				// 0.6 seconds later.
				StartCoroutine(waitRemoval());
			}
			else
			{
				canInteract = true;
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
		}

		private global::System.Collections.IEnumerator waitRemoval()
		{
			yield return new WaitForSeconds(0.6f);
			Welmerio_SystemStates.Instance.SetPlayingState();
			canInteract = true;
		}

		/// <summary>
		/// Hangs the painting keyed by id. It destroys any spawned frame, takes that painting out
		/// of the inventory, saves the slot through SetProfileWall, then spawns the new frame.
		/// PuzzleInstance must be assigned here, unlike in WhatToDo. Control returns 0.7 seconds
		/// later.
		/// </summary>
		public void PutPainting(string id)
		{
			if (currentFrame != null)
			{
				UnityEngine.Object.Destroy(currentFrame);
			}
			Debug.Log("Put: " + id);
			IdOnTheWall = id;
			IsOnTheWall = true;
			SetProfileWall(IsOnTheWall, IdOnTheWall);
			checkPaintingOnTheWall();
			AkSoundEngine.PostEvent("play_sx_int_item_painting_place", base.gameObject);
			Debug.Log("Putted: " + id);
			PuzzleInstance.CheckPuzzle();
			StartCoroutine(waitControllAgain());
		}

		private global::System.Collections.IEnumerator waitControllAgain()
		{
			yield return new WaitForSeconds(0.7f);
			Welmerio_SystemStates.Instance.SetPlayingState();
		}

		/// <summary>
		/// Ids "1" to "4" map to FlowerPainting1 to 4, and the inventory flag is the inverse of
		/// onTheWall; any other id changes no inventory entry. For example, slot Two with
		/// PutPainting("3") takes FlowerPainting3 out of the inventory and stores true and "3" for
		/// slot Two. Removing it later puts it back and stores false with an empty id.
		/// </summary>
		private void SetProfileWall(bool onTheWall, string Id)
		{
			switch (Id)
			{
			case "1":
				Welmerio.System.Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.FlowerPainting1, !onTheWall);
				break;
			case "2":
				Welmerio.System.Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.FlowerPainting2, !onTheWall);
				break;
			case "3":
				Welmerio.System.Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.FlowerPainting3, !onTheWall);
				break;
			case "4":
				Welmerio.System.Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.FlowerPainting4, !onTheWall);
				break;
			}
			if (!onTheWall)
			{
				Id = string.Empty;
			}
			if (Position == PaintingFramePosition.One)
			{
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame1OnTheWall = onTheWall;
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame1OnTheWallId = Id;
			}
			if (Position == PaintingFramePosition.Two)
			{
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame2OnTheWall = onTheWall;
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame2OnTheWallId = Id;
			}
			if (Position == PaintingFramePosition.Three)
			{
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame3OnTheWall = onTheWall;
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame3OnTheWallId = Id;
			}
			if (Position == PaintingFramePosition.Four)
			{
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame4OnTheWall = onTheWall;
				Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.WallFrame4OnTheWallId = Id;
			}
		}

		private bool isPlayerFacingPickableObject()
		{
			// Facing is measured from FramePosition, with a wider 95 degree limit than the 85 used
			// by the pickable objects.
			Vector3 from = FramePosition.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle(from, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			if (angle < 95f)
			{
				return true;
			}
			return false;
		}

		private void OnTriggerStay(Collider colider)
		{
			if (colider.tag == "Player")
			{
				interact(colider);
			}
		}

		private void OnTriggerEnter(Collider colider)
		{
			if (colider.tag == "Player")
			{
				interact(colider);
			}
		}

		/// <summary>
		/// Uses the player singleton rather than the collider, so the registration always targets
		/// Welmerio_PlayerControl.Instance.
		/// </summary>
		private void interact(Collider colider)
		{
			if (isPlayerFacingPickableObject())
			{
				Welmerio_PlayerControl.Instance.PActions.SetWallPaintingInteractionObject(this);
				Welmerio_PlayerControl.Instance.PStates.CanIntercatWithPaintWall = true;
			}
			else
			{
				Welmerio_PlayerControl.Instance.PActions.SetWallPaintingInteractionObject(null);
				Welmerio_PlayerControl.Instance.PStates.CanIntercatWithPaintWall = false;
			}
		}

		private void OnTriggerExit(Collider colider)
		{
			if (colider.tag == "Player" && Welmerio_PlayerControl.Instance != null)
			{
				Welmerio_PlayerControl.Instance.PStates.CanIntercatWithPaintWall = false;
				Welmerio_PlayerControl.Instance.PActions.SetWallPaintingInteractionObject(null);
			}
		}
	}
}
