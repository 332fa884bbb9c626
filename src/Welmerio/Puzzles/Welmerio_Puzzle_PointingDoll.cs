/*
 * Shows up to four dolls according to PointingDollState, which is kept in the current profile, and
 * solves the puzzle when that state reaches 4. ShowNextDoll advances the state and then either
 * solves or refreshes the dolls through setDolls. Solving waits 0.9 seconds, presents the glyph
 * reward if one is assigned, shows a combat tip the first time, and removes the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Welmerio.Mistic;
using Welmerio.Player;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_PointingDoll : Welmerio_Puzzle
    {

        public GameObject FirstDoll;
        public GameObject SecondDoll;
        public GameObject ThirdDoll;
        public GameObject FourthDoll;
        public Welmerio.Interaction.Welmerio_ObjectInformation ObjInfo;

        [Header("Glyph Reward")]
        public Welmerio_Glyph_Unlocker Glyph;

        protected override void setupPuzzle() {

            setDolls();

            // A solved puzzle keeps its dolls shown and removes this component after one second.
            if (Solved) {
                Destroy(this, 1f);
            }
        }

        /// <summary>
        /// sum chooses whether to advance the state first, and states above 4 are ignored. Example:
        /// at state 3 with sum true, the state becomes 4 and the puzzle solves without calling
        /// setDolls, leaving all four dolls shown as set for state 3.
        /// </summary>
        public void ShowNextDoll(bool sum) {

            if (profileManager.CurrentProfile.PointingDollState > 4) {
                return;
            }

            if (sum) {
                profileManager.CurrentProfile.PointingDollState++;
            }

            if (profileManager.CurrentProfile.PointingDollState == 4) {
                solvePuzzle();
            }
            else {
                setDolls();
            }
        }

        /// <summary>
        /// Adds the delayed glyph reward to the base solve.
        /// </summary>
        protected override void solvePuzzle() {

            base.solvePuzzle();
            StartCoroutine(waitToStartGlyph());
        }

        void setDolls() {

            // Each state shows one more doll: below 1 only the first, 1 the first two, 2 three,
            // and 3 or more all four. Unassigned dolls are skipped.
            int state = profileManager.CurrentProfile.PointingDollState;

            // From state 2 on, the object information component is destroyed.
            if (state > 1 && ObjInfo != null) 
            {
                Destroy(ObjInfo);
            }


            if (state < 1) {
                if (FirstDoll != null)
                {
                    FirstDoll.SetActive(true);
                }

                if (SecondDoll != null)
                {
                    SecondDoll.SetActive(false);
                }

                if (ThirdDoll != null)
                {
                    ThirdDoll.SetActive(false);
                }

                if (FourthDoll != null)
                {
                    FourthDoll.SetActive(false);
                }
            }
            else if (state == 1) {
                if (FirstDoll != null)
                {
                    FirstDoll.SetActive(true);
                }

                if (SecondDoll != null)
                {
                    SecondDoll.SetActive(true);
                }

                if (ThirdDoll != null)
                {
                    ThirdDoll.SetActive(false);
                }

                if (FourthDoll != null)
                {
                    FourthDoll.SetActive(false);
                }
            }
            else if (state == 2) {
                if (FirstDoll != null)
                {
                    FirstDoll.SetActive(true);
                }

                if (SecondDoll != null)
                {
                    SecondDoll.SetActive(true);
                }

                if (ThirdDoll != null)
                {
                    ThirdDoll.SetActive(true);
                }

                if (FourthDoll != null)
                {
                    FourthDoll.SetActive(false);
                }
            }
            else if (state >= 3) {
                if (FirstDoll != null)
                {
                    FirstDoll.SetActive(true);
                }

                if (SecondDoll != null)
                {
                    SecondDoll.SetActive(true);
                }

                if (ThirdDoll != null)
                {
                    ThirdDoll.SetActive(true);
                }

                if (FourthDoll != null)
                {
                    FourthDoll.SetActive(true);
                }
            }
        }
        
        IEnumerator waitToStartGlyph() {
            yield return new WaitForSeconds(0.9f);

            if (Glyph != null)
            {
                Glyph.PresentGlyph();
            }

            // The combat tip appears only while its guide flag is unset, and the flag is set right
            // after showing it.
            if (!System.Welmerio_ProfileManager.Instance.VisualizedGuide("CombatTip1"))
            {
                string message = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.CombatTip;
                IGUI.Welmerio_HelperMessage.Instance.ShowTipText(message, 15);
                System.Welmerio_ProfileManager.Instance.VisualizeGuide("CombatTip1");
            }

            // Removes the puzzle component shortly after the reward.
            Destroy(this, 0.2f);
        }
    }
}
