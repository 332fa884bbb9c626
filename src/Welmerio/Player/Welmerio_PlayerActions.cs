/*
 * Carries out the player's actions in the world: healing, growing health, selecting and unlocking
 * glyphs, opening doors, picking up items, receiving rewards, a scream reaction, and forwarding to
 * puzzles, wall paintings and object information. Targets are stored through the Set methods and
 * used later by the action methods. Most actions set the animator's "ActionId" integer and fire
 * its "Action" trigger, and they read or write flags on Player.PStates. Picking up is a two-step
 * flow: PickObject starts the animation and sets IsPickingObject, then FinishPickingItem plays
 * sounds, destroys the item, shows its message and clears the target. Player is filled in Start,
 * so methods that use it need Start to have run with a Welmerio_PlayerControl instance present.
 */
using System.Collections;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.System;

namespace Welmerio.Player
{
    /// <summary>
    /// ActionId values used here are 0 to 3 for pickups by height, 4 for glyph selection, 5 for an
    /// unlocked door, 8 for a locked door, 9 for unlocking a glyph and 10 for the scream reaction,
    /// so the animator's transitions must use the same numbers.
    /// </summary>
    public class Welmerio_PlayerActions : MonoBehaviour
    {
        /// <summary>
        /// Hidden in the inspector and assigned in Start from the singleton; if no instance exists
        /// then, it stays unassigned and every method that dereferences it fails.
        /// </summary>
        [HideInInspector]
        public Welmerio_PlayerControl Player;

        /// <summary>
        /// Current interaction targets; each is replaced by its Set method and read by the matching
        /// action method, so an action only affects whatever was stored last.
        /// </summary>
        Welmerio_Door doorToOpen;
        Welmerio_PickableObject objectToPickup;
        Welmerio_Glyph_Unlocker glyphToUnlock;
        protected Welmerio_WallPaintingFrame wallPaintInteraction;
        protected Welmerio_Puzzle puzzleObj;

        /// <summary>
        /// Target for ShowObjectInformation; while it is null that call does nothing.
        /// </summary>
        Welmerio_ObjectInformation objInformation;

        /// <summary>
        /// Read-only view of the glyph stored by SetUnlockGlyph.
        /// </summary>
        public Welmerio_Glyph_Unlocker GlyphToUnlock
        {
            get
            {
                return glyphToUnlock;
            }
        }

        public Welmerio_Puzzle GetPuzzleObj
        {
            get
            {
                return puzzleObj;
            }
        }

        /// <summary>
        /// Copies the singleton only when it exists, leaving any Player value assigned earlier
        /// unchanged otherwise.
        /// </summary>
        void Start()
        {
            if (Welmerio_PlayerControl.Instance != null)
            {
                Player = Welmerio_PlayerControl.Instance;
            }
        }

