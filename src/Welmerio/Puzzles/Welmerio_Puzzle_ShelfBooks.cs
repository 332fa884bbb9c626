/*
 * Runs a bookshelf puzzle with twelve slots in Books, where each BookItem records its current slot
 * (Index) and its home slot (OIndex). Books are added one at a time through AddObject, which
 * starts the puzzle and then slides the book into place. Once every valid book has been collected
 * and has left the inventory, onUpdatePuzzle drives changeBooks: a first arrow picks a slot and a
 * second arrow picks another slot to swap it with. After each swap, isInOrder looks for Book2,
 * Book3, Book4, Book1 in consecutive slots; a match solves the puzzle and presents the glyph. The
 * arrangement is saved to the profile on leaving and restored in setupPuzzle.
 */
using System.Collections.Generic;
using System.Collections;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.System;
using Welmerio.Player;
using UnityEngine;
using UnityEngine.UI;
using IGUI = Welmerio.IGUI;

namespace Welmerio.Puzzles
{


    /// <summary>
    /// One shelf slot's data, serialized so it can be set in the inspector.
    /// </summary>
    [global::System.Serializable]
    public class BookItem
    {
        public Welmerio_Object.Id Id;
        /// <summary>
        /// The index will hold current position (-1 = not inserted, 0 = 0 position, etc..)
        /// </summary>
        public int Index;
        /// <summary>
        /// This index will keep the original order that should be in the library (independent of where is placed)
        /// </summary>
        public int OIndex;
        /// <summary>
        /// Slots with this false are skipped by the insertion checks but still take part in swaps.
        /// </summary>
        public bool IsValidBook;
        /// <summary>
        /// Set from the profile in reorderBooks and when a book is added; it also decides whether
        /// BookGO is shown.
        /// </summary>
        public bool IsInserted;
        public GameObject BookGO;
    }

    public class Welmerio_Puzzle_ShelfBooks : Welmerio_Puzzle
    {
        [Space]
        [Header("* Books Puzzle *")]
        public BookItem[] Books;
        /// <summary>
        /// Fixed at 12. The loops over Books, Arrows and Buttons use this value rather than the
        /// arrays' lengths, so each array needs at least 12 entries.
        /// </summary>
        private int numBooks = 12;
        /// <summary>
        /// AddingBook blocks leaving and arrow input while a book is being inserted. MovingBook is
        /// set once the first arrow is confirmed. Idle is restored after a swap or an insertion.
        /// </summary>
        public enum BooksStatus
        {
            Idle,
            AddingBook,
            MovingBook
        }
        public BooksStatus BookSt = BooksStatus.Idle;

        [Header("UI")]
        public GameObject ArrowsUI;
        public Image[] Arrows;
        public Image[] Buttons;
        /// <summary>
        /// With 12 books these become 11 and 10 in setupPuzzle. They bound both arrows.
        /// </summary>
        private int lastElement;
        private int beforeLastElement;
        /// <summary>
        /// currIndex1 is the first (chosen) arrow's slot; currIndex2 is the swap target's slot.
        /// </summary>
        private int currIndex1 = 0, currIndex2 = 0;
        public bool allBooksInserted;
        private bool arrow1IsActive = false, arrow2IsActive = false;
        private bool isArrowMoving = false, isArrowMoving2 = false;

        [Header("Glyph Reward")]
        public Welmerio_Glyph_Unlocker Glyph;
        [Space]
        public Transform CameraPosition;

        private bool hasPlayedSound = false;

        /// <summary>
        /// Cached waits, reused by the arrow throttles and the insert animation instead of being
        /// allocated each time.
        /// </summary>
        WaitForSeconds wts = new WaitForSeconds(0.2f);
        WaitForSeconds wtsFive = new WaitForSeconds(0.5f);


        protected override void setupPuzzle()
        {
            lastElement = numBooks - 1;
            beforeLastElement = numBooks - 2;

            disableArrows();
            disableGameObjects(ArrowsUI);

            // booksPos[i] is the OIndex that belongs in slot i. Each slot searches only from i
            // onward, because earlier slots are already settled. For example, if booksPos[0] is 3
            // and the book with OIndex 3 sits in slot 5, slots 0 and 5 trade books and positions.
            int[] booksPos = profileManager.GetShelfBooksPosition();
            if (booksPos != null && booksPos.Length > 0)
            {
                for (int i = 0; i < numBooks; i++)
                {
                    for (int j = i; j < numBooks; j++)
                    {
                        if (Books[j].OIndex == booksPos[i])
                        {
                            if (j != i)
                                swapBook(i, j);
                            break;
                        }
                    }
                    Books[i].Index = i;
                }
            }
            // Runs whether or not a saved order existed, so visibility always follows the profile.
            reorderBooks();

            // A solved shelf keeps its restored layout, and only this component is removed.
            if (Solved)
                Destroy(this, 1f);
        }

