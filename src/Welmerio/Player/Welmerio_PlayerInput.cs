/*
 * Reads player 0's controls and turns them into movement and actions for the shared player object.
 * FixedUpdate feeds the movement axes to the physics component unless the player is locked out,
 * dead, repositioning or the game is not in the Playing state. HandleInput runs a chain of
 * interaction checks where the first match acts and returns, and then handles inventory, pause,
 * flashlight, amulet and glyph controls. The flashlight toggle lives in usingFlashLight and is
 * copied into the shared states on each call, and the amulet can only engage while the flashlight
 * is on. Two coroutines delay amulet engagement and glyph switching, and the vibration helpers do
 * nothing under mouse-and-keyboard input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; //Allow the use of list

using Welmerio.System;
using Welmerio.Menu;
using Welmerio.Interaction;
using Welmerio.IGUI;

namespace Welmerio.Player
{
	public class Welmerio_PlayerInput : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start from the player singleton; every handler dereferences it, so it has to
		/// be set before FixedUpdate or HandleInput run.
		/// </summary>
		[HideInInspector]public Welmerio_PlayerControl Player;

		/// <summary>
		/// Player 0 of the input library, fetched in Awake; the axis and button names used below
		/// must match the actions in its configuration.
		/// </summary>
		private Rewired.Player rw_Player;

		/// <summary>
		/// Flashlight on/off as decided by this class; at the end of each HandleInput it is copied
		/// into PStates.IsUsingFlashLight.
		/// </summary>
		private bool usingFlashLight = false;
		/// <summary>
		/// Latch set when the amulet engages during a hold, so it activates once per hold; cleared
		/// when the button is released or any amulet condition fails.
		/// </summary>
		private bool amuletActivatedFL = false;

		/// <summary>
		/// The amulet's 0.1 s engage delay and the 0.15 s glyph change lock; they are cached so the
		/// coroutines allocate nothing each time they run.
		/// </summary>
		private WaitForSeconds amuletDelay = new WaitForSeconds(0.1f);
		private WaitForSeconds glyphChangeDelay = new WaitForSeconds(0.15f);

		void Awake()
		{
			rw_Player = Rewired.ReInput.players.GetPlayer(0);
			// Registering for every input event lets OnInputUpdate report player activity no
			// matter which action fired.
			rw_Player.AddInputEventDelegate(OnInputUpdate, Rewired.UpdateLoopType.Update);
		}

		void OnDestroy()
		{
			if (rw_Player != null)
			{
				// Removes the same delegate and loop type that Awake added, so the input library
				// no longer calls into a destroyed component.
				rw_Player.RemoveInputEventDelegate(OnInputUpdate, Rewired.UpdateLoopType.Update);
			}
		}
		
		void Start() 
		{
			if (Welmerio_PlayerControl.Instance != null)
			{
				this.Player = Welmerio_PlayerControl.Instance;
			}
		}

		/// <summary>
		/// The early returns leave the last input stored in the physics component untouched,
		/// whereas the lockout branch below explicitly zeroes it and clears IsMoving.
		/// </summary>
		void FixedUpdate()
		{
			if (this.Player.PPhysics == null)
			{
				return;
			}
			
			if (this.Player.PStates.IsRepositioning || this.Player.PStates.IsSitted)
			{
				return;
			}

			if (Player.PComponents.Camera.FreeCameraEnabled)
			{
				return;
			}

			if (!Player.CanControl || Player.PStates.IsDead || Player.PStates.IsDying ||
				Welmerio_SystemStates.Instance != null && Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				Player.PPhysics.SetInput(0, 0);
				this.Player.PStates.IsMoving = false;
			}
			else
			{
				// SetInput takes vertical before horizontal, matching its (ver, hor) parameters.
				Player.PPhysics.SetInput(rw_Player.GetAxis("Move Vertical"),
					                      rw_Player.GetAxis("Move Horizontal"));
				// Do turns the stored input into animator and turning values; it runs only when
				// the player may move.
				Player.PPhysics.Do();
			}
		}

		void OnInputUpdate(Rewired.InputActionEventData data)
		{    
			// Any axis away from zero or any button press or release counts as activity.
			if (data.GetAxis() != 0.0f ||
			    data.GetButtonDown() ||
			    data.GetButtonUp())
			{
				this.Player.PlayerUsedInput();
			}
		}

		/// <summary>
		/// The interaction branches form one else-if chain checked top to bottom, so when several
		/// apply at once, say a pickup and a door, the earlier one (pickup) wins and the method
		/// returns before flashlight and amulet handling. The Symbol branch does not return, so
		/// inventory, pause and everything after it still run that frame.
		/// </summary>
		public void HandleInput()
		{
			if (this.Player.PComponents.Camera.FreeCameraEnabled)
			{
				return;
			}

			// While control is locked or the player is taking damage nothing else is processed;
			// the only exit handled here is getting up from the bed by pushing either movement
			// axis when CanGetUp is set.
			if (!this.Player.CanControl || this.Player.PStates.IsRecivingDamage)
			{
				if (this.Player.PStates.IsSitted)
				{
					if (this.Player.PStates.CanGetUp)
					{
						if (rw_Player.GetAxis("Move Vertical") != 0.0f ||
						    rw_Player.GetAxis("Move Horizontal") != 0.0f)
						{
							this.Player.GetUpFromBed();
						}
					}
				}
				return;
			}

			// Running needs the Run button held, the amulet not in use, and CanRun or CanJog; in
			// every other case IsRunning is cleared on each call.
			if (this.Player.PStates.CanRun || this.Player.PStates.CanJog)
			{
				if (rw_Player.GetButton("Run") &&
				    !this.Player.PStates.IsUsingAmulet)
				{
					this.Player.PStates.IsRunning = true;
				}
				else
				{
					this.Player.PStates.IsRunning = false;
				}
			}
			else
			{
				this.Player.PStates.IsRunning = false;
			}

			if (rw_Player.GetButtonDown("Heal") &&
			    this.Player.PActions.CanInteract())
			{
				this.Player.PActions.Heal();
				return;
			}
			else
			if (rw_Player.GetButtonDown("Interact") &&
			    this.Player.PStates.CanUnlockGlyph &&
			    !this.Player.PStates.IsUsingAmulet &&
			    this.Player.PActions.CanInteract() &&
			    this.Player.PActions.GlyphToUnlock != null)
			{
				this.Player.PActions.UnlockGlyph();
				return;
			}
			else
			if (rw_Player.GetButtonDown("Interact") &&
			    this.Player.PStates.CanPickup &&
			    !this.Player.PStates.IsUsingAmulet &&
			    this.Player.PActions.CanInteract())
			{
				this.Player.PActions.PickObject();
				return;
			}
			else
			if (this.Player.PStates.CanInteractWithCharger &&
				   rw_Player.GetButtonDown("Interact") &&
				   !this.Player.PStates.IsUsingAmulet &&
				   this.Player.PActions.CanInteract() &&
			    !Welmerio_YesOrNoPrompt.Instance.IsVisible)
			{
				// Checks run in order: an unpowered generator shows an out-of-power message; no
				// charger collected and nothing on the jack shows input help; charger collected
				// but not on the jack opens the inventory to place it; charger on the jack and not
				// in the inventory either opens the inventory for a battery when idle (after a
				// battery has been collected) or takes the batteries back otherwise. The branch
				// returns in every case.
				if (Welmerio_Charger.Instance.CheckGenerator &&
				    !Welmerio_ProfileManager.Instance.IsPuzzleSolved(Welmerio_Charger.Instance.GeneratorId))
				{
					Welmerio_Charger.Instance.ShowInfoOutOfPower();
					return;
				}

				// Read once so all of the checks below see the same charger state.
				bool currentChargerStatus = Welmerio_Charger.Instance.IsChargerOnTheJack;
				if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.BatteryCharger) &&
					   !currentChargerStatus)
				{
					Welmerio_Charger.Instance.ShowInfoAboutInput();
					return;
				}

				if (Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.BatteryCharger) &&
					   !currentChargerStatus)
				{
					Welmerio_Inventory.Instance.ShowInventory();
					return;
				}

				if (!Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger) &&
					   currentChargerStatus)
				{
					if (Welmerio_Charger.Instance.CurrentStatus == Welmerio_Charger.Status.Idle)
					{
						if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Battery))
						{
							Welmerio_Charger.Instance.ShowInfoNeedBattery();
							return;
						}

						Welmerio_Inventory.Instance.ShowInventory();
					}
					else
					{
						Welmerio_Charger.Instance.TakeBatteries();
					}
				}
				return;
			}
			else
			if (this.Player.PStates.CanShowObjInfo &&
			    rw_Player.GetButtonDown("Interact") &&
			    this.Player.PActions.CanInteract())
			{
				this.Player.PActions.ShowObjectInformation();
				return;
			}
			else
			if (this.Player.PActions.GetDoorToOpen() != null &&
			    rw_Player.GetButtonDown("Interact") &&
		        Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing &&
			    !this.Player.PStates.IsUsingAmulet)
			{
				this.Player.PActions.OpenDoor();
				return;
			}
			else
			if (this.Player.PStates.CanIntercatWithPaintWall &&
			    rw_Player.GetButtonDown("Interact") &&
			    this.Player.PActions.CanInteract() &&
			    !this.Player.PStates.IsUsingAmulet)
			{
				this.Player.PActions.InteractToWallPainting();
				return;
			}
			else
			if (this.Player.PStates.CanStartPuzzle &&
			    rw_Player.GetButtonDown("Interact") &&
			    this.Player.PActions.CanInteract() &&
			    !this.Player.PStates.IsUsingAmulet)
			{
				this.Player.PActions.StartPuzzle();
				return;
			}
			else
			if (rw_Player.GetButtonDown("Symbol") &&
			    this.Player.PActions.CanInteract() &&
			    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) &&
			    Welmerio_Symbols.Instance != null)
			{
				this.Player.PStates.IsUsingAmulet = false;
				this.Player.PStates.IsSelectingGlyph = true;
				this.Player.PActions.ShowSelectionGlyph();
				Welmerio_HelperMessage.Instance.HideSymbols();
			}
			// Outside the else-if chain, so the inventory and the pause menu can still open on the
			// same frame as the Symbol branch.
			if (rw_Player.GetButtonDown("Inventory") &&
			    this.Player.PActions.CanInteract() &&
			    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Backpack) &&
			    Welmerio_Inventory.Instance != null &&
			    Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Console)
			{
				Welmerio_Inventory.Instance.ShowInventory();
			}
			
			// The pause menu opens only during play with no inventory, message or yes/no prompt
			// showing; the Instance checks cover scenes that lack those UIs.
			if (rw_Player.GetButtonDown("Pause") &&
			    Welmerio_Message.Instance &&
			    Welmerio_YesOrNoPrompt.Instance &&
			    this.Player.PActions.CanInteract() &&
			    Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing &&
			    !Welmerio_Inventory.Instance.IsVisible &&
			    !Welmerio_Message.Instance.IsVisible &&
			    !Welmerio_YesOrNoPrompt.Instance.IsVisible &&
			    Welmerio_InGameMenu.Instance != null)
			{
				Welmerio_InGameMenu.Instance.ShowMenu();
			}

			// Recomputed on every call and used only by the flashlight toggle below.
			bool amuletPressed = false;
			bool zoom = false;

			if (Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Flashlight))
			{
				if (rw_Player.GetButton("Amulet") &&
				    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet))
				{
					amuletPressed = true;
				}

				if ((rw_Player.GetButtonDown("FlashLightZoom") && !usingFlashLight) || this.Player.PStates.ForceUsingZoom)
				{
					zoom = true;
				}

				// A FlashLight press made without the amulet held toggles the light; holding the
				// amulet, pressing zoom or a forced flashlight state can only switch it on, since
				// that half needs it off. With no energy the light stays off, and trying to switch
				// it on shows a no-batteries subtitle for three seconds.
				if ((rw_Player.GetButtonDown("FlashLight") && !amuletPressed) ||
					((amuletPressed || zoom || this.Player.PStates.ForceUsingFlashlight) && !usingFlashLight))
				{
					if (this.Player.PFlashLight.CurrentEnergy > 0)
					{
						if (!usingFlashLight)
						{
							usingFlashLight = true;
						}
						else if (usingFlashLight)
						{
							usingFlashLight = false;
						}
					}
					else
					{
						if (!usingFlashLight)
						{
							Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NoBatteries, 3.0f);
						}
						usingFlashLight = false;
					}
				}

				// Switches the light off as soon as energy runs out, even without a press.
				if (usingFlashLight && this.Player.PFlashLight.CurrentEnergy <= 0)
				{
					usingFlashLight = false;
				}
			}

			// Zoom is reported only while the zoom button is held (or zoom is forced), the light
			// is on, and neither damage nor the amulet is active.
			if (rw_Player.GetButton("FlashLightZoom") || this.Player.PStates.ForceUsingZoom)
			{
				if (!this.Player.PStates.IsRecivingDamage &&
				    !this.Player.PStates.IsUsingAmulet && 
					usingFlashLight)
				{
					this.Player.PStates.IsUsingFlashLightZoom = true;
				}
				else
				{
					this.Player.PStates.IsUsingFlashLightZoom = false;
				}
			}
			else
			{
				this.Player.PStates.IsUsingFlashLightZoom = false;
			}
			
			// Comparing against the previous shared state before overwriting it means the draw and
			// store animations play only on a change, not every frame.
			if (usingFlashLight)
			{
				if (!this.Player.PStates.IsUsingFlashLight)
				{
					this.Player.GetFlashLightAnimation();
				}
			}
			else
			{
				if (this.Player.PStates.IsUsingFlashLight)
				{
					this.Player.StoreFlashLightAnimation();
				}
			}
			this.Player.PStates.IsUsingFlashLight = usingFlashLight;

			// The amulet may engage only with the light on, energy left, the amulet collected, no
			// glyph selection or damage, and, in the final battle scene, inside a glyph aura;
			// failing any of these disengages it and clears the latch.
			if (!this.Player.PStates.IsSelectingGlyph &&
			    this.Player.PStates.IsUsingFlashLight &&
			    !this.Player.PStates.IsRecivingDamage &&
			    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) &&
				this.Player.PFlashLight.CurrentEnergy > 0 &&
				canActivateAmuletAtBattle())
			{
				if (rw_Player.GetButton("Amulet") || this.Player.PStates.ForceUsingAmulet)
				{
					if (!amuletActivatedFL)
					{
						// If the light component is already enabled the amulet engages at once;
						// otherwise the coroutine engages it after 0.1 s, provided the flashlight
						// is still in use. Either way the latch is set, so later frames of the
						// same hold do nothing here.
						if (this.Player.PFlashLight.FLight.enabled)
						{
							amuletActivatedFL = true;
							this.Player.PStates.IsUsingAmulet = true;
						}
						else
						{
							StopCoroutine(activateAmulet());
							StartCoroutine(activateAmulet());
						}
					}
				}
				else
				{
					amuletActivatedFL = false;
					this.Player.PStates.IsUsingAmulet = false;
				}
			}
			else
			{
				amuletActivatedFL = false;
				this.Player.PStates.IsUsingAmulet = false;
			}

			// NextSymbol above 0.1 steps forward; PrevSymbol must be above 0.1 under joystick
			// input and below -0.1 otherwise. IsChangingGlyph blocks another change until
			// waitChangeGlyph clears it 0.15 s later, so a held axis steps about once every 0.15
			// s.
			if (rw_Player.GetAxis("NextSymbol") > 0.1f &&
			    !this.Player.PStates.IsUsingAmulet &&
			    !this.Player.PStates.IsChangingGlyph &&
			    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) &&
			    this.Player.PActions.CanInteract())
			{
				this.Player.PStates.IsChangingGlyph = true;
				this.Player.PAmulet.ForwardGlyph();
				StartCoroutine(waitChangeGlyph());
			}
			else
			if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
			{
				if (rw_Player.GetAxis("PrevSymbol") > 0.1f &&
					    !this.Player.PStates.IsUsingAmulet &&
					    !this.Player.PStates.IsChangingGlyph &&
					    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) &&
					    this.Player.PActions.CanInteract())
				{
					this.Player.PStates.IsChangingGlyph = true;
					this.Player.PAmulet.BackwardGlyph();
					StartCoroutine(waitChangeGlyph());
				}
			}
			else
			{
				if (rw_Player.GetAxis("PrevSymbol") < -0.1f &&
					    !this.Player.PStates.IsUsingAmulet &&
					    !this.Player.PStates.IsChangingGlyph &&
					    Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet) &&
					this.Player.PActions.CanInteract())
				{
					this.Player.PStates.IsChangingGlyph = true;
					this.Player.PAmulet.BackwardGlyph();
					StartCoroutine(waitChangeGlyph());
				}
			}
		}
		
		/// <summary>
		/// Returns false only in the final battle scene while outside a glyph aura; every other
		/// scene allows the amulet.
		/// </summary>
		bool canActivateAmuletAtBattle()
		{
			if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle &&
				!this.Player.PStates.IsInsideGlyphAura)
			{
				return false;
			}
			return true;
		}
		
		IEnumerator waitChangeGlyph()
		{
			yield return glyphChangeDelay;
			this.Player.PStates.IsChangingGlyph = false;
		}

		/// <summary>
		/// The latch is set before the wait so later calls during the same hold do not start it
		/// again; after the delay the amulet engages only if the flashlight is still on.
		/// </summary>
		IEnumerator activateAmulet()
		{
			amuletActivatedFL = true;
			
			yield return amuletDelay;
			
			if (this.Player.PStates.IsUsingFlashLight)
			{
				this.Player.PStates.IsUsingAmulet = true;
			}
		}

		/// <summary>
		/// Sets both motors on every joystick that supports vibration and leaves them running until
		/// changed or stopped; skipped under mouse-and-keyboard input.
		/// </summary>
		public void VibrateIndividualMotor(float left, float right)
		{
			if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.MouseKeyboard)
			{
				return;
			}

			foreach (Rewired.Joystick joystick in rw_Player.controllers.Joysticks)
			{
				if (!joystick.supportsVibration)
				{
					continue;
				}
				
				joystick.SetVibration(left, right);
			}
		}

		/// <summary>
		/// Drives motor 0 with left and motor 1 with right for the given seconds, each only when
		/// its strength is positive and the joystick has that motor; for example (0.5, 0, 1) buzzes
		/// only the first motor for one second.
		/// </summary>
		public void VibrateForSeconds(float left, float right, float seconds)
		{
			if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.MouseKeyboard)
			{
				return;
			}

			foreach (Rewired.Joystick joystick in rw_Player.controllers.Joysticks)
			{
				if (!joystick.supportsVibration)
				{
					continue;
				}
				
				if (left > 0 && joystick.vibrationMotorCount > 0)
				{
					joystick.SetVibration(0, left, seconds);
				}
				
				if (right > 0 && joystick.vibrationMotorCount > 1)
				{
					joystick.SetVibration(1, right, seconds);
				}
			}
		}

		/// <summary>
		/// Unlike the vibrate methods, this stops every joystick with no input-mode or
		/// vibration-support check.
		/// </summary>
		public void StopVibration()
		{
			foreach (Rewired.Joystick joystick in rw_Player.controllers.Joysticks)
			{
				joystick.StopVibration();
			}
		}
	}
}
