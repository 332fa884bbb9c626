/*
 * Checks a four-frame painting puzzle: each frame is given this puzzle as its back-reference,
 * initialized, and made interactive while unsolved. CheckPuzzle solves the puzzle when frames POne
 * to PFour hold the ids "1" to "4" in that order. unlockGlyph then locks every frame, presents the
 * glyph after one second and records achievement progression; a puzzle already solved at setup
 * goes straight to unlockGlyph.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Welmerio.System;
using Welmerio.Interaction;

namespace Welmerio.Puzzles
{
    public class Welmerio_Puzzle_PaintingFrame : Welmerio_Puzzle
    {
        #region Wall Painting

        [Space]
        [Header("Painting Frames")]
        public Welmerio_WallPaintingFrame POne;
        public Welmerio_WallPaintingFrame PTwo;
        public Welmerio_WallPaintingFrame PThree;
        public Welmerio_WallPaintingFrame PFour;

        #endregion

        #region Complementary Stuff

        [Header("Unlock Glyph")]
        public Mistic.Welmerio_Glyph_Unlocker Glyph;

        #endregion

        #region Setup

        protected override void setupPuzzle()
        {
            POne.PuzzleInstance = this;
            PTwo.PuzzleInstance = this;
            PThree.PuzzleInstance = this;
            PFour.PuzzleInstance = this;

            POne.OnStart();
            PTwo.OnStart();
            PThree.OnStart();
            PFour.OnStart();
            if (!Solved)
            {
                POne.SetInteractive(true);
                PTwo.SetInteractive(true);
                PThree.SetInteractive(true);
                PFour.SetInteractive(true);
            }
            else
            {
                // Locks the frames, presents the glyph and reports the achievement progression
                // again on each setup of a solved puzzle.
                unlockGlyph();
            }
        }


        #endregion

        #region PuzzleHandler

        /// <summary>
        /// Every frame must match; any mismatch leaves the puzzle unsolved with nothing changed.
        /// Example: ids 1, 2, 4, 3 fail on the third and fourth frames.
        /// </summary>
        public void CheckPuzzle()
        {
            bool result = true;
            if(POne.IdOnTheWall != "1")
            {
                result = false;
            }
            if( PTwo.IdOnTheWall != "2")
            {
                result = false;
            }
            if( PThree.IdOnTheWall != "3")
            {
                result = false;
            }
            if( PFour.IdOnTheWall != "4")
            {
                result= false;
            }
            if (result)
            {
                solvePuzzle();
                unlockGlyph();
            }
        }

        void unlockGlyph()
        {
            POne.SetInteractive(false);
            PTwo.SetInteractive(false);
            PThree.SetInteractive(false);
            PFour.SetInteractive(false);
            StartCoroutine(waitToUnlockGlyph());
            // Without an achievement manager only the frames and the glyph are handled.
            if(Welmerio_Achievements.Instance != null)
            {
                Welmerio_Achievements.Instance.SetProgression(Welmerio_Achievements.Progression.PAINTINGS_PUZZLE, 1);
            }
        }

        #endregion

        #region Delayed

        IEnumerator waitToUnlockGlyph()
        {
            yield return new WaitForSeconds(1f);
            if (Glyph != null)
            {
                Glyph.PresentGlyph();
            }

        }
        #endregion

    }

    internal class Numbers
    {
        public string Code;
        public string Method;
    }
}
