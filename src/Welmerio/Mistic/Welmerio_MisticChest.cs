/*
 * Runs one of a linked pair of chests that together guard a heart item. Each chest glows brighter
 * while powered and fades back when idle. The first chest to be unlocked just takes the base
 * unlock. Unlocking the second chest, once Other is already unlocked, switches to CanOpen: it
 * enters the puzzle game state, moves the camera in and lets Loop swing the lid open. When the lid
 * reaches its open pose, GetHeart collects the item, shows its name and opens the portals.
 */
using UnityEngine;
using System.Collections;

using Welmerio.Mistic;
using Welmerio.Interaction;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Scene;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticChest : Welmerio_MisticObject
	{
		public Welmerio_MisticChest Other;
		public Transform ChestLid;
		public GameObject Heart;
		public GameObject Ui3D;
		public Transform OpenLidTransform;
		public Transform CameraPosition;
		public float LidOpeningSpeed;
		public Material Emissive;
		public Color ActiveColor;
		public Color InactiveColor;

		/// <summary>
		/// Item granted by GetHeart. Its integer value also indexes the localized object names.
		/// </summary>
		private Welmerio_Object.Id Id = Welmerio_Object.Id.SwanHeart;

		private Welmerio_MisticChest.State state;
		/// <summary>
		/// Current emission strength. Loop ramps it by 0.1 per frame, between 2 when idle and 20
		/// when powered.
		/// </summary>
		private float emss = 2f;

		[Header("Portals")]
		public Welmerio_ScenePortal[] Portals;

		[Header("GameObjects After")]
		public GameObject[] DestroyAfter;
		public GameObject[] EnableAfter;

		public override void Init()
		{
			setEmission(InactiveColor, 2f);
			// Portals stay closed unless both chests of the pair were saved as unlocked.
			enablePortals(IsUnlocked && Other.IsUnlocked);
		}

		public override void UnlockElement()
		{
			if (Other.IsUnlocked)
			{
				state = Welmerio_MisticChest.State.CanOpen;

				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);

				Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition);

				Welmerio_PlayerControl.Instance.PComponents.Camera.SetDOFSettings(2f, 20f);

				AkSoundEngine.PostEvent("play_sx_env_wooden_crate_open", ChestLid.gameObject);
			}
			else
			{
				base.UnlockElement();
			}

			setEmission(ActiveColor, 12f);
		}

		public override void Loop()
		{
			if(IsReceivingPower)
			{
				if(emss < 20f)
				{
					emss += 0.1f;
				}

				setEmission(ActiveColor, emss);
			}
			else if(state == State.Idle)
			{
				if(emss > 2f)
				{
					emss -= 0.1f;
				}
				setEmission(InactiveColor, emss);
			}

			if(state == State.CanOpen)
			{
				openLid();
			}
		}

		private void openLid()
		{
			setEmission(ActiveColor, 20f);

			// Turns the lid around its local X axis by LidOpeningSpeed degrees per second. The
			// open test compares raw localEulerAngles.x values, which Unity reports in the range 0
			// to 360.
			ChestLid.localRotation = Quaternion.Euler(-(LidOpeningSpeed * Time.deltaTime), 0f, 0f) * ChestLid.localRotation;
			float subtractValue = ChestLid.localEulerAngles.x - OpenLidTransform.localEulerAngles.x;

			if (Mathf.Abs(subtractValue) < 2f)
			{
				ChestLid.localRotation = OpenLidTransform.localRotation;

				// Snapping to the exact open rotation comes first, then the base unlock, and then
				// the object swaps.
				base.UnlockElement();

				if(DestroyAfter != null && DestroyAfter.Length > 0)
				{
					for(int i = 0; i < DestroyAfter.Length; i++)
					{
						Destroy(DestroyAfter[i]);
					}
				}

				if(EnableAfter != null && EnableAfter.Length > 0)
				{
					for(int i = 0; i < EnableAfter.Length; i++)
					{
						EnableAfter[i].SetActive(true);
					}
				}


				StartCoroutine(GetHeart());

				state = Welmerio_MisticChest.State.Idle;
			}
		}

		private IEnumerator GetHeart()
		{
			yield return new WaitForSeconds(0.5f);

			setEmission(ActiveColor, 20f);

			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.ShowItem);

			Welmerio_ProfileManager.Instance.CollectObject(Id, 1);

			// The name lookup assumes the Objects array has an entry at index (int)Id.
			string name = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)Id].Title;

			Welmerio_UI3DItem.Instance.RenderCollectedObject(Ui3D, true);

			Welmerio_Message.Instance.ShowMessage(name, null, true, Id);

			enablePortals(true);

			Destroy(Heart);

			// Removes only the paired chest's component, while this chest's whole object goes
			// after 1 second.
			Destroy(Other);

			Destroy(gameObject, 1f);

			AkSoundEngine.PostEvent("play_mx_attic_sti_collect_swanheart", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
		}

		private void enablePortals(bool e)
		{
			if (Portals != null && Portals.Length > 0)
			{
				for (int i = 0; i < Portals.Length; i++)
				{
					Portals[i].CanLoadScene = e;
				}
			}
		}

		private void setEmission(Color c, float v)
		{
			// Scales the colour by a gamma-converted strength, so v 2 gives about 1.35 times c.
			// The value is written to the assigned Emissive material itself, so every renderer
			// sharing that material changes.
			Color f =  c * Mathf.LinearToGammaSpace(v);
			Emissive.SetColor("_EmissionColor", f);
		}

		private enum State
		{
			Idle,
			CanOpen
		}
	}
}
