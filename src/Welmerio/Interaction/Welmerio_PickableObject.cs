/*
 * Marks a scene item the player can pick up and records its collection in the player profile.
 * While the Player-tagged collider is in the trigger, interact registers this object with the
 * player's actions only if the player faces it and it is unlocked, and trigger exit clears that
 * registration. FinishPickableEvent is the public entry point: it writes the collection to the
 * profile and fires achievements, tips and sound events. Shortly after Start, a coroutine checks
 * the profile and destroys the object if it was already collected, so a reloaded scene does not
 * offer it again.
 */
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Scene.CutScene;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.Interaction
{
	public class Welmerio_PickableObject : MonoBehaviour
	{
		/// <summary>
		/// Object items are recorded by Id through CollectObject, while PageFile items are recorded
		/// by PageId through CollectPage.
		/// </summary>
		public enum ObjectType
		{
			Object,
			PageFile
		}

		public enum Position
		{
			Up,
			Middle,
			Down,
			UpClose,
			MiddleClose
		}

		[Header("Options")]
		public bool IsLocked;

		public ObjectType Type;

		public Position PickPosition;

		public Sprite Texture;

		public GameObject UI3dPrefab;

		public Welmerio_Object.Id Id;

		public int PageId;

		public bool ShowPickupMessage;

		/// <summary>
		/// OrbId and HealthStringId default to -1, which means not set. Only values above -1 are
		/// checked against or written to the profile, and only when Id is HealthString or one of
		/// the three OrbHalf ids.
		/// </summary>
		[Header("Orbs and Health Strings")]
		public int OrbId = -1;

		public int HealthStringId = -1;

		[Header("Other")]
		public GameObject ActivateAfterCollect;

		public GameObject[] ObjectsToActivate;

		public Welmerio_CutScene CutSceneObject;

		public Welmerio_WwiseAudioTrigger AudioSourceForMusic;

		public Transform Book2GroundPosition;

		/// <summary>
		/// Player control taken from the last Player collider that entered or stayed in the
		/// trigger. OnTriggerExit uses it to clear the pickup registration.
		/// </summary>
		private Welmerio_PlayerControl cpc;

		private Transform pickableTransform;

		private void Start()
		{
			pickableTransform = base.transform;
			StartCoroutine(CheckPickedObjects());
			// The amulet starts its sound events here, and FinishPickableEvent stops the spawn and
			// drone events on pickup.
			if (Id == Welmerio_Object.Id.OldGodsAmulet && Type == ObjectType.Object)
			{
				AkSoundEngine.PostEvent("play_sx_env_aura", base.gameObject);
				AkSoundEngine.PostEvent("play_mx_house_sti_amulet_spawn", base.gameObject);
				AkSoundEngine.PostEvent("play_mx_universal_sti_drone_nontonal_a", base.gameObject);
			}
		}

		private global::System.Collections.IEnumerator CheckPickedObjects()
		{
			// The check runs 0.1 seconds after Start. If at that point Id is None or below, or the
			// profile manager or current profile is null, nothing is checked and the object stays.
			yield return new WaitForSeconds(0.1f);
			if (Id > Welmerio_Object.Id.None && Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
			{
				// Book2 is moved to the ground pose only while it is uncollected,
				// MistcElementLocked returns true for its key, and a ground transform is assigned.
				// SetParent(null) detaches it so the new world pose is not affected by a parent.
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Book2 && !Welmerio_ProfileManager.Instance.CollectedObject(Id) && Welmerio_ProfileManager.Instance.MistcElementLocked("0Life") && Book2GroundPosition != null)
				{
					pickableTransform.SetParent(null);
					pickableTransform.position = Book2GroundPosition.position;
					pickableTransform.rotation = Book2GroundPosition.rotation;
				}
				if (Type == ObjectType.Object && Welmerio_ProfileManager.Instance.CollectedObject(Id))
				{
					// For health strings and orb halves, the shared Id alone is not enough. The
					// object is destroyed only if its own HealthStringId or OrbId is recorded, so
					// copies with other numbers stay.
					if (Id == Welmerio_Object.Id.HealthString || Id == Welmerio_Object.Id.OrbHalf1 || Id == Welmerio_Object.Id.OrbHalf2 || Id == Welmerio_Object.Id.OrbHalf3)
					{
						if (HealthStringId > -1 && Welmerio_ProfileManager.Instance.CollectedHString(HealthStringId))
						{
							Object.Destroy(base.gameObject);
						}
						if (OrbId > -1 && Welmerio_ProfileManager.Instance.CollectedOrb(OrbId))
						{
							Object.Destroy(base.gameObject);
						}
					}
					else
					{
						Object.Destroy(base.gameObject);
					}
				}
				else if (Type == ObjectType.PageFile && Welmerio_ProfileManager.Instance.CollectedPage(PageId))
				{
					Object.Destroy(base.gameObject);
				}
			}
		}

		/// <summary>
		/// Does nothing when no profile manager exists. For a PageFile, only CollectPage runs,
		/// because every later block also requires Type Object.
		/// </summary>
		public void FinishPickableEvent()
		{
			if (Welmerio_ProfileManager.Instance != null)
			{
				if (Type == ObjectType.Object)
				{
					// GasGallon and Sword are collected with an amount of 2; every other object
					// uses 1.
					if (Id == Welmerio_Object.Id.GasGallon)
					{
						Welmerio_ProfileManager.Instance.CollectObject(Id, 2);
					}
					else if (Id == Welmerio_Object.Id.Sword)
					{
						Welmerio_ProfileManager.Instance.CollectObject(Id, 2);
						if (Welmerio_Achievements.Instance != null)
						{
							Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.GET_SWORD, 1);
						}
					}
					else
					{
						Welmerio_ProfileManager.Instance.CollectObject(Id, 1);
					}
					// Besides the Id, the numbered string or orb half is recorded, so
					// CheckPickedObjects can tell this copy apart from the others.
					if (Id == Welmerio_Object.Id.HealthString || Id == Welmerio_Object.Id.OrbHalf1 || Id == Welmerio_Object.Id.OrbHalf2 || Id == Welmerio_Object.Id.OrbHalf3)
					{
						if (HealthStringId > -1)
						{
							Welmerio_ProfileManager.Instance.CollectHString(HealthStringId);
						}
						if (OrbId > -1)
						{
							Welmerio_ProfileManager.Instance.CollectOrb(OrbId);
						}
					}
				}
				else
				{
					Welmerio_ProfileManager.Instance.CollectPage(PageId);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Sword && Welmerio_Achievements.Instance != null)
				{
					Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.SWORD_ROOM);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.HealthString && Welmerio_Achievements.Instance != null)
				{
					Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.PUPPET_STRINGS);
				}
				// The amulet never activates ActivateAfterCollect.
				if (Id != Welmerio_Object.Id.OldGodsAmulet && Type == ObjectType.Object && ActivateAfterCollect != null)
				{
					ActivateAfterCollect.SetActive(true);
				}
				if (Id == Welmerio_Object.Id.OldGodsAmulet && Type == ObjectType.Object)
				{
					AkSoundEngine.PostEvent("stop_mx_house_sti_amulet_spawn", base.gameObject);
					AkSoundEngine.PostEvent("stop_mx_universal_sti_drone_nontonal_a", base.gameObject);
				}
				// The backpack tutorial shows once per profile, for 15 seconds, after the first
				// Object pickup that is not a health string, the amulet or the flashlight.
				// VisualizeGuide marks it as seen, so this condition fails afterwards.
				if (Type == ObjectType.Object && Id != Welmerio_Object.Id.HealthString && Id != Welmerio_Object.Id.OldGodsAmulet && Id != Welmerio_Object.Id.Flashlight && !Welmerio_ProfileManager.Instance.VisualizedGuide("BackpackTutorial"))
				{
					Welmerio_HelperMessage.Instance.ShowInventory(15f);
					Welmerio_ProfileManager.Instance.VisualizeGuide("BackpackTutorial");
				}
				// The heal tip likewise shows once per profile, on the first health string picked
				// up.
				if (Id == Welmerio_Object.Id.HealthString && Type == ObjectType.Object && !Welmerio_ProfileManager.Instance.VisualizedGuide("HealTip"))
				{
					string healTip = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.HealTip;
					Welmerio_HelperMessage.Instance.ShowTipText(healTip, 15f);
					Welmerio_ProfileManager.Instance.VisualizeGuide("HealTip");
				}
				if (Id == Welmerio_Object.Id.SwanHeart && Type == ObjectType.Object)
				{
					if (Welmerio_Achievements.Instance != null)
					{
						Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.GET_SWAN_HEART, 1);
					}
					// The swan heart, book, crank, disc and teddy part events are posted on the
					// player camera's GameObject rather than on this object.
					AkSoundEngine.PostEvent("stop_mx_attic_amb", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
					AkSoundEngine.PostEvent("play_mx_attic_sti_collect_swanheart", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Id == Welmerio_Object.Id.SwanHeart && Type == ObjectType.Object && !Welmerio_ProfileManager.Instance.VisualizedGuide("SorryTipDeux"))
				{
					string sorryTipDeux = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.SorryTipDeux;
					Welmerio_HelperMessage.Instance.ShowTipText(sorryTipDeux, 15f);
					Welmerio_ProfileManager.Instance.VisualizeGuide("SorryTipDeux");
				}
				if (Id == Welmerio_Object.Id.ArtRoomKey && Type == ObjectType.Object && AudioSourceForMusic != null)
				{
					AudioSourceForMusic.ExternalPlay(4f);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Book4)
				{
					AkSoundEngine.PostEvent("play_mx_house_tome_collect_01", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Book2)
				{
					AkSoundEngine.PostEvent("play_mx_house_tome_collect_02", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Book3)
				{
					AkSoundEngine.PostEvent("play_mx_house_tome_collect_03", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Book1)
				{
					AkSoundEngine.PostEvent("play_mx_house_tome_collect_final_01", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && Id == Welmerio_Object.Id.Crank)
				{
					AkSoundEngine.PostEvent("play_mx_subterrain_crank_collect", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && (Id == Welmerio_Object.Id.LightDisc1 || Id == Welmerio_Object.Id.LightDisc2 || Id == Welmerio_Object.Id.LightDisc3))
				{
					AkSoundEngine.PostEvent("play_mx_house_artifact_ring_collect", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
				if (Type == ObjectType.Object && (Id == Welmerio_Object.Id.TeddyBody || Id == Welmerio_Object.Id.TeddyHead || Id == Welmerio_Object.Id.TeddyLegs))
				{
					AkSoundEngine.PostEvent("play_mx_house_bear_piece_collect", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				}
			}
		}

		/// <summary>
		/// The angle between the player's forward vector and the direction to this object must be
		/// under 85 degrees. An object straight ahead gives 0 and passes; one directly to the side
		/// gives 90 and fails. Returns false when there is no player.
		/// </summary>
		private bool isPlayerFacingPickableObject()
		{
			if (Welmerio_PlayerControl.Instance == null || Welmerio_PlayerControl.Instance.PComponents.PTransform == null)
			{
				return false;
			}
			Vector3 from = pickableTransform.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle(from, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			if (angle < 85f)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enter and every physics step inside both call interact, so turning toward or away from
		/// the object updates whether it can be picked.
		/// </summary>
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

		private void interact(Collider colider)
		{
			cpc = colider.GetComponent<Welmerio_PlayerControl>();
			if (cpc != null)
			{
				if (isPlayerFacingPickableObject() && !IsLocked)
				{
					cpc.PActions.SetPickableObject(this);
					cpc.PStates.CanPickup = true;
				}
				else
				{
					cpc.PActions.SetPickableObject(null);
					cpc.PStates.CanPickup = false;
				}
			}
		}

		private void OnTriggerExit(Collider colider)
		{
			// Uses the cached player control; if no collider ever passed interact's GetComponent
			// check, nothing is cleared.
			if (colider.tag == "Player" && cpc != null)
			{
				cpc.PStates.CanPickup = false;
				cpc.PActions.SetPickableObject(null);
			}
		}
	}
}