        /// <summary>
        /// Returns false while control is disabled, the player is dead, or any busy state (pushing,
        /// taking damage, opening a door, picking up, interacting, selecting a glyph) is set; true
        /// otherwise.
        /// </summary>
        public bool CanInteract()
        {
            if (!Player.CanControl || Player.PStates.IsDead)
            {
                return false;
            }

            if (Player.PStates.IsPushing || Player.PStates.IsRecivingDamage || Player.PStates.IsOpeningDoor || Player.PStates.IsPickingObject || Player.PStates.IsInteracting || Player.PStates.IsPickingObject || Player.PStates.IsSelectingGlyph)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a health item was used and healing started. Nothing is used while
        /// already healing, with no health item, or at full health. Example: 3 health slots give a
        /// maximum of 150; at 120 health one item is used and the coroutine raises health to 150
        /// over about 30 frames.
        /// </summary>
        public bool Heal()
        {
            if (Player.PStates.IsHealing)
            {
                return false;
            }

            Welmerio_Profile current = Welmerio_ProfileManager.Instance.CurrentProfile;
            int objCount = Welmerio_ProfileManager.Instance.GetObjectCount(Welmerio_Object.Id.HealthString);
            if (objCount < 1)
            {
                return false;
            }

            // Each health slot is worth 50 points, matching the 50 used in AddNewHealthSlot.
            float healthPerOb = 50;
            int healthSlots = current.HealthSlots;
            float curr = current.CurrentHealth;
            float hp = healthPerOb * healthSlots;
            if (curr < hp)
            {
                float hpToHax = hp;
                if (hpToHax > hp)
                {
                    hpToHax = hp;
                }
                // The item is used before the coroutine starts, so the count drops even though
                // health climbs over later frames.
                Welmerio_ProfileManager.Instance.UseObject(Welmerio_Object.Id.HealthString);
                StartCoroutine(healing(current, hpToHax));
                // The sound is posted on this component's own GameObject, not the player's.
                AkSoundEngine.PostEvent("play_sx_player_health_recover", gameObject);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only when all orb parts are held. It uses one of each of the three halves, adds one
        /// slot and heals to the new maximum. Example: going from 4 to 5 slots heals toward 250.
        /// The achievement needs more than 5 slots, so it unlocks at the sixth.
        /// </summary>
        public void AddNewHealthSlot()
        {
            Welmerio_ProfileManager prf = Welmerio_ProfileManager.Instance;
            if (prf.HasAllOrbParts())
            {
                prf.UseObject(Welmerio_Object.Id.OrbHalf1);
                prf.UseObject(Welmerio_Object.Id.OrbHalf2);
                prf.UseObject(Welmerio_Object.Id.OrbHalf3);
                prf.CurrentProfile.HealthSlots++;
                float newHealth = 50 * prf.CurrentProfile.HealthSlots;

                // Unlike Heal, this does not check IsHealing before starting the coroutine.
                StartCoroutine(healing(prf.CurrentProfile, newHealth));
                if (prf.CurrentProfile.HealthSlots > 5 && Welmerio_Achievements.Instance != null)
                {
                    Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.ORB_SHARDS);
                }
            }
        }

        /// <summary>
        /// Adds one point per frame, waiting for end of frame, until the target is reached. A
        /// fractional value that would pass the target is clamped to it, e.g. 149.5 becomes 150.5
        /// and is set to 150. If health already meets the target the loop never runs and IsHealing
        /// is set and cleared at once.
        /// </summary>
        IEnumerator healing(Welmerio_Profile prf, float hp)
        {
            Player.PStates.IsHealing = true;
            while (prf.CurrentHealth < hp)
            {
                prf.CurrentHealth++;
                if (prf.CurrentHealth > hp)
                {
                    prf.CurrentHealth = hp;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            // IsHealing is cleared only when the loop ends, so stopping the coroutine early would
            // leave it set and block later Heal calls.
            Player.PStates.IsHealing = false;
        }

        /// <summary>
        /// Finish is reset first so one left from an earlier action cannot end this one at once.
        /// The game state switches to Glyphs for the selection screen, and HideSelectionGlyph is
        /// the matching close.
        /// </summary>
        public void ShowSelectionGlyph()
        {
            Player.PComponents.Animator.ResetTrigger("Finish");
            Player.PStates.IsSelectingGlyph = true;
            Player.PComponents.Animator.SetTrigger("Action");
            Player.PComponents.Animator.SetInteger("ActionId", 4);
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Glyphs);
        }

        /// <summary>
        /// Fires Finish to leave the selection animation and turns the amulet and its VFX off.
        /// </summary>
        public void HideSelectionGlyph()
        {
            Player.PStates.IsSelectingGlyph = false;
            Player.PComponents.Animator.SetTrigger("Finish");
            Player.PAmulet.ActivateVFX(false);
            Player.PAmulet.ActivateAmulet(false, true);
        }

        /// <summary>
        /// Does nothing until SetUnlockGlyph has stored a glyph. It turns the flashlight off and
        /// clears its flag before starting action 9; FinishUnlockGlyph sends the matching Finish
        /// trigger.
        /// </summary>
        public void UnlockGlyph()
        {
            if (glyphToUnlock != null)
            {
                Player.PStates.IsUsingFlashLight = false;
                Player.PFlashLight.TurnOffFlashlight();

                Welmerio_SystemStates.Instance.SetActionState();
                Player.PStates.IsUsingFlashLight = false;
                Player.PFlashLight.TurnOffFlashlight();
                Player.PComponents.Animator.SetInteger("ActionId", 9);
                Player.PComponents.Animator.SetTrigger("Action");
            }
        }

        public void SetUnlockGlyph(Welmerio_Glyph_Unlocker glyph)
        {
            glyphToUnlock = glyph;
        }

        public void FinishUnlockGlyph()
        {
            Player.PComponents.Animator.SetTrigger("Finish");
        }

        public Welmerio_Door GetDoorToOpen()
        {
            return doorToOpen;
        }
        public void SetDoorToOpen(Welmerio_Door obj)
        {
            doorToOpen = obj;
        }

        /// <summary>
        /// Returns without effect when there is no door, CanOpenDoor is false, a door is already
        /// opening, the amulet is in use, or the door itself refuses. A jammed door shows a 2.5
        /// second subtitle and plays a locked sound only for the outside main door. An unlocked
        /// door plays action 5.
        /// </summary>
        public void OpenDoor()
        {
            if (doorToOpen == null || !Player.PStates.CanOpenDoor || Player.PStates.IsOpeningDoor || Player.PStates.IsUsingAmulet || !doorToOpen.CanOpenDoor())
            {
                return;
            }
            if (doorToOpen != null)
            {
                if (doorToOpen.IsJammed)
                {
                    string txt = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedAndWillNeverOpen;
                    Welmerio_HelperMessage.Instance.ShowSubtitle(txt, 2.5f);
                    txt = null;
                    if (doorToOpen.DoorID == DoorId.OutsideMainDoor)
                    {
                        AkSoundEngine.PostEvent("play_sx_int_front_door_locked", doorToOpen.gameObject);
                    }
                    return;
                }

                if (!doorToOpen.IsLocked)
                {
                    Player.PComponents.Animator.SetInteger("ActionId", 5);
                    Player.PComponents.Animator.SetTrigger("Action");
                    Welmerio_SystemStates.Instance.SetActionState();
                }
                else
                {
                    // With the right key, no animation plays: CanOpenDoor is cleared and the
                    // inventory opens so the key can be used there, which also blocks further
                    // OpenDoor calls until the flag is set again.
                    if (doorToOpen.LockedBy == Welmerio_Door.LockMode.Key && doorToOpen.CheckIfHasTheKey())
                    {
                        Player.PStates.CanOpenDoor = false;
                        Welmerio_Inventory.Instance.ShowInventory();
                        return;
                    }
                    // A locked door without a usable key plays action 8. The body is stopped and
                    // made kinematic so it cannot drift, then released 0.2 seconds later by
                    // ReleaseBodyDoor.
                    Player.PStates.IsInteracting = true;
                    Player.PComponents.Animator.SetInteger("ActionId", 8);
                    Player.PComponents.Animator.SetTrigger("Action");
                    Player.PComponents.RigidBody.velocity = Vector3.zero;
                    Player.PComponents.RigidBody.isKinematic = true;
                    // Invoke looks the method up by name, so renaming ReleaseBodyDoor silently
                    // breaks the release and leaves the body kinematic.
                    Invoke("ReleaseBodyDoor", 0.2f);
                }
            }
        }
        void ReleaseBodyDoor()
        {
            Player.PComponents.RigidBody.isKinematic = false;
        }

        /// <summary>
        /// Ignored while a pickup is under way, so the target cannot change in the middle of its
        /// animation. Null clears both the target and CanPickup; a non-null object leaves CanPickup
        /// as it is.
        /// </summary>
        public void SetPickableObject(Welmerio_PickableObject obj)
        {
            if (Player == null)
            {
                return;
            }
            if (Player.PStates.IsPickingObject)
            {
                return;
            }

            objectToPickup = obj;
            if (obj == null)
            {
                Player.PStates.CanPickup = false;
            }
        }
        /// <summary>
        /// Needs CanPickup and a target. Flower paintings and the battery charger are refused with
        /// a subtitle until the backpack has been collected.
        /// </summary>
        public void PickObject()
        {
            if (!Player.PStates.CanPickup)
            {
                return;
            }
            int id = 0;
            if (objectToPickup != null)
            {
                if (objectToPickup.Id == Welmerio_Object.Id.FlowerPainting1 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting2
                    || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting3 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting4
                    || objectToPickup.Id == Welmerio_Object.Id.BatteryCharger)
                {
                    if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Backpack))
                    {
                        string txt = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.CannotPickYet;
                        Welmerio_HelperMessage.Instance.ShowSubtitle(txt, 2.5f);
                        return;
                    }
                }

                // The amulet, when typed as an Object, goes through a cutscene instead of a pick
                // animation and switches on its listed objects, skipping null entries.
                // IsPickingObject is set first so the target stays locked during the cutscene.
                if (objectToPickup.Id == Welmerio_Object.Id.OldGodsAmulet && objectToPickup.Type == Welmerio_PickableObject.ObjectType.Object)
                {
                    Player.PStates.IsPickingObject = true;
                    Player.StartCutsceneGetTheAmulet(objectToPickup.CutSceneObject, objectToPickup);

                    if (objectToPickup.ObjectsToActivate != null)
                    {
                        for (int i = 0; i < objectToPickup.ObjectsToActivate.Length; i++)
                        {
                            if (objectToPickup.ObjectsToActivate[i] != null)
                            {
                                objectToPickup.ObjectsToActivate[i].SetActive(true);
                            }
                        }
                    }
                    return;
                }

                // Maps the pick height to an animation id: Up and UpClose both use 3, Middle 1,
                // MiddleClose 2, Down 0; any other value keeps the starting 0, the same as Down.
                switch (objectToPickup.PickPosition)
                {
                    case Welmerio_PickableObject.Position.Up:
                        id = 3;
                        break;
                    case Welmerio_PickableObject.Position.Middle:
                        id = 1;
                        break;
                    case Welmerio_PickableObject.Position.Down:
                        id = 0;
                        break;
                    case Welmerio_PickableObject.Position.UpClose:
                        id = 3;
                        break;
                    case Welmerio_PickableObject.Position.MiddleClose:
                        id = 2;
                        break;
                    default:
                        break;
                }

                Player.PComponents.Animator.SetInteger("ActionId", id);
                Player.PComponents.Animator.SetTrigger("Action");
                Player.PStates.IsPickingObject = true;
            }
        }
        /// <summary>
        /// Expected after the pick animation ends. The backpack model appears only on its first
        /// pickup, since the check runs before the item counts as collected. The generic pickup
        /// sound plays for every item, with item-specific sounds added on top.
        /// </summary>
        public void FinishPickingItem()
        {
            if (objectToPickup != null)
            {
                if (objectToPickup.Id == Welmerio_Object.Id.Backpack && !Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Backpack))
                {
                    Player.PBackPack.BackackGO.SetActive(true);
                    AkSoundEngine.PostEvent("play_sx_int_item_backpack_pickup", Player.PComponents.PlayerGO);
                }
                if (objectToPickup.Id == Welmerio_Object.Id.Flashlight)
                {
                    Player.PFlashLight.FLightGO.SetActive(true);
                    AkSoundEngine.PostEvent("play_vx_alex_wild_confused", Player.gameObject);
                }

                if(objectToPickup.Id == Welmerio_Object.Id.LightDisc1 ||
                    objectToPickup.Id == Welmerio_Object.Id.LightDisc2 || objectToPickup.Id == Welmerio_Object.Id.LightDisc3)
                {
                    AkSoundEngine.PostEvent("play_vx_alex_wild_confused", Player.gameObject);
                }

                AkSoundEngine.PostEvent("play_sx_int_item_backpack_pickup", Player.PComponents.PlayerGO);
                if (objectToPickup.Id == Welmerio_Object.Id.FlowerPainting1 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting2 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting3 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting4)
                {
                    AkSoundEngine.PostEvent("play_sx_int_item_painting_pickup", Player.PComponents.PlayerGO);
                }
                if(objectToPickup.Id == Welmerio_Object.Id.GoldenWombTotem || objectToPickup.Id == Welmerio_Object.Id.BurningCrimsonTotem || 
                    objectToPickup.Id == Welmerio_Object.Id.MoonchildTotem || objectToPickup.Id == Welmerio_Object.Id.TellurianTotem){
                    AkSoundEngine.PostEvent("play_mx_forest_sti_idol_collect", Player.PComponents.Camera.gameObject);
                }
                if (objectToPickup.Id == Welmerio_Object.Id.OrbHalf1 || objectToPickup.Id == Welmerio_Object.Id.OrbHalf2 || objectToPickup.Id == Welmerio_Object.Id.OrbHalf3)
                {
                    AkSoundEngine.PostEvent("play_mx_universal_sti_moonorb_piece_collect", Player.PComponents.Camera.gameObject);
                }
                if(objectToPickup.Id == Welmerio_Object.Id.Crank){
                    AkSoundEngine.PostEvent("play_mx_universal_sti_tension_nontonal_a", Player.PComponents.Camera.gameObject);
                }
                if(objectToPickup.Id == Welmerio_Object.Id.Sword){
                    AkSoundEngine.PostEvent("play_mx_subterrain_sti_lightsword_collect", Player.PComponents.Camera.gameObject);
                }

                // The item's own finish event runs before Destroy. Unity destroys objects at the
                // end of the frame, so objectInfoDisplay can still read the item's fields.
                objectToPickup.FinishPickableEvent();
                Destroy(objectToPickup.gameObject);

                objectInfoDisplay();
            }
            // Cleared even when there was no target, so a later call cannot act on a stale item.
            // IsPickingObject is not reset here.
            objectToPickup = null;
            Player.PStates.CanPickup = false;
        }

