/*
 * Runs a code-lock puzzle in which the player steps across a row of roulette items with the
 * horizontal UI axis and changes the highlighted item's option with the vertical axis.
 * SetupRoullet links each item back to this component. The public ValidateAnswer joins every
 * item's SelectedOption into one string and compares it with each entry in Answers. A match calls
 * FinishPuzzle, which marks the puzzle solved and starts a coroutine that leaves the puzzle,
 * grants RewardId and shows the reward. Two flags, cleared after short delays, throttle held-stick
 * input so that one push moves one step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.Puzzles;
using IGUI = Welmerio.IGUI;
using Welmerio.Interaction;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_Roulette : Welmerio_Puzzle
    {
        [Space]
        [Header("* Roullet code puzzle *")]
        public GameObject PuzzleUI;
        public Transform CameraPosition;

        /// <summary>
        /// ValidateAnswer concatenates the items' SelectedOption values in list order, so an entry
        /// matches only the whole joined string: five items reading A, B, C, D, E build "ABCDE",
        /// which equals the first default entry.
        /// </summary>
        public string[] Answers = new string[] { "ABCDE", "BCDAE" };
        public string[] Options = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M" };

        [Header("Option Item")]
        public List<Welmerio_PuzzleRouletteItem> Items;
        public Color ActiveItemColor;
        public Color InactiveItemColor;

        /// <summary>
        /// Position in Items of the highlighted item. The navigate methods keep it within
        /// 0..Items.Count-1, and beforeStartPuzzle resets it to 0.
        /// </summary>
        private int _itemIndex;
        /// <summary>
        /// While true, further horizontal moves are ignored until waitToChangeItem clears it.
        /// </summary>
        private bool isChangingItem = false;
        /// <summary>
        /// While true, further option changes are ignored until clearChange is invoked.
        /// </summary>
        private bool isChangingOption = false;
        /// <summary>
        /// Once ValidateAnswer finds a match this stays true; together with !Solved it decides
        /// whether FinishPuzzle runs.
        /// </summary>
        private bool m_solved = false;

        [Header("Reward")]
        public Welmerio_Object.Id RewardId;
        public GameObject Reward_UI3D;

        /// <summary>
        /// When already solved, the UI and this component are removed so the puzzle cannot be
        /// entered again. Otherwise the items are wired up and the UI starts hidden until
        /// onStartPuzzle enables it.
        /// </summary>
        protected override void setupPuzzle()
        {
            if (Solved)
            {
                Destroy(PuzzleUI);
                Destroy(this);
                return;
            }

            SetupRoullet();
            disableGameObjects(PuzzleUI);
        }

        protected override void beforeStartPuzzle()
        {
            if (Solved)
                return;

            // Each entry restarts from the first item: every option is reset, only index 0 gets
            // ActiveItemColor and the rest get InactiveItemColor, which matches _itemIndex = 0.
            _itemIndex = 0;
            // Ativate first item
            int idx = 0;
            foreach (Welmerio_PuzzleRouletteItem item in Items)
            {
                item.ResetOption();

                if (idx == 0)
                    item.SelectIt(ActiveItemColor);
                else
                    item.UnSelectIt(InactiveItemColor);

                idx++;
            }

            base.beforeStartPuzzle();
        }

        protected override void onStartPuzzle()
        {
            // The player model is hidden while the camera sits at CameraPosition, and
            // waitToShowPlayer shows it again after leaving.
            setPuzzleState();
            player.RenderPlayerOnOff(false);
            // Setup Browse Camera
            player.PComponents.Camera.GoToPosition(CameraPosition);
            //Setup Depth field
            player.PComponents.Camera.SetDOFSettings(1, 2);

            enableGameObjects(PuzzleUI);

            if (Id == PuzzleId.JewelryBox)
            {
                string message = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PuzzleJewelbox;
                IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(message, 4f);
            }
        }

        protected override void beforeLeavePuzzle()
        {
            // The player reappears only 0.2 s after the UI is hidden, through waitToShowPlayer.
            LeavePuzzle();
            disableGameObjects(this.PuzzleUI);
            StartCoroutine(waitToShowPlayer());
        }

        protected override void onUpdatePuzzle()
        {
            if (!Solved)
            {
                // Movement between the items
                if (!isChangingItem)
                {
                    // An axis value beyond ±0.21 counts as a press. isChangingItem then blocks
                    // moves until waitToChangeItem clears it 0.1 s later, so a held stick steps
                    // once per 0.1 s rather than once per frame.
                    if (rw_Player.GetAxis("UI-HORIZONTAL") > .21f)
                    {
                        isChangingItem = true;
                        navigateToNextItem();
                        AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
                        StartCoroutine(waitToChangeItem());
                    }
                    else if (rw_Player.GetAxis("UI-HORIZONTAL") < -.21f)
                    {
                        isChangingItem = true;
                        navigateToPrevItem();
                        AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
                        StartCoroutine(waitToChangeItem());
                    }
                }

                // Change item value
                if (!isChangingItem && !isChangingOption)
                {
                    if (rw_Player.GetAxis("UI-VERTICAL") > .21f)
                    {
                        isChangingOption = true;
                        changeOptionUP();
                        // The repeat delay is 0.15 s for joystick input and 0.22 s otherwise.
                        // clearChange is called by name through Invoke, so renaming it breaks this
                        // without a compile error.
                        if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
                            Invoke("clearChange", .15f);
                        else
                            Invoke("clearChange", .22f);
                    }
                    else if (rw_Player.GetAxis("UI-VERTICAL") < -.21f)
                    {
                        isChangingOption = true;
                        changeOptionDown();
                        if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.Joystick)
                            Invoke("clearChange", .15f);
                        else
                            Invoke("clearChange", .22f);
                    }
                }
            }

            // The base update runs every frame, even after the puzzle is solved.
            base.onUpdatePuzzle();
        }

        void clearChange()
        {
            isChangingOption = false;
        }

        IEnumerator waitToChangeItem()
        {
            yield return new WaitForSeconds(.1f);
            isChangingItem = false;
        }

        void changeOptionUP()
        {
            this.Items[_itemIndex].PressUp();
        }

        void changeOptionDown()
        {
            this.Items[_itemIndex].PressDown();
        }

        /// <summary>
        /// Stops at the last item instead of wrapping: with 5 items and _itemIndex 4, nextIDX is 5
        /// &gt; 4 and nothing changes. The old item is unselected before the index moves, so only
        /// one item shows ActiveItemColor.
        /// </summary>
        void navigateToNextItem()
        {
            int nextIDX = _itemIndex + 1;
            if (nextIDX > Items.Count - 1)
                return;

            // Desativa o item anterior
            this.Items[_itemIndex].UnSelectIt(InactiveItemColor);

            // Incrementa o index
            _itemIndex++;

            // Ativa o novo item
            Items[_itemIndex].SelectIt(ActiveItemColor);
        }

        /// <summary>
        /// Mirrors navigateToNextItem and stops at index 0.
        /// </summary>
        void navigateToPrevItem()
        {
            int nextIDX = _itemIndex - 1;
            if (nextIDX < 0)
                return;

            // Desativa o item anterior
            this.Items[_itemIndex].UnSelectIt(InactiveItemColor);

            // Decrementa o index
            _itemIndex--;

            // Ativa o novo item
            Items[_itemIndex].SelectIt(ActiveItemColor);
        }

        // Setup roulette
        public void SetupRoullet()
        {
            // Null entries are skipped. Each item gets its Roulette back-reference before its own
            // SetupItem runs.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null)
                {
                    Items[i].Roulette = this;
                    Items[i].SetupItem();
                }
            }
        }

        // Check the solution
        public void ValidateAnswer()
        {
            // With no items the method returns and nothing is compared.
            if (Items.Count < 1)
                return;

            string selectedCode = string.Empty;
            // Identify Current Selected Item
            foreach (Welmerio_PuzzleRouletteItem item in Items)
            {
                selectedCode += item.SelectedOption;
            }

            // Verify is correct
            foreach (string answer in Answers)
            {
                if (selectedCode == answer)
                {
                    m_solved = true;
                    break;
                }
            }

            // The !Solved check keeps FinishPuzzle from running again once the base class reports
            // the puzzle solved.
            if (m_solved && !Solved)
            {
                FinishPuzzle();
            }
        }

        /// <summary>
        /// solvePuzzle runs at once, but leaving and the reward wait in waitFinishWithSuccess.
        /// </summary>
        public void FinishPuzzle()
        {
            solvePuzzle();

            StartCoroutine(waitFinishWithSuccess());

            // Sound
            AkSoundEngine.PostEvent("play_sx_int_item_jewelrybox_unlock", currentGO);
            AkSoundEngine.PostEvent("play_mx_generic_sti_solve_puzzle", currentGO);

        }

        /// <summary>
        /// After 1.2 s the puzzle is left. After another 0.5 s the component is scheduled for
        /// destruction one second later, which lets the rest of this coroutine run in the same
        /// frame.
        /// </summary>
        IEnumerator waitFinishWithSuccess()
        {
            yield return new WaitForSeconds(1.2f);

            beforeLeavePuzzle();

            yield return new WaitForSeconds(.5f);

            Destroy(this, 1);

            // Adds one of RewardId to the profile before its name and 3D model are shown.
            profileManager.CollectObject(RewardId, 1);
            string rew = string.Empty;
            #region Specify the Reward Name
            {
                // The reward name is looked up by the enum's integer value, so the Objects list
                // must follow the Welmerio_Object.Id order.
                rew = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[(int)RewardId].Title;
            }
            #endregion
            IGUI.Welmerio_Message.Instance.ShowMessage(rew, null, false, Welmerio_Object.Id.OldGodsAmulet);

            IGUI.Welmerio_UI3DItem.Instance.RenderCollectedObject(Reward_UI3D, true);

            AkSoundEngine.PostEvent("play_sx_int_item_generic_pickup", player.PComponents.Camera.gameObject);
        }

        /// <summary>
        /// Delayed so the player is shown only after the camera has started leaving the puzzle
        /// view.
        /// </summary>
        IEnumerator waitToShowPlayer()
        {
            yield return new WaitForSeconds(.2f);
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
        }
    }
}