        protected override void beforeStartPuzzle()
        {
            // With no insert in progress and a book in the inventory, interacting only opens the
            // inventory; the chosen book then arrives through AddObject.
            if (BookSt == BooksStatus.Idle && profileManager.HasAtLeastOneBookAtInventory())
            {
                if (!IGUI.Welmerio_Inventory.Instance.IsVisible)
                    IGUI.Welmerio_Inventory.Instance.ShowInventory();
                return;
            }

            // While books are still missing, a view-only camera with a back prompt is shown. The
            // method returns without calling the base, so the puzzle proper starts only once every
            // book is placed.
            if (!checkIfAllBooksInserted())
            {
                // The hint subtitle appears only before any book has been inserted.
                if (!atLeastOneBooksInserted())
                {
                    string message = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LivingBookshelfLeftPuzzle;
                    IGUI.Welmerio_HelperMessage.Instance.ShowSubtitle(message, 4);
                }

                Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
                Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition, 0);
                Welmerio_PlayerCamera.Instance.SetDOFSettings(1, 10);

                Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);

                StartCoroutine(showBackButton());

                // Play voice
                if (!playedSFX)
                {
                    playedSFX = true;
                    AkSoundEngine.PostEvent("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);
                }
                return;
            }

            base.beforeStartPuzzle();
        }

        IEnumerator showBackButton()
        {
            yield return new WaitForSeconds(1f);
            IGUI.Welmerio_YesOrNoPrompt.Instance.ShowBackOnly(this.gameObject, "ExitCamera");
        }

        public void ExitCamera()
        {
            Welmerio_SystemStates.Instance.SetPlayingState();
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
            IGUI.Welmerio_HelperMessage.Instance.KillAllMessages();
        }

        protected override void onStartPuzzle()
        {
            // AddingBook is kept so an insertion already under way is not cancelled.
            if (BookSt != BooksStatus.AddingBook)
                BookSt = BooksStatus.Idle;

            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);

            // Refreshes allBooksInserted, which onUpdatePuzzle reads every frame.
            checkIfAllBooksInserted();

