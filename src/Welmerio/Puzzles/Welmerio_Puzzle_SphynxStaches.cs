/*
 * Runs a code puzzle made of a row of roulette items, each holding one option, where the
 * horizontal axis picks the active item and the vertical axis changes that item's option.
 * setupPuzzle links every non-null item back to this puzzle and hides the UI. beforeStartPuzzle
 * resets all items and highlights the first one. onUpdatePuzzle reads input each frame, using two
 * cooldown flags that a coroutine and Invoke clear. ValidateAnswer joins the items' selected
 * options in list order and compares the result with each accepted answer, and a match runs
 * FinishPuzzle, which leads to leaving the puzzle, the reward page and a tip shown once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.System;
namespace Welmerio.Puzzles {
public class Welmerio_Puzzle_SphynxStaches : Welmerio_Puzzle {
	[Space]
	[Header("* Roullet code puzzle *")]
	public GameObject           PuzzleUI;
	public Transform            CameraPosition;
	/// <summary>
	/// Accepted codes, compared with the concatenation of every item's SelectedOption in Items
	/// order. For example, items showing A, B, C, D, E in order produce "ABCDE", which matches the
	/// first entry.
	/// </summary>
	public string[]             Answers                  = new string[] {"ABCDE", "BCDAE"};
	public string[]             Options                  = new string[] {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M"};

	[Header ("Option Item")]
	public List<Welmerio_PuzzleRouletteItem>   Items;

	public Color                ActiveItemColor;
	public Color                InactiveItemColor;

	[Header ("Reward")]
	public string PageId;
	public Sprite Image;
	
	/// <summary>
	/// Index into Items of the item that receives up and down presses. The navigate methods keep it
	/// within 0..Items.Count-1, and beforeStartPuzzle resets it to 0.
	/// </summary>
	private int                 _itemIndex;
	/// <summary>
	/// Blocks horizontal navigation until waitToChangeItem clears it 0.1 s later, and also blocks
	/// option changes during that time.
	/// </summary>
	private bool                isChangingItem;
	/// <summary>
	/// Blocks further up or down presses until clearChange runs through Invoke.
	/// </summary>
	private bool                isChangingOption;
	/// <summary>
	/// Set when any answer matches; nothing in this class clears it again.
	/// </summary>
	private bool                m_solved;

	#region Puzzle virtual methods
	/// <summary>
	/// On load, a solved puzzle destroys its UI and this component and returns early, so
	/// disableGameObjects is never reached for the destroyed UI.
	/// </summary>
	protected override void setupPuzzle() {
		// Check puzzle state
		if (Solved) {
			// Base puzzle garbage collection
			UnityEngine.Object.Destroy(PuzzleUI);
			UnityEngine.Object.Destroy(this);
			return;
		} else {
			SetupRoullet();
		}

		// Common puzzle garbage collection				
		disableGameObjects(PuzzleUI);
	}

	protected override void beforeStartPuzzle() {
		// Prevent start puzzle
		if (Solved) return;
		// Some clean up
		_itemIndex = 0;
		// n counts items so that only index 0, the same as _itemIndex, gets the active colour.
		int n = 0;
		foreach(Welmerio_PuzzleRouletteItem _item in Items) {
			_item.ResetOption();
			if (n == 0) _item.SelectIt(ActiveItemColor);
			else _item.UnSelectIt(InactiveItemColor);
			n++;
		} 
		// Some common stuff for all inherited puzzles, so they want to call base at the end, not in the beginning
		base.beforeStartPuzzle();
	}

	protected override void onStartPuzzle() {
		// Puzzle specific
		setPuzzleState();
		// Hides the player and moves the camera to the fixed puzzle view with its own
		// depth-of-field settings.
		player.RenderPlayerOnOff(false);
		player.PComponents.Camera.GoToPosition(CameraPosition);
		player.PComponents.Camera.SetDOFSettings(1f, 2f);

		// Common puzzle personalizations
		enableGameObjects(PuzzleUI);
	}

	protected override void beforeLeavePuzzle() {
		// Puzzle specific
		LeavePuzzle();

		// Common puzzle garbage collection
		disableGameObjects(PuzzleUI);

		// End of puzzle enabling
		StartCoroutine(waitToShowPlayer());
	}

 	protected override void onUpdatePuzzle() {
 		if (!Solved) {
			// Navigate in column
			if (!isChangingItem) {
				// A tilt beyond 0.21 in either direction counts as a press. Holding the stick
				// moves one item every 0.1 s, because isChangingItem stays set until the coroutine
				// clears it.
				if (rw_Player.GetAxis("UI-HORIZONTAL") > 0.21f) {
					isChangingItem = true;
					navigateToNextItem();
					StartCoroutine(waitToChangeItem());
					AkSoundEngine.PostEvent ("play_sx_ui_shadowpuzzle_select", currentGO);	
				} else if (rw_Player.GetAxis("UI-HORIZONTAL") < -0.21f) {
					isChangingItem = true;
					navigateToPrevItem();
					StartCoroutine(waitToChangeItem());
					AkSoundEngine.PostEvent ("play_sx_ui_shadowpuzzle_select", currentGO);	
				}
			}

			// Change Options
			if (!isChangingItem && !isChangingOption) { 
				if (rw_Player.GetAxis("UI-VERTICAL") > 0.21f) {
					isChangingOption = true;
					changeOptionUP();
					// The repeat delay is 0.15 s on a joystick and 0.22 s for other input states.
					if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
						Invoke("clearChange", .15f);
					else Invoke("clearChange", .22f);
				} else if (rw_Player.GetAxis("UI-VERTICAL") < -0.21f) {
					isChangingOption = true;
					changeOptionDown();
					if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
						Invoke("clearChange", .15f);
					else Invoke("clearChange", .22f);
				}
			}
		}

		// Inherited code
		base.onUpdatePuzzle();
	}
 	#endregion Puzzle virtual methods

	#region Update Private Methods
	private void clearChange() {
		isChangingOption = false;
	} 

	private IEnumerator waitToChangeItem() {
		yield return new WaitForSeconds(.1f);
		isChangingItem = false;
	}

	private void changeOptionUP() {
		Items[_itemIndex].PressUp();
	}	

	private void changeOptionDown() {
		Items[_itemIndex].PressDown();
	}

	private void navigateToNextItem() {
		int _idx = _itemIndex + 1;
		// Stops at the last item without wrapping. With 5 items at index 4, _idx is 5, which is
		// greater than 4, so the method returns.
		if (_idx > Items.Count - 1) return;
			Items[_itemIndex].UnSelectIt(InactiveItemColor);
			_itemIndex++;
			Items[_itemIndex].SelectIt(ActiveItemColor);
	}

	private void navigateToPrevItem() {
		int _idx = _itemIndex - 1;
		// Stops at the first item without wrapping.
		if (_idx < 0) return;
		Items[_itemIndex].UnSelectIt(InactiveItemColor);
		_itemIndex--;
		Items[_itemIndex].SelectIt(ActiveItemColor);
	}
	#endregion Update Private Methods

	#region Puzzle methods
	public void SetupRoullet() {
		for(int i = 0; i < Items.Count;i++) {
			// Null entries in Items are skipped here.
			if (Items[i] != null) {
				Items[i].Sphynx = this;
				Items[i].SetupItem();
			}
		}
	}

	public void ValidateAnswer() {
		// An empty list returns without any check, so the puzzle cannot be solved.
		if (Items.Count < 1) return;
		string _codeAttempt = string.Empty;
		foreach (Welmerio_PuzzleRouletteItem item in Items) {
			_codeAttempt += item.SelectedOption;
		}

		foreach(string op in Answers) {
			if (_codeAttempt == op) {
				m_solved = true;
				break;
			}
		}

		// The Solved check keeps an already solved puzzle from running FinishPuzzle again.
		if (m_solved && !Solved) FinishPuzzle();
	}

	public void FinishPuzzle() {
		solvePuzzle();
		StartCoroutine(waitFinishWithSuccess());
		AkSoundEngine.PostEvent ("play_sx_int_item_jewelrybox_unlock", currentGO);	
		AkSoundEngine.PostEvent ("play_mx_generic_sti_solve_puzzle", currentGO);	
	}
	#endregion Puzzle methods

	#region Auxiliary Methods
	/// <summary>
	/// The sequence is: 1.2 s after solving, leave the puzzle; 0.5 s later, schedule this
	/// component's destruction for 1 s later, show the reward page and play the pickup sound.
	/// </summary>
	private IEnumerator waitFinishWithSuccess() {
		yield return new WaitForSeconds(1.2f);
		beforeLeavePuzzle();
		yield return new WaitForSeconds(.5f);
		UnityEngine.Object.Destroy(this, 1f);
		Welmerio_Message.Instance.ShowPageContent(PageId, Image, null, null);
		AkSoundEngine.PostEvent ("play_sx_int_item_generic_pickup", player.PComponents.Camera.gameObject);
		// The profile records that the tip was seen, so it appears only the first time.
		if (!Welmerio_ProfileManager.Instance.VisualizedGuide("AllTip")) {
			string _guide = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.AllTip;
			Welmerio_HelperMessage.Instance.ShowTipText(_guide, 15f);
			Welmerio_ProfileManager.Instance.VisualizeGuide("AllTip");
		}
	}

	/// <summary>
	/// The player is shown again 0.2 s after the puzzle UI is disabled.
	/// </summary>
	private IEnumerator waitToShowPlayer() {
		yield return new WaitForSeconds(.2f);
		Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
	}
	#endregion Auxiliary Methods
}}
