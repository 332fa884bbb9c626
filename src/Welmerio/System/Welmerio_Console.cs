/*
 * Runs an in-game text console on a canvas that starts hidden and opens only while the game state
 * is Playing. Update watches the console and cancel buttons to show or hide the canvas and swap
 * the shared game state, and reads arrow keys to recall earlier commands. A line submitted with
 * Enter goes to checkCommand. The first accepted entries must match a fixed code to unlock the
 * console; after that each entry is matched to a registered command by exact text or list index.
 * The command's method is then called by name through reflection, and it writes its reply into the
 * same text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welmerio.AI;
using Welmerio.Player;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = UnityEngine.Input;

namespace Welmerio.System
{
	public class Welmerio_Console : MonoBehaviour
	{
		/// <summary>
		/// Pairs the text a player types with the name of a public method on this component;
		/// checkCommand finds that method by reflection.
		/// </summary>
		public class CSCommmand
		{
			public string Command;

			public string CommandAction;
		}

		public InputField CommandInput;

		public Text TextBox;

		public ScrollRect ScrollRectC;

		/// <summary>
		/// The four colour strings are placed inside Unity rich-text &lt;color=...&gt; tags, so
		/// each must be a colour value that rich text accepts.
		/// </summary>
		public string SuccessC;

		public string ErrorC;

		public string WarningC;

		public string SystemC;

		/// <summary>
		/// Indent put before each command's reply line.
		/// </summary>
		private string spaceSTR = "  ";

		/// <summary>
		/// Filled in Start. The list order sets the numbers shown by "?" and accepted as numeric
		/// input.
		/// </summary>
		private List<CSCommmand> _validCommands;

		private bool _isVisible;

		/// <summary>
		/// Holds the command text of each successful command, not the number typed, so recall
		/// always shows the full name.
		/// </summary>
		private List<string> _lastCommands;

		/// <summary>
		/// Starts true, and only a matching code in checkCommand clears it. Nothing here sets it
		/// back.
		/// </summary>
		private bool _isLocked = true;

		private Rewired.Player rw_Player;

		/// <summary>
		/// Set only inside checkCommand from Welmerio_PlayerControl.Instance. Until a command has
		/// been entered while a player exists, canCheat sees null.
		/// </summary>
		private Welmerio_PlayerControl CPlayer;

		private Canvas _cv;

		private CanvasGroup _cg;

		private GraphicRaycaster _grt;

		private CanvasScaler _cvsc;

		private int _lastCmdIndex;

		private Welmerio_SystemStates.GameState _lastState;

		private bool _ischangingCommand;

		/// <summary>
		/// These wait objects are reused by every coroutine start, so no new wait is allocated per
		/// call: 0.15 s for scroll and key repeat, 0.1 s for refocus, 0.2 s before restoring state.
		/// </summary>
		private WaitForSeconds ws = new WaitForSeconds(0.15f);

		private WaitForSeconds wos = new WaitForSeconds(0.1f);

		private WaitForSeconds wts = new WaitForSeconds(0.2f);

		// Use this for initialization
		private void Start()
		{
			// With no Rewired player list, rw_Player stays null. Update then dereferences it.
			if (ReInput.players != null)
			{
				this.rw_Player = ReInput.players.GetPlayer(0);
			}
			// Hides the canvas both ways, by making it transparent and non-interactive and by
			// switching off its Canvas, scaler and raycaster. Update's open and close branches
			// keep all of these in step.
			this._cg = base.gameObject.GetComponent<CanvasGroup>();
			this._cg.alpha = 0.0f;
			this._cg.blocksRaycasts = false;
			this._cg.interactable = false;
			this._grt = base.gameObject.GetComponent<GraphicRaycaster>();
			this._cv = base.gameObject.GetComponent<Canvas>();
			this._cvsc = base.gameObject.GetComponent<CanvasScaler>();
			this._cv.enabled = false;
			this._cvsc.enabled = false;
			this._grt.enabled = false;
			this._lastCommands = new List<string>();
			this._validCommands = new List<CSCommmand>();
			// onEndEdit also fires when the field just loses focus. Checking for Return or
			// KeypadEnter this frame means only a real submit runs a command. Either way the view
			// scrolls to the bottom.
			this.CommandInput.onEndEdit.AddListener(delegate (string val)
			{
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
				{
					this.checkCommand(this.CommandInput.text);
				}
				base.StartCoroutine(this.scrollLate());
			});
			// Registration order gives the indices: 0 "?", 1 UNLIMITED LIFE, 2 MAXIMUM BATTERY, up
			// to 6 STATUS. For example, typing "2" runs UnlimitedFlashlight. Only these names can
			// be reached from the input.
			this.registerCommand("?", "ShowCommands");
			this.registerCommand("UNLIMITED LIFE", "UnlimitedLife");
			this.registerCommand("MAXIMUM BATTERY", "UnlimitedFlashlight");
			this.registerCommand("HIDE/SHOW ALEX", "HideShowAlex");
			this.registerCommand("ENABLE/DISABLE FREE CAMERA", "FreeCamera");
			this.registerCommand("ENABLE/DISABLE FPS COUNT", "ShowFPS");
			this.registerCommand("STATUS", "Status");
			// Prints the banner and the password prompt once, using the version from
			// Welmerio_SystemManager.
			this.TextBox.text += Environment.NewLine;
			this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">#############################</color>" + Environment.NewLine;
			this.TextBox.text = this.TextBox.text + "# <color=" + this.ErrorC + ">WELMERIO: Legacy System Console </color>#" + Environment.NewLine;
			this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">#############################</color>" + Environment.NewLine;
			this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">Version: " + Welmerio_SystemManager.Instance.GAME_VERSION + "</color>";
            this.TextBox.text += Environment.NewLine;
            this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">] Enter the password</color>";
			this.TextBox.text += Environment.NewLine;
		}

		private void Update()
		{
			if (this.CommandInput == null)
			{
				return;
			}
			if (Welmerio_SystemStates.Instance == null)
			{
				return;
			}
			// While the console is fully shown, the shared state is pushed back to Console on
			// every frame, in case other code changed it.
			if (this._cg.alpha > 0.99f && Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Console)
			{
				Welmerio_SystemStates.Instance.CurrentState = Welmerio_SystemStates.GameState.Console;
			}
			// Each arrow press recalls one history entry. _ischangingCommand blocks further
			// presses until changeLate clears it 0.15 s later.
			if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Keypad8))
			{
				if (!this._ischangingCommand)
				{
					this._ischangingCommand = true;
					this.showLastCommands(true);
					base.StartCoroutine(this.changeLate());
				}
			}
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Keypad2))
			{
				if (!this._ischangingCommand)
				{
					this._ischangingCommand = true;
					this.showLastCommands(false);
					base.StartCoroutine(this.changeLate());
				}
			}
			// Opens only from Playing, so _lastState records Playing. exitLate later restores it.
			if (this.rw_Player.GetButtonDown("UI-CONSOLE") && !this._isVisible && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
			{
				this.ScrollRectC.enabled = true;
				this._isVisible = true;
				this._cv.enabled = true;
				this._cvsc.enabled = true;
				this._grt.enabled = true;
				this._cg.alpha = 1f;
				this._cg.blocksRaycasts = true;
				this._cg.interactable = true;
				this._lastState = Welmerio_SystemStates.Instance.CurrentState;
				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Console);
				Welmerio_SystemStates.Instance.UseMouseCursor();
				this.clearFocus();
				// Selection is cleared first, and the input is reselected 0.1 s later by
				// focusLate.
				base.StartCoroutine(this.focusLate());
			}
			// Closing hides the canvas at once, but exitLate waits 0.2 s before restoring the
			// previous state. Because of that wait, Update keeps seeing the Console state while
			// the cancel input is still being handled.
			if (this.rw_Player.GetButtonDown("UI-CANCEL") && this._isVisible && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Console)
			{
				this._isVisible = false;
				this._cv.enabled = false;
				this._cvsc.enabled = false;
				this._grt.enabled = false;
				this._cg.alpha = 0f;
				this._cg.blocksRaycasts = false;
				this._cg.interactable = false;
				this.clearFocus();
				base.StartCoroutine(this.exitLate());
			}
		}

		private void registerCommand(string cmd, string action)
		{
			CSCommmand cSCommmand = new CSCommmand();
			cSCommmand.Command = cmd;
			cSCommmand.CommandAction = action;
			this._validCommands.Add(cSCommmand);
		}

		/// <summary>
		/// Sends a pointer-exit to a selected Button so its highlight is cleared, then deselects
		/// everything.
		/// </summary>
		private void clearFocus()
		{
			GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
			if (currentSelectedGameObject != null)
			{
				Button component = currentSelectedGameObject.GetComponent<Button>();
				if (component != null)
				{
					PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
					ExecuteEvents.Execute(currentSelectedGameObject, pointerEventData, ExecuteEvents.pointerExitHandler);
				}
			}
			EventSystem.current.SetSelectedGameObject(null);
		}

		private void checkCommand(string cmd)
		{
			// The field is emptied before the entry is handled, so a failed entry is also cleared.
			this.CommandInput.text = string.Empty;
			if (Welmerio_PlayerControl.Instance != null)
			{
				this.CPlayer = Welmerio_PlayerControl.Instance;
			}
			// While the console is locked, any non-empty entry is compared with the fixed codes
			// and answered with an unlock or a wrong-password line. An empty entry only refocuses
			// the field.
			if (this._isLocked)
			{
				if (cmd.Length > 0)
				{
					if (cmd == "78333266" || cmd == "6284387" || cmd == "4722352")
					{
						this._isLocked = false;
						this.TextBox.text = this.TextBox.text + "<color=" + this.SuccessC + ">] Console unlocked</color>";
						this.TextBox.text += Environment.NewLine;
					}
					else
					{
						this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">] Wrong password</color>";
						this.TextBox.text += Environment.NewLine;
					}
				}
				base.StartCoroutine(this.focusLate());
			}
			else
			{
				if (this._validCommands != null && this._validCommands.Count > 0)
				{
					try
					{
						CSCommmand cSCommmand = null;
						// An all-digit entry is read as an index. Entering "" passes isDigitsOnly
						// and makes int.Parse throw. An out-of-range index such as "9", or an
						// overflowing number, also throws. The catch below reports all of these as
						// not found.
						if (cmd != "?" && this.isDigitsOnly(cmd))
						{
							int index = int.Parse(cmd);
							cSCommmand = this._validCommands[index];
						}
						else
						{
							// The match is exact and case-sensitive. Single throws when no command
							// matches, and the catch turns that into the not-found line.
							cSCommmand = this._validCommands.Where((CSCommmand obj) => obj.Command == cmd).Single();
						}
						if (cSCommmand != null)
						{
							Type type = base.GetType();
							// GetMethod with only a name finds public methods, so a command action
							// must name a public method of this type.
							MethodInfo method = type.GetMethod(cSCommmand.CommandAction);
							if (method != null)
							{
								this.TextBox.text += Environment.NewLine;
								this.TextBox.text = this.TextBox.text + "<color=" + this.SuccessC + ">" + cmd + "</color>" + " <color=" + this.SystemC + "> > OK</color>";
								this.TextBox.text += Environment.NewLine;
								this._lastCommands.Add(cSCommmand.Command);
								// MonoBehaviour.Invoke calls the method by name with no arguments.
								// A delay of 0 means it runs later in the frame rather than inside
								// this call.
								base.Invoke(cSCommmand.CommandAction, 0f);
							}
						}
						else
						{
							this.TextBox.text = this.TextBox.text + Environment.NewLine + "<color=" + this.SystemC + ">]Command " + cmd + " not found</color>";
						}
					}
					catch (Exception)
					{
						this.TextBox.text = this.TextBox.text + Environment.NewLine + "<color=" + this.SystemC + ">]Command " + cmd + " not found</color>";
					}
				}
				base.StartCoroutine(this.focusLate());
			}
		}

		/// <summary>
		/// Waits so the text box can finish growing before scrolling. A normalizedPosition y of 0
		/// is the bottom of a ScrollRect.
		/// </summary>
		private IEnumerator scrollLate()
		{
			yield return this.ws;
			this.ScrollRectC.normalizedPosition = new Vector2(0.0f, 0.0f);
		}

		private IEnumerator changeLate()
		{
			yield return this.ws;
			this._ischangingCommand = false;
		}

		private IEnumerator focusLate()
		{
			yield return this.wos;
			EventSystem.current.SetSelectedGameObject(this.CommandInput.gameObject);
			// Simulates a click as well as selecting, so that the InputField starts editing and
			// shows its caret.
			this.CommandInput.OnPointerClick(new PointerEventData(EventSystem.current));
			this.CommandInput.Select();
		}

		private IEnumerator exitLate()
		{
			yield return this.wts;
			Welmerio_SystemStates.Instance.SetState(this._lastState);
		}

		/// <summary>
		/// Moves the history index by one and clamps it to 0..count-1. For example, with 3 entries
		/// and the index at 2, pressing up gives 3, which is clamped back to 2, so the last entry
		/// stays shown.
		/// </summary>
		private void showLastCommands(bool up)
		{
			if (this._lastCommands == null || this._lastCommands.Count < 1)
			{
				return;
			}
			int count = this._lastCommands.Count;
			if (up)
			{
				this._lastCmdIndex++;
			}
			else
			{
				this._lastCmdIndex--;
			}
			if (this._lastCmdIndex < 0)
			{
				this._lastCmdIndex = 0;
			}
			if (this._lastCmdIndex >= count)
			{
				this._lastCmdIndex = count - 1;
			}
			if (this._lastCommands[this._lastCmdIndex] != null)
			{
				this.CommandInput.text = this._lastCommands[this._lastCmdIndex];
			}
			base.StartCoroutine(this.focusLate());
		}

		/// <summary>
		/// Lists each registered command with its index, in the same order that checkCommand uses
		/// for numeric input.
		/// </summary>
		public void ShowCommands()
		{
			this.TextBox.text += Environment.NewLine;
			this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + "># VALID COMMANDS </color>";
			this.TextBox.text += Environment.NewLine;
			int index = 0;
			foreach (CSCommmand item in this._validCommands)
			{
				this.TextBox.text += "<color=" + this.SystemC + "># > [" + index++ + "] </color>" + " <color=" + this.SuccessC + ">" + item.Command + "</color>" + Environment.NewLine;
			}
			this.TextBox.text += Environment.NewLine;
		}

		/// <summary>
		/// Kills the player only if canCheat passes and the player is neither dead nor dying;
		/// otherwise it prints a failure line.
		/// </summary>
		public void KillAlex()
		{
			if (this.canCheat())
			{
				if (this.CPlayer != null && !this.CPlayer.PStates.IsDead && !this.CPlayer.PStates.IsDying)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Poor Alex is going to DIE now!</color>";
					this.CPlayer.Die();
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] Failed to kill Alex</color>";
				}
			}
		}

		/// <summary>
		/// Both life methods flip the same CHE_MaximumLife flag. The message is picked from the
		/// value before the flip, so "ON" is printed when the flag was false.
		/// </summary>
		public void Unlimitedlife()
		{
			if (this.canCheat())
			{
				if (!this.CPlayer.PStates.CHE_MaximumLife)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited life ON</color>";
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited life </color>" + "<color=" + this.ErrorC + ">OFF</color>";
				}
				this.CPlayer.PStates.CHE_MaximumLife = !this.CPlayer.PStates.CHE_MaximumLife;
			}
		}

		public void UnlimitedLife()
		{
			if (this.canCheat())
			{
				if (!this.CPlayer.PStates.CHE_MaximumLife)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited Life ON</color>";
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited Life </color>" + "<color=" + this.ErrorC + ">OFF</color>";
				}
				this.CPlayer.PStates.CHE_MaximumLife = !this.CPlayer.PStates.CHE_MaximumLife;
			}
		}

		/// <summary>
		/// Flips CHE_MaximumFlashlight, with the message reflecting the new value.
		/// </summary>
		public void UnlimitedFlashlight()
		{
			if (this.canCheat())
			{
				if (!this.CPlayer.PStates.CHE_MaximumFlashlight)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited Flashlight ON</color>";
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited Flashlight </color>" + "<color=" + this.ErrorC + ">OFF</color>";
				}
				this.CPlayer.PStates.CHE_MaximumFlashlight = !this.CPlayer.PStates.CHE_MaximumFlashlight;
			}
		}

		public void NoAmuletDelay()
		{
			if (this.canCheat())
			{
				if (!this.CPlayer.PStates.CHE_NoAmuletDelay)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No Amulet Delay ON</color>";
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No Amulet Delay </color>" + "<color=" + this.ErrorC + ">OFF</color>";
				}
				this.CPlayer.PStates.CHE_NoAmuletDelay = !this.CPlayer.PStates.CHE_NoAmuletDelay;
			}
		}

		public void InvisibleToEnemy()
		{
			if (this.canCheat())
			{
				if (!this.CPlayer.PStates.CHE_InvisibleToEnemy)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Invisible to Enemy ON</color>";
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Invisible to Enemy</color>" + "<color=" + this.ErrorC + ">OFF</color>";
				}
				this.CPlayer.PStates.CHE_InvisibleToEnemy = !this.CPlayer.PStates.CHE_InvisibleToEnemy;
			}
		}

		/// <summary>
		/// Calls Die only on an active brain of a blue fairy that is in game. When the brain exists
		/// but is inactive, nothing is printed.
		/// </summary>
		public void KillDoll()
		{
			if (Welmerio_BlueFairyInstantiator.Instance == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] There are no dolls to kill</color>";
			}
			else if (Welmerio_BlueFairyInstantiator.Instance.CurrentState != Welmerio_BlueFairyInstantiator.RespawnState.InGame || Welmerio_BlueFairyInstantiator.Instance.BlueFairyAI == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] There are no dolls to kill</color>";
			}
			else if (Welmerio_BlueFairyInstantiator.Instance.BlueFairyAI.Brain != null && Welmerio_BlueFairyInstantiator.Instance.BlueFairyAI.Brain.Active)
			{
				Welmerio_BlueFairyInstantiator.Instance.BlueFairyAI.Brain.Die();
			}
		}

		/// <summary>
		/// Only prints a message; it changes no state.
		/// </summary>
		public void UnlimitedFL()
		{
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] You must be playing to execute this command</color>";
			}
			else
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Unlimited Flashlight active</color>";
			}
		}

		/// <summary>
		/// Clears IsLocked on every door in the loaded profile.
		/// </summary>
		public void UnlockAllDoors()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
				return;
			}
			using (List<Welmerio_ProfileDoor>.Enumerator enumerator = Welmerio_ProfileManager.Instance.CurrentProfile.GameDoors.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Welmerio_ProfileDoor current = enumerator.Current;
					current.IsLocked = false;
				}
			}
			this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] All doors unlocked</color>";
		}

		/// <summary>
		/// Collects one flashlight, backpack and amulet, and turns on their player objects. Nothing
		/// is collected when no player instance exists, and no message is printed in that case.
		/// </summary>
		public void HaveBasicItems()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
			}
			else if (Welmerio_PlayerControl.Instance != null)
			{
				Welmerio_ProfileManager.Instance.CollectObject(Welmerio.Interaction.Welmerio_Object.Id.Flashlight, 1);
				Welmerio_ProfileManager.Instance.CollectObject(Welmerio.Interaction.Welmerio_Object.Id.Backpack, 1);
				Welmerio_ProfileManager.Instance.CollectObject(Welmerio.Interaction.Welmerio_Object.Id.OldGodsAmulet, 1);
				Welmerio_PlayerControl.Instance.PFlashLight.FLightGO.SetActive(true);
				Welmerio_PlayerControl.Instance.PBackPack.BackackGO.SetActive(true);
			}
		}

		public void HaveAllItems()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
				return;
			}
			using (List<Welmerio_ProfileObject>.Enumerator enumerator = Welmerio_ProfileManager.Instance.CurrentProfile.Objects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Welmerio_ProfileObject current = enumerator.Current;
					// The entrance key is skipped, as are objects already collected. Existing
					// counts are therefore never overwritten.
					if (current.Id != (int)Welmerio.Interaction.Welmerio_Object.Id.Entrancekey && !Welmerio_ProfileManager.Instance.CollectedObject(current.Id))
					{
						current.Collected = true;
						current.AtInventory = true;
						// The gas gallon is given a count of 3, and every other object a count
						// of 1.
						if (current.Id == (int)Welmerio.Interaction.Welmerio_Object.Id.GasGallon)
						{
							// The count is written through Objects[current.Id], so it reaches this
							// same object only when each Id equals its position in the list.
							Welmerio_ProfileManager.Instance.CurrentProfile.Objects[current.Id].Count = 3;
						}
						else
						{
							Welmerio_ProfileManager.Instance.CurrentProfile.Objects[current.Id].Count = 1;
						}
					}
				}
			}
			// Turns on the flashlight and backpack models so the player visibly holds the granted
			// items.
			if (Welmerio_PlayerControl.Instance != null)
			{
				Welmerio_PlayerControl.Instance.PFlashLight.FLightGO.SetActive(true);
				Welmerio_PlayerControl.Instance.PBackPack.BackackGO.SetActive(true);
			}
		}

		public void HaveAllPages()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
			}
			else
			{
				// Collects pages 1 through 40; index 0 is not included.
				for (int i = 1; i < 41; i++)
				{
					Welmerio_ProfileManager.Instance.CollectPage(i);
				}
			}
		}

		public void HaveAllGlyphs()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
				return;
			}
			using (List<Welmerio_ProfileGlyphs>.Enumerator enumerator = Welmerio_ProfileManager.Instance.CurrentProfile.Glyphs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Welmerio_ProfileGlyphs current = enumerator.Current;
					// Every glyph is unlocked except Rebirth.
					if (current.Id != (int)Glyphs.Rebirth)
					{
						current.Unlocked = true;
					}
				}
			}
		}

		public void GlyphOfLight()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
				return;
			}
			// Unlocks only the first glyph with the Light id. GlyphOfBlood does the same for Blood.
			foreach (Welmerio_ProfileGlyphs glyph in Welmerio_ProfileManager.Instance.CurrentProfile.Glyphs)
			{
				if (glyph.Id == (int)Glyphs.Light)
				{
					glyph.Unlocked = true;
					break;
				}
			}
		}

		public void GlyphOfBlood()
		{
			if (Welmerio_ProfileManager.Instance == null || Welmerio_ProfileManager.Instance.CurrentProfile == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] No profile loaded</color>";
				return;
			}
			foreach (Welmerio_ProfileGlyphs glyph in Welmerio_ProfileManager.Instance.CurrentProfile.Glyphs)
			{
				if (glyph.Id == (int)Glyphs.Blood)
				{
					glyph.Unlocked = true;
					break;
				}
			}
		}

		/// <summary>
		/// Chooses hide or show from the first mesh renderer's enabled flag, then applies the
		/// change to the whole player through RenderPlayerOnOff.
		/// </summary>
		public void HideShowAlex()
		{
			if (this.canCheat() && !(this.CPlayer == null) && this.CPlayer.PlayerMeshRenderer != null)
			{
				if (this.CPlayer.PlayerMeshRenderer[0].enabled)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Hiding alex!</color>";
					this.CPlayer.RenderPlayerOnOff(false);
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] Showing Alex</color>";
					this.CPlayer.RenderPlayerOnOff(true);
				}
			}
		}

		/// <summary>
		/// Toggles FreeCameraEnabled on the player's camera. The command needs a live player and a
		/// camera.
		/// </summary>
		public void FreeCamera()
		{
			if (this.canCheat() && !(this.CPlayer == null) && !(this.CPlayer.PComponents.Camera == null))
			{
				if (!this.CPlayer.PComponents.Camera.FreeCameraEnabled)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Free camera enabled!</color>";
					this.CPlayer.PComponents.Camera.FreeCameraEnabled = true;
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] Free camera disabled</color>";
					this.CPlayer.PComponents.Camera.FreeCameraEnabled = false;
				}
			}
		}

		/// <summary>
		/// Toggles the SHOW_FPS flag on Welmerio_SystemManager. It is gated on the player camera,
		/// the same way as FreeCamera.
		/// </summary>
		public void ShowFPS()
		{
			if (this.canCheat() && !(this.CPlayer == null) && !(this.CPlayer.PComponents.Camera == null))
			{
				if (!Welmerio_SystemManager.Instance.SHOW_FPS)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] FPS Counter Enabled!</color>";
					Welmerio_SystemManager.Instance.SHOW_FPS = true;
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] FPS Counter Disabled</color>";
					Welmerio_SystemManager.Instance.SHOW_FPS = false;
				}
			}
		}

		/// <summary>
		/// Toggles the SHOW_STS flag on Welmerio_SystemManager, with the same player and camera
		/// gate.
		/// </summary>
		public void Status()
		{
			if (this.canCheat() && !(this.CPlayer == null) && !(this.CPlayer.PComponents.Camera == null))
			{
				if (!Welmerio_SystemManager.Instance.SHOW_STS)
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.SystemC + ">" + this.spaceSTR + "] Status Enabled!</color>";
					Welmerio_SystemManager.Instance.SHOW_STS = true;
				}
				else
				{
					this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] Status Disabled</color>";
					Welmerio_SystemManager.Instance.SHOW_STS = false;
				}
			}
		}

		/// <summary>
		/// Hides the console like the cancel path in Update, and also disables the ScrollRect.
		/// Unlike that path, it does not restore the previous game state.
		/// </summary>
		private void unloadConsole()
		{
			this._isVisible = false;
			this._cv.enabled = false;
			this._cvsc.enabled = false;
			this._grt.enabled = false;
			this._cg.alpha = 0f;
			this._cg.blocksRaycasts = false;
			this._cg.interactable = false;
			this.ScrollRectC.enabled = false;
			this.clearFocus();
		}

		/// <summary>
		/// Guards commands that touch the player. It prints the reason and returns false when no
		/// player has been captured or the player is dead or dying.
		/// </summary>
		private bool canCheat()
		{
			if (this.CPlayer == null)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] You must be playing to execute this command</color>";
				return false;
			}
			if (this.CPlayer.PStates.IsDead || this.CPlayer.PStates.IsDying)
			{
				this.TextBox.text = this.TextBox.text + "<color=" + this.ErrorC + ">" + this.spaceSTR + "] Impossible to execute the command! The player must be alive.</color>";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Accepts only ASCII 0 to 9. An empty string returns true, which leads checkCommand into
		/// its parse failure.
		/// </summary>
		private bool isDigitsOnly(string str)
		{
			foreach (char c in str)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			return true;
		}
	}
}