            enableGameObjects(ArrowsUI);
            setPuzzleState();
            Welmerio_PlayerCamera.Instance.GoToPosition(CameraPosition);
            player.PComponents.Camera.SetDOFSettings(1, 10);
        }

        protected override void beforeLeavePuzzle()
        {
            // Leaving is refused during an insertion; insertBookAnimation sets Idle before it
            // calls this again.
            if (BookSt == BooksStatus.AddingBook)
                return;

            arrow1IsActive = false;
            arrow2IsActive = false;
            disableArrows();
            disableGameObjects(ArrowsUI);
            // Saving here means every exit, including the solving one, stores the current
            // arrangement.
            saveToProfile();
            LeavePuzzle();
            StartCoroutine(waitToShowPlayer());
            IGUI.Welmerio_YesOrNoPrompt.Instance.HideQuestion();
        }

        protected override void onUpdatePuzzle()
        {
            base.onUpdatePuzzle();
            // Arrow input runs only outside an insertion and once every valid book is on the
            // shelf.
            if (BookSt != BooksStatus.AddingBook)
            {
                if (allBooksInserted && !Solved) // If this is true we have all the books
                    changeBooks();
            }
        }

        private void disableArrows()
        {
            for (int i = 0; i < numBooks; i++)
            {
                Arrows[i].enabled = false;
                Buttons[i].enabled = false;
            }
        }

        /// <summary>
        /// A valid book counts as placed when it has been collected and is no longer in the
        /// inventory; the first book failing this ends the scan. Invalid slots are ignored, so a
        /// shelf with no valid books reports true. The result is also stored in allBooksInserted.
        /// </summary>
        private bool checkIfAllBooksInserted()
        {
            bool hasSomeBooksUnplaced = false;

            for (int i = 0; i < numBooks; i++)
            {
                if (!Books[i].IsValidBook)
                    continue;

                bool collected = profileManager.CollectedObject(Books[i].Id);
                bool inInventory = profileManager.IsObjectAtInventory(Books[i].Id);

                // Se colectou e nao tem mais no inventario já foi inserido
                if (collected && !inInventory)
                    continue;
                else
                {
                    hasSomeBooksUnplaced = true;
                    break;
                }
            }

            allBooksInserted = !hasSomeBooksUnplaced ? true : false;

            return allBooksInserted;
        }

        /// <summary>
        /// Reads the IsInserted flags rather than the profile, so it reflects reorderBooks and any
        /// books added since.
        /// </summary>
        private bool atLeastOneBooksInserted()
        {
            for (int i = 0; i < numBooks; i++)
            {
                if (!Books[i].IsValidBook)
                    continue;

                if (Books[i].IsInserted)
                    return true;

            }

            return false;
        }

        /**
         * @brief Reorder books on start game
         * */
        private void reorderBooks()
        {
            // IsInserted comes from the profile, and books not yet placed are hidden. A slot whose
            // book has a different Index is swapped with that slot: if Books[2].Index is 5, slots
            // 2 and 5 trade books and positions, and both books then carry their new slot as
            // Index.
            for (int i = 0; i < numBooks; i++)
            {
                // Show or hide book //
                if (Books[i].IsValidBook)
                {
                    bool collected = profileManager.CollectedObject(Books[i].Id);
                    bool inInventory = profileManager.IsObjectAtInventory(Books[i].Id);

                    // Se colectou e nao tem mais no inventario já foi inserido
                    if (collected && !inInventory)
                        Books[i].IsInserted = true;
                    else
                        Books[i].IsInserted = false;

                    Books[i].BookGO.SetActive(Books[i].IsInserted);
                }

                // Swap book //
                if (Books[i].Index != i)
                {
                    swapBook(i, Books[i].Index);
                }
            }
        }

        /**
         * @brief Switch book
         * */
        private void swapBook(int ori, int dest)
        {
            // get Books
            BookItem firstBook = Books[ori];
            BookItem secondBook = Books[dest];

            // get books transform
            Transform firstBookTransform = firstBook.BookGO.transform;
            Transform secondBookTransform = secondBook.BookGO.transform;


            // Get positions
            Vector3 o = firstBookTransform.localPosition;
            // Only the local positions are exchanged, so both books must share a parent for the
            // swap to look right.
            Vector3 d = secondBookTransform.localPosition;

            // Set positions
            firstBookTransform.localPosition = d;
            secondBookTransform.localPosition = o;

            // Book (Id) Index = Correct Position
            firstBook.Index = dest;
            // Index is overwritten with the new slot whatever it held before; Id and OIndex travel
            // with the book.
            secondBook.Index = ori;

            // Book Index = Current Position
            Books[ori] = secondBook;
            Books[dest] = firstBook;
        }


        /// <summary>
        /// The four book ids are the only objects accepted. Accepting sets AddingBook at once, so
        /// leaving and arrow input wait until the insertion finishes.
        /// </summary>
        public override bool AddObject(Welmerio_Object.Id id)
        {
            if (!checkPlayerPuzzleObject(typeof(Welmerio_Puzzle_ShelfBooks)))
                return false;

            if (id != Welmerio_Object.Id.Book1
                && id != Welmerio_Object.Id.Book2
                && id != Welmerio_Object.Id.Book3
                && id != Welmerio_Object.Id.Book4)
                return false;

            BookSt = BooksStatus.AddingBook;
            StartCoroutine(addBookDelayed(id));
            return true;
        }

        /// <summary>
        /// Only the first valid slot holding that id is shown, flagged and animated.
        /// </summary>
        private void addBookAfterDelay(Welmerio_Object.Id id)
        {
            for (int i = 0; i < numBooks; i++)
            {
                if (!Books[i].IsValidBook)
                    continue;

                if (Books[i].Id == id)
                {
                    Books[i].BookGO.SetActive(true);
                    Books[i].IsInserted = true;
                    StartCoroutine(insertBookAnimation(Books[i].BookGO.transform));
                    break;
                }
            }
        }

        /// <summary>
        /// Called every frame once all books are in. The first phase moves and confirms the first
        /// arrow. The second phase moves the second arrow and confirms the swap.
        /// </summary>
        private void changeBooks()
        {
            // Set first arrow
            if (!arrow1IsActive)
            {
                Arrows[0].enabled = true;
                Buttons[0].enabled = true;
                arrow1IsActive = true;
                currIndex1 = 0;
            }

            // First arrow change
            if (!isArrowMoving && rw_Player.GetAxis("UI-HORIZONTAL") < -0.1f && currIndex1 < lastElement && !arrow2IsActive)
            {
                isArrowMoving = true;
                Arrows[currIndex1].enabled = false;
                Buttons[currIndex1].enabled = false;
                currIndex1++;
                Arrows[currIndex1].enabled = true;
                Buttons[currIndex1].enabled = true;

                StartCoroutine(waitToMoveArrow());
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
            }

            if (!isArrowMoving && rw_Player.GetAxis("UI-HORIZONTAL") > 0.1f && currIndex1 > 0 && !arrow2IsActive)
            {
                isArrowMoving = true;
                Arrows[currIndex1].enabled = false;
                Buttons[currIndex1].enabled = false;
                currIndex1--;
                Arrows[currIndex1].enabled = true;
                Buttons[currIndex1].enabled = true;
         
                StartCoroutine(waitToMoveArrow());
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
            }
            
            // Swap it
            if (rw_Player.GetButtonDown("UI-ACCEPT") && arrow1IsActive && !arrow2IsActive)
            {
                BookSt = BooksStatus.MovingBook;
                Buttons[currIndex1].enabled = false;
                findClosestArrow();
                return;
            }

            bool swapBooks = false;

            // Second arrow change after first arrow move
            if (!isArrowMoving2 && rw_Player.GetAxis("UI-HORIZONTAL") < 0 && currIndex2 < lastElement && arrow2IsActive)
            {
               if(currIndex2 == beforeLastElement && currIndex1 == lastElement)
                   return;

                Arrows[currIndex2].enabled = false;
                Buttons[currIndex2].enabled = false;

                if (currIndex1 == currIndex2 + 1)
                    currIndex2 += 2;
                else
                    (currIndex2) += 1;

                Arrows[currIndex2].enabled = true;
                Buttons[currIndex2].enabled = true;
                isArrowMoving2 = true;
        
                StartCoroutine(waitToMoveArrow2());
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
            }

            // Mirror of the move above: the second arrow skips down past the first, and with the
            // second at 1 and the first at 0 the move is ignored.
            if (!isArrowMoving2 && rw_Player.GetAxis("UI-HORIZONTAL") > 0 && currIndex2 > 0 && arrow2IsActive)
            {
                if (currIndex2 == 1 && currIndex1 == 0)
                    return;

                Arrows[currIndex2].enabled = false;
                Buttons[currIndex2].enabled = false;

                if (currIndex1 == currIndex2 - 1)
                    currIndex2 -= 2;
                else
                    (currIndex2) -= 1;

                Arrows[currIndex2].enabled = true;
                Buttons[currIndex2].enabled = true;
                isArrowMoving2 = true;
      
                StartCoroutine(waitToMoveArrow2());
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select", currentGO);
            }

            // swap them
            if (rw_Player.GetButtonDown("UI-ACCEPT") && arrow2IsActive)
            {
                Arrows[currIndex1].enabled = false;
                Buttons[currIndex1].enabled = false;
                Arrows[currIndex2].enabled = false;
                Buttons[currIndex2].enabled = false;
                arrow2IsActive = false;

               swapBook(currIndex1, currIndex2);
               AkSoundEngine.PostEvent("play_sx_ui_puzzle_bookshelf_book_switch_confirm", Books[currIndex1].BookGO);
               swapBooks = true;
               currIndex1 = currIndex2;

               Arrows[currIndex1].enabled = true;
               Buttons[currIndex1].enabled = true;
            }

            // After a swap the state returns to Idle and the order is checked. On success, the
            // arrows are hidden and the puzzle is left, which saves the arrangement, and the glyph
            // follows 0.9 s later.
            if (swapBooks)
            {
                BookSt = BooksStatus.Idle;

                if (isInOrder())
                {
                    solvePuzzle();
                    Solved = true;
                    disableArrows();
                    AkSoundEngine.PostEvent("play_mx_generic_sti_solve_puzzle", currentGO);
                    beforeLeavePuzzle();
                    StartCoroutine(waitToStartGlyph());
                }
            }
        }

        /// <summary>
        /// The array written here is what setupPuzzle reads back through GetShelfBooksPosition.
        /// </summary>
        private void saveToProfile()
        {
            // The array has room for exactly 12 slots. It stores the OIndex of the book in each
            // slot, and setupPuzzle moves the book with that OIndex back into that slot.
            int[] pos = new int [12];
            for (int i = 0; i < numBooks; i++)
            {
                pos[i] = Books[i].OIndex;
            }
            profileManager.SetShelfBooksPosition(pos);
        }

        /// <summary>
        /// Places the second arrow one slot above the first, except at the top end: first at 11
        /// puts it at 10, first at 0 at 1, first at 5 at 6.
        /// </summary>
        private void findClosestArrow()
        {
            // Practically the second arrow never appears in the last position, only in the position before
            if (currIndex1 > beforeLastElement)
            {
                Arrows[beforeLastElement].enabled = true;
                Buttons[beforeLastElement].enabled = true;
                arrow2IsActive = true;
                currIndex2 = beforeLastElement;
            }
            else if (currIndex1 == 0)
            {
                Arrows[1].enabled = true;
                Buttons[1].enabled = true;
                arrow2IsActive = true;
                currIndex2 = 1;
            }
            else
            {
                int dest = currIndex1 + 1;
                Arrows[dest].enabled = true;
                Buttons[dest].enabled = true;
                arrow2IsActive = true;
                currIndex2 = dest;
            }
        }

        /// <summary>
        /// Start slots run from 0 to 8, because limit is 12 - 3 = 9 and i &lt; 9 keeps i + 3 at
        /// most 11. The run must be consecutive, may start at any of those slots whose book is
        /// valid, and one match anywhere returns true.
        /// </summary>
        private bool isInOrder()
        {
            int runFound = 0;

            for (int i = 0; i < numBooks; i++){

                int limit = numBooks - 3;

                if (Books[i].IsValidBook && i < limit)
                {
                    if (Books[i].Id == Welmerio_Object.Id.Book2
                        && Books[i + 1].Id == Welmerio_Object.Id.Book3
                        && Books[i + 2].Id == Welmerio_Object.Id.Book4
                        && Books[i + 3].Id == Welmerio_Object.Id.Book1)
                        runFound = 1;
                }
            }
            if (runFound == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Once the glyph is shown, the player can no longer start this puzzle, its puzzle
        /// reference is cleared, and the component is removed 0.2 s later.
        /// </summary>
        IEnumerator waitToStartGlyph()
        {
            yield return new WaitForSeconds(.9f);

            if (Glyph != null)
            {
                Glyph.PresentGlyph();
            }
            player.PStates.CanStartPuzzle = false;

            player.PActions.SetPuzzle(null);

            Destroy(this, 0.2f);
        }

        /// <summary>
        /// Releases the first arrow's throttle after the cached 0.2 s wait.
        /// </summary>
        IEnumerator waitToMoveArrow()
        {
            yield return wts;
            isArrowMoving = false;
        }

        /// <summary>
        /// Same throttle release, for the second arrow.
        /// </summary>
        IEnumerator waitToMoveArrow2()
        {
            yield return wts;
            isArrowMoving2 = false;
        }

        IEnumerator addBookDelayed(Welmerio_Object.Id id)
        {
            yield return new WaitForSeconds(.27f); // Wait for the camera to get into position.
            // The book is inserted 0.8 s after the puzzle starts.
            StartPuzzle();
            yield return new WaitForSeconds(.8f);
            addBookAfterDelay(id);
        }

        IEnumerator waitToShowPlayer()
        {
            yield return new WaitForSeconds(.2f);
            Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
        }

        /// <summary>
        /// Simulates a book being moved to a position
        /// </summary>
        /// <param name="book">Transform of the book to move</param>
        IEnumerator insertBookAnimation(Transform book)
        {
            // hasPlayedSound keeps overlapping insertions from posting the place sound twice; it
            // is reset once the slide ends.
            if (!hasPlayedSound)
            {
                AkSoundEngine.PostEvent("play_sx_env_puzzle_bookshelf_book_place", book.gameObject);
                hasPlayedSound = true;
            }

            Vector3 dest = book.localPosition;
            // The book starts 0.2 units left of its slot, waits 0.5 s, then slides right 0.005 per
            // frame, about 40 frames, and is snapped exactly onto its slot.
            Vector3 from = book.localPosition;
            from.x -= 0.2f;
            book.localPosition = from;
            yield return wtsFive;

            while (from.x < dest.x)
            {
                book.localPosition = from;
                yield return new WaitForEndOfFrame();
                from.x += 0.005f;
            }
            hasPlayedSound = false;
            book.localPosition = dest;

            // Verify if all books are inserted //
            if (!checkIfAllBooksInserted())
            {
                yield return new WaitForSeconds(1f);

                BookSt = BooksStatus.Idle;
                beforeLeavePuzzle();
            }

            BookSt = BooksStatus.Idle;
        }
    }
}