        /// <summary>
        /// Runs only when the item asks for a pickup message and a message instance exists. Page
        /// files open their page content. Other items may render a 3D preview and play sounds; only
        /// Object types get a title, others use an empty one.
        /// </summary>
        void objectInfoDisplay()
        {
            if (objectToPickup != null)
            {
                if (objectToPickup.ShowPickupMessage && Welmerio_Message.Instance != null)
                {
                    string title = string.Empty;

                    if (objectToPickup.Type == Welmerio_PickableObject.ObjectType.Object)
                    {
                        // The object id's integer value is used as an index into the name list, so
                        // enum order and list order must match.
                        title = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)objectToPickup.Id].Title;
                    }
                    if (objectToPickup.Type != Welmerio_PickableObject.ObjectType.PageFile)
                    {
                        if (objectToPickup.UI3dPrefab != null && Welmerio_UI3DItem.Instance != null)
                        {
                            bool collected = true;
                            if (objectToPickup.Id == Welmerio_Object.Id.FlowerPainting1 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting2
                                || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting3 || objectToPickup.Id == Welmerio_Object.Id.FlowerPainting4)
                            {
                                // Flower paintings are rendered with collected set to false,
                                // unlike every other item.
                                collected = false;
                            }

                            bool orbCompleted = false;
                            Welmerio_ProfileManager info = Welmerio_ProfileManager.Instance;
                            if (objectToPickup.Id == Welmerio_Object.Id.OrbHalf1 || objectToPickup.Id == Welmerio_Object.Id.OrbHalf2 || objectToPickup.Id == Welmerio_Object.Id.OrbHalf3)
                            {
                                // When this half completes the orb, the completed orb's render,
                                // title and message replace the half's, and only one message is
                                // shown.
                                if (info.HasAllOrbParts())
                                {
                                    Welmerio_UI3DItem.Instance.RenderCompletedOrb();
                                    title = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)Welmerio_Object.Id.CompletedOrb].Title;
                                    Welmerio_Message.Instance.ShowMessage(title, null, true, Welmerio_Object.Id.CompletedOrb);
                                    AkSoundEngine.PostEvent("play_sx_item_moonorb_assemble", gameObject);
                                    orbCompleted = true;
                                }

                            }
                            if (!orbCompleted)
                            {
                                Welmerio_UI3DItem.Instance.RenderCollectedObject(objectToPickup.UI3dPrefab, collected);
                                Welmerio_Message.Instance.ShowMessage(title, null, true, objectToPickup.Id);
                            }
                        }
                        // Flower paintings skip the generic sound because they already got their
                        // own painting sound in FinishPickingItem.
                        if (objectToPickup.Id != Welmerio_Object.Id.FlowerPainting1 && objectToPickup.Id != Welmerio_Object.Id.FlowerPainting2
                                && objectToPickup.Id != Welmerio_Object.Id.FlowerPainting3 && objectToPickup.Id != Welmerio_Object.Id.FlowerPainting4) { 
                            AkSoundEngine.PostEvent("play_sx_int_item_generic_pickup", Player.PComponents.Camera.gameObject);
                        }

