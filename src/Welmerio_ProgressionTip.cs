/*
 * Shows timed hint messages for the game's progression stages. Eight seconds after start it runs a
 * coroutine that wakes every 20 seconds during play, reads the current profile's Progression index
 * and adds time to that index's entry in the inspector-filled Progression array. Once the entry's
 * timer reaches its threshold, the method named by the entry's Tip is invoked by name. Each such
 * handler either shows its localized tip once while no other tip is on screen, or, when its goal
 * is met, marks the entry and increments the profile's Progression so the next tick moves on to
 * the next entry. Each tick also checks a save reminder and an interact reminder for the early
 * stages.
 */
using System.Collections;
using UnityEngine;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.Puzzles;
using Welmerio.Interaction;

public class Welmerio_ProgressionTip : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the most recent instance; the object survives scene loads because of
    /// DontDestroyOnLoad.
    /// </summary>
    public static Welmerio_ProgressionTip Instance;
    
	private Welmerio_ProfileManager m_pfmg;
    private Welmerio_SystemStates m_states;

    /// <summary>
    /// Added to an entry's Timer and to m_interact_timer on each 20-second tick, and also used as
    /// the delay in seconds before the interact flag is released.
    /// </summary>
    private readonly float m_increment = 20.01f;
    /// <summary>
    /// Timer threshold: at 20.01 per tick, 15 ticks give 300.15 and the 16th gives 320.16, so a
    /// stage's handler first runs after 16 qualifying ticks, about 320 seconds of play.
    /// </summary>
    private readonly float m_interval = 320.00f;
    /// <summary>
    /// Whole minutes since the last save before the save reminder may appear.
    /// </summary>
    private readonly int m_saveInterval = 15;
    /// <summary>
    /// Compared against the truncated interact timer: 4 ticks give 80.04, truncated to 80, which
    /// meets it.
    /// </summary>
    private readonly int m_interactInterval = 80;
    /// <summary>
    /// Progression index read on each tick; the handlers index Progression with it, so it must be
    /// set by the loop before they run.
    /// </summary>
    private int m_temp_prog;
    /// <summary>
    /// Keeps the save reminder from repeating; cleared again whenever a handler advances the
    /// profile's Progression.
    /// </summary>
    private bool m_save_displayed;
    private bool m_interact_displayed;
    /// <summary>
    /// Progression index seen by the previous rememberToInteract call, used to restart the interact
    /// timer when the stage changes.
    /// </summary>
    private int m_last_progress_index;
    private float m_interact_timer;
    
    /// <summary>
    /// One cached wait object reused for every loop iteration.
    /// </summary>
    private readonly WaitForSeconds pause = new WaitForSeconds(20);
    [System.Serializable]
    public struct ProgressionData {
        public string Tip;
        public bool Displayed;
        public float Timer;
    }
	/// <summary>
	/// Indexed by the profile's Progression value; once that value reaches Length the loop exits.
	/// </summary>
	public ProgressionData[] Progression;

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {
        // The manager references stay null until this delayed call runs; the loop checks them for
        // null anyway.
        Invoke("delayedStart", 8f);
    }

    private void delayedStart() {
        m_pfmg = Welmerio_ProfileManager.Instance;
        m_states = Welmerio_SystemStates.Instance;
        // delayedStart runs once, so this is the only place the loop is started.
        StartCoroutine(loop());
    }

    /// <summary>
    /// Resets every stage's Displayed flag and Timer; the reminder flags and the interact timer are
    /// left as they are.
    /// </summary>
    public void Clear() {
        for (int i = 0; i < Progression.Length; i++) {
            Progression[i].Displayed = false;
            Progression[i].Timer = 0.0f;
        }
    }

    private IEnumerator loop() {
        while (true) {
            yield return pause;
            // If a reference is missing, no profile is loaded or the game is not in the Playing
            // state, the tick passes with no change.
            if (m_pfmg != null && m_states != null && m_pfmg.CurrentProfile != null && 
                m_states.CurrentState == Welmerio_SystemStates.GameState.Playing) {
                m_temp_prog = m_pfmg.CurrentProfile.Progression;
                if (m_temp_prog < Progression.Length) {
                    // Adding stops once the threshold is reached, so Timer ends at 320.16 and
                    // stays there while the stage lasts.
                    if(Progression[m_temp_prog].Timer < m_interval) {
                        Progression[m_temp_prog].Timer += m_increment;
                    }
                    if (Progression[m_temp_prog].Timer >= m_interval) {
                        // Calls the handler named by Tip through Invoke rather than inline, and
                        // repeats this on every later tick until the handler advances the stage.
                        Invoke(Progression[m_temp_prog].Tip, 0f);
                    }
                    rememberToSave();
                    rememberToInteract();
                } else {
                    // Progression has reached or passed the array length: the coroutine ends and
                    // nothing in this class starts it again.
                    break;
                }
            }
        }
    }

    private void rememberToSave() {
        if (m_save_displayed || m_temp_prog > 2) return;
        // Whole minutes since the profile was last saved, truncated: 14.9 minutes gives 14, which
        // is under the 15-minute limit.
        int diff = (int)System.DateTime.Now.Subtract(m_pfmg.CurrentProfile.LastTimeSaved).TotalMinutes;
        // Also requires CheckLockedDoor for the art room door to return false and the tip canvas
        // to be fully transparent, so the reminder does not replace a tip already showing.
        if(diff >= m_saveInterval && !Welmerio_ProfileManager.Instance.CheckLockedDoor((int)DoorId.HouseArtRoom) &&
            Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0.0f) {
            string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.SaveGame;
            Welmerio_HelperMessage.Instance.ShowTipText(msg, 10f);
            m_save_displayed = true;
        }
    }

    private void rememberToInteract() {
        // Runs before the early returns, so a stage change resets the timer even in stages past 3.
        if (m_last_progress_index != m_temp_prog) {
            m_interact_timer = 0.0f;
            m_last_progress_index = m_temp_prog;
        }
        if (m_interact_displayed || m_temp_prog > 3) return;
        if (m_states.CurrentScene != Welmerio_SystemStates.Scenes.D_House) return;
        if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox)) return;
        m_interact_timer += m_increment;
        // The timer only grows on ticks that pass every check above; leaving D_House pauses it
        // without resetting it.
        if ((int)m_interact_timer >= m_interactInterval) {
            m_interact_timer = 0.0f;
            m_interact_displayed = true;
            Welmerio_HelperMessage.Instance.ShowInteract(10f);
            // The flag is cleared after 20.01 seconds, and the timer has already restarted from
            // zero, so the prompt can appear again while the conditions hold.
            Invoke("releaseInteractMessage", m_increment);
        }
    }

    private void releaseInteractMessage() {
        m_interact_displayed = false;
    }

    /// <summary>
    /// Handler pattern shared by the methods below: while the goal is unmet, show the localized tip
    /// for 15 seconds once, only when the tip canvas alpha is at or below zero; once it is met,
    /// mark the entry, increment the profile's Progression and re-arm the save reminder. Here the
    /// goal is collecting the flashlight.
    /// </summary>
    private void ProgressionI() {
        if (!m_pfmg.CollectedObject(Welmerio_Object.Id.Flashlight)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionI;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        }
        else {
            Progression[m_temp_prog].Displayed = true;
            // Advancing moves the loop to the next entry on its next tick, where that entry's own
            // Timer must again reach the threshold before its handler runs.
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Same pattern; the goal is collecting the amulet.
    /// </summary>
    private void ProgressionII() {
        if (!m_pfmg.CollectedObject(Welmerio_Object.Id.OldGodsAmulet)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionII;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Reads and writes entry 2 directly instead of using m_temp_prog. Holding the Light glyph,
    /// solving the jewelry box or being outside D_House each count as completion; the two
    /// conditions are exact opposites, so each call either may show the tip or advances.
    /// </summary>
    private void ProgressionIII() {
        if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox) && 
            m_states.CurrentScene == Welmerio_SystemStates.Scenes.D_House &&
            !m_pfmg.HasGlyph(Glyphs.Light) &&
            !Progression[2].Displayed &&
            Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
            string tip = Welmerio_SystemManager.Instance.
                LanguageDefinition.Game_Tips.ProgressionIII;
            Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
            Progression[2].Displayed = true;
        }
        if (m_pfmg.HasGlyph(Glyphs.Light) ||
            m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox) ||
            m_states.CurrentScene != Welmerio_SystemStates.Scenes.D_House) {
            Progression[2].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// The tip needs LightDisc2 or LightDisc3 collected; with neither, the call does nothing until
    /// the projector puzzle is solved.
    /// </summary>
    private void ProgressionIV() {
        if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ProjectorDisks)) {
            if (m_pfmg.CollectedObject(Welmerio_Object.Id.LightDisc2) ||
                m_pfmg.CollectedObject(Welmerio_Object.Id.LightDisc3)) {
                if (!Progression[m_temp_prog].Displayed &&
                    Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                    string tip = Welmerio_SystemManager.Instance.
                        LanguageDefinition.Game_Tips.ProgressionIV;
                    Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                    Progression[m_temp_prog].Displayed = true;
                }
            }
        }
        if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ProjectorDisks)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip when paintings 1 to 3 are held without the fourth, and only in D_House; advance when all
    /// four are held. With fewer than three collected, neither branch runs.
    /// </summary>
    private void ProgressionV() {
        if (m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting1) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting2) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting3) &&
            !m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting4)) {
            if (!Progression[m_temp_prog].Displayed &&
                m_states.CurrentScene == Welmerio_SystemStates.Scenes.D_House &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionV;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting1) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting2) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting3) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting4)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip when all four paintings are held and the wall puzzle is unsolved; solving that puzzle
    /// advances whatever paintings are held.
    /// </summary>
    private void ProgressionVI() {
        if (m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting1) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting2) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting3) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.FlowerPainting4) &&
            !m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionVI;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip with the Life glyph while PointingDollState is below 1; any state above 0 advances, with
    /// or without the glyph.
    /// </summary>
    private void ProgressionVII() {
        if (m_pfmg.HasGlyph(Glyphs.Life) &&
            m_pfmg.CurrentProfile.PointingDollState < 1) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionVII;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CurrentProfile.PointingDollState > 0) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip with the Life glyph at PointingDollState 1 or 2; advance only above 3. A state of
    /// exactly 3, or of 0, takes neither branch.
    /// </summary>
    private void ProgressionVIII() {
        if (m_pfmg.HasGlyph(Glyphs.Life) &&
            m_pfmg.CurrentProfile.PointingDollState > 0 &&
            m_pfmg.CurrentProfile.PointingDollState < 3) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionVIII;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CurrentProfile.PointingDollState > 3) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }
    
    /// <summary>
    /// Tip when the Blood glyph is held without the basement key; collecting the key advances.
    /// </summary>
    private void ProgressionIX() {
        if (m_pfmg.HasGlyph(Glyphs.Blood) &&
            !m_pfmg.CollectedObject(Welmerio_Object.Id.BasementKey)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionIX;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CollectedObject(Welmerio_Object.Id.BasementKey)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }
    
    /// <summary>
    /// The tip needs the Blood glyph and the key but not Book1; collecting Book1 advances on its
    /// own.
    /// </summary>
    private void ProgressionX() {
        if (m_pfmg.HasGlyph(Glyphs.Blood) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.BasementKey) &&
            !m_pfmg.CollectedObject(Welmerio_Object.Id.Book1)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionX;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CollectedObject(Welmerio_Object.Id.Book1)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip when the Life glyph is held without Book2; collecting Book2 advances.
    /// </summary>
    private void ProgressionXI() {
        if (m_pfmg.HasGlyph(Glyphs.Life) &&
            !m_pfmg.CollectedObject(Welmerio_Object.Id.Book2)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionXI;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.CollectedObject(Welmerio_Object.Id.Book2)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Any one of the four books is enough to allow the tip while the shelf puzzle is unsolved.
    /// </summary>
    private void ProgressionXII() {
        if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ShelfBooks)) {
            if (m_pfmg.CollectedObject(Welmerio_Object.Id.Book1) ||
                m_pfmg.CollectedObject(Welmerio_Object.Id.Book2) ||
                m_pfmg.CollectedObject(Welmerio_Object.Id.Book3) ||
                m_pfmg.CollectedObject(Welmerio_Object.Id.Book4)) {
                if (!Progression[m_temp_prog].Displayed && 
                    Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                    string tip = Welmerio_SystemManager.Instance.
                        LanguageDefinition.Game_Tips.ProgressionXII;
                    Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                    Progression[m_temp_prog].Displayed = true;
                }
            }
        }
        if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ShelfBooks)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip only in G_Subterrain while at least one generator is unsolved; both must be solved to
    /// advance, in any scene.
    /// </summary>
    private void ProgressionXIII() {
        if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.G_Subterrain) {
            if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorOne) ||
                !m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorTwo)) {
                if (!Progression[m_temp_prog].Displayed &&
                    Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                    string tip = Welmerio_SystemManager.Instance.
                        LanguageDefinition.Game_Tips.ProgressionXIII;
                    Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                    Progression[m_temp_prog].Displayed = true;
                }
            }
        }
        if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorOne) &&
            m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorTwo)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }

    /// <summary>
    /// Tip while none of the four pillars is solved; the first solved pillar advances, since the
    /// second condition is the exact complement.
    /// </summary>
    private void ProgressionXIV() {
        if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar) &&
            !m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GoldenWombPillar) &&
            !m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.MoonchildPillar) &&
            !m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.TellurianPillar)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionXIV;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar) ||
            m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GoldenWombPillar) ||
            m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.MoonchildPillar) ||
            m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.TellurianPillar)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }
    
    /// <summary>
    /// The tip needs the sword with the sun statue unsolved; solving the statue advances.
    /// </summary>
    private void ProgressionXV() {
        if (!m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.StatueOfTheSun) &&
            m_pfmg.CollectedObject(Welmerio_Object.Id.Sword)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionXV;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.StatueOfTheSun)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }
    
    /// <summary>
    /// Tip until the Sun glyph is held; the else-if repeats the negated test, so one branch always
    /// runs.
    /// </summary>
    private void ProgressionXVI() {
        if (!m_pfmg.HasGlyph(Glyphs.Sun)) {
            if (!Progression[m_temp_prog].Displayed &&
                Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha <= 0f) {
                string tip = Welmerio_SystemManager.Instance.
                    LanguageDefinition.Game_Tips.ProgressionXVI;
                Welmerio_HelperMessage.Instance.ShowTipText(tip, 15f);
                Progression[m_temp_prog].Displayed = true;
            }
        } else if (m_pfmg.HasGlyph(Glyphs.Sun)) {
            Progression[m_temp_prog].Displayed = true;
            m_pfmg.CurrentProfile.Progression++;
            m_save_displayed = false;
        }
    }
}