                        if (objectToPickup.Id == Welmerio_Object.Id.OldGodsAmulet ||
                           objectToPickup.Id == Welmerio_Object.Id.GoldenWombTotem || 
                           objectToPickup.Id == Welmerio_Object.Id.BurningCrimsonTotem ||
                           objectToPickup.Id == Welmerio_Object.Id.MoonchildTotem ||
                           objectToPickup.Id == Welmerio_Object.Id.TellurianTotem ||
                           objectToPickup.Id == Welmerio_Object.Id.SwanHeart ||
                           objectToPickup.Id == Welmerio_Object.Id.Sword)
                        {
                            AkSoundEngine.PostEvent("play_sx_ui_important_item_pickup", Player.PComponents.Camera.gameObject);
                        }
                    }

                    else
                    {
                        Welmerio_Message.Instance.ShowPageContent(objectToPickup.PageId.ToString(), objectToPickup.Texture, null, null);
                        AkSoundEngine.PostEvent("play_sx_int_item_paper_pickup", Player.PComponents.PlayerGO);
                    }
                }
            }
        }
        /// <summary>
        /// Adds one unit of the item to the profile, then renders the given 3D object as collected
        /// and shows its title message. The title uses the same id-as-index lookup as
        /// objectInfoDisplay.
        /// </summary>
        public void ReceiveReward(GameObject ui3D, Welmerio_Object.Id id)
        {
            Welmerio_ProfileManager.Instance.CollectObject(id, 1);
            string title = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)id].Title;
            Welmerio_UI3DItem.Instance.RenderCollectedObject(ui3D, true);
            Welmerio_Message.Instance.ShowMessage(title, null, true, id);
        }

        /// <summary>
        /// Same as ReceiveReward but only updates the profile, with no render or message.
        /// </summary>
        public void ReceiveRewardNoRender(Welmerio_Object.Id id)
        {
            Welmerio_ProfileManager.Instance.CollectObject(id, 1);
        }

        /// <summary>
        /// Starts the reaction one second later through a named Invoke, so renaming
        /// screamReactAnimation breaks it.
        /// </summary>
        public void TB_ScreamReact()
        {
            Invoke("screamReactAnimation", 1f);
        }

        /// <summary>
        /// Vibrates the controller, shakes the camera, enters the action state and plays action 10.
        /// </summary>
        void screamReactAnimation()
        {
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);
            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            Welmerio_SystemStates.Instance.SetActionState();
            Player.PComponents.Animator.SetInteger("ActionId", 10);
            Player.PComponents.Animator.SetTrigger("Action");
        }

        public void SetPuzzle(Welmerio_Puzzle obj)
        {
            puzzleObj = obj;
        }

        /// <summary>
        /// Does nothing while no puzzle is stored.
        /// </summary>
        public void StartPuzzle()
        {
            if (puzzleObj != null)
            {
                puzzleObj.StartPuzzle();
                return;
            }
        }

        public Welmerio_WallPaintingFrame GetPaintingFrameInteraction()
        {
            return wallPaintInteraction;
        }

        public void SetWallPaintingInteractionObject(Welmerio_WallPaintingFrame obj)
        {
            wallPaintInteraction = obj;
        }

        /// <summary>
        /// Forwards the painting id to the current frame; it is ignored when no frame is stored.
        /// </summary>
        public void PutPaintingOnTheWall(string id)
        {
            if (wallPaintInteraction != null)
            {
                wallPaintInteraction.PutPainting(id);
            }
        }

        /// <summary>
        /// Lets the frame decide what happens only when neither the yes/no prompt nor a message is
        /// visible, so a second dialog cannot open on top of one already shown.
        /// </summary>
        public void InteractToWallPainting()
        {
            if (wallPaintInteraction != null)
            {
                if (!Welmerio_YesOrNoPrompt.Instance.IsVisible && !Welmerio_Message.Instance.IsVisible)
                {
                    wallPaintInteraction.WhatToDo();
                }
            }
        }

        public void SetObjectInformation(Welmerio_ObjectInformation obj)
        {
            objInformation = obj;
        }

        /// <summary>
        /// Forwards to the stored object; nothing happens when none is set.
        /// </summary>
        public void ShowObjectInformation()
        {
            if(objInformation != null)
            {
                objInformation.ShowInformation();
            }
        }
    }
}
