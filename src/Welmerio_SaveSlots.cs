/*
 * Provides a persistent picker for save and load slots. ShowSaveSlots stores a target and two
 * method names, fills the slot labels from profile data and opens the panel in save or load mode.
 * The SlotA to SlotE handlers load a slot that has saves. In save mode they write the slot, first
 * asking to overwrite if it already has saves. On success or cancel the panel closes and the
 * matching method name is invoked on the target. Update branches on State: None ignores input,
 * Main handles cancel and focus, and Question handles yes and no.
 */
using Welmerio.Player;
using Welmerio.System;
using Rewired;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Welmerio_SaveSlots : MonoBehaviour
{
    private Canvas m_cv;

    private CanvasScaler m_cvsc;

    private Rewired.Player rw_Player;

    public SaveSlotState State;

    [Header("Panels")]
    public GameObject ContinuePanel;

    public GameObject QuestionPanel;

    public static Welmerio_SaveSlots Instance;

    [Header("Slots")]
    public Welmerio_MenuContinueOption[] ContinueSlots;

    [Header("Text")]
    public Text YesText;

    public Text NoText;

    public Text QuestionText;

    [Header("Sprites")]
    public Sprite[] ScreenSprites;

    /// <summary>
    /// The callbacks run through MonoBehaviour.Invoke with zero delay, so each name must match a
    /// method on the target.
    /// </summary>
    private MonoBehaviour m_target;

    private string m_cancelMethod;

    private string m_successMethod;

    /// <summary>
    /// Both flags are set only by delayed Invoke calls, so input in the first 0.2 s after a panel
    /// opens or changes is ignored.
    /// </summary>
    private bool m_canAnswer;

    private bool m_canCancel;

    /// <summary>
    /// True for save mode and false for load mode; set by ShowSaveSlots.
    /// </summary>
    private bool m_isSave;

    /// <summary>
    /// Remembered so successSaveGame knows which slot to write after a confirmation.
    /// </summary>
    private int m_selectedSlot;

    private void Awake()
    {
        // A duplicate destroys only its own component; the first instance survives scene loads
        // through DontDestroyOnLoad.
        if (Instance != null)
        {
            UnityEngine.Object.Destroy(this);
            return;
        }
        if (ReInput.players != null)
        {
            rw_Player = ReInput.players.GetPlayer(0);
        }
        Instance = this;
        m_cv = base.gameObject.GetComponent<Canvas>();
        m_cvsc = base.gameObject.GetComponent<CanvasScaler>();
        m_cv.enabled = false;
        m_cvsc.enabled = false;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }

    private void Update()
    {
        if (State == SaveSlotState.None)
        {
            return;
        }
        if (State == SaveSlotState.Question && m_canAnswer)
        {
            if (rw_Player.GetButtonDown("UI-ACCEPT"))
            {
                AnswerYes();
                return;
            }
            if (rw_Player.GetButtonDown("UI-CANCEL"))
            {
                AnswerNo();
                return;
            }
        }
        if (State == SaveSlotState.Main)
        {
            if (rw_Player.GetButtonDown("UI-CANCEL") && m_canCancel)
            {
                Cancel();
            }
            else if (EventSystem.current.currentSelectedGameObject == null && ((rw_Player.GetAxis("UI-VERTICAL") != 0f) || (rw_Player.GetAxis("UI-HORIZONTAL") != 0f)))
            {
                EventSystem.current.SetSelectedGameObject(ContinueSlots[0].gameObject);
            }
        }
    }

    /// <summary>
    /// SlotA to SlotE map to indices 0 to 4, so ProfileSaveData.Data needs at least five entries.
    /// </summary>
    public void SlotA()
    {
        if (!m_isSave)
        {
            loadSlotData(0);
        }
        else
        {
            saveSlotData(0);
        }
    }

    public void SlotB()
    {
        if (!m_isSave)
        {
            loadSlotData(1);
        }
        else
        {
            saveSlotData(1);
        }
    }

    public void SlotC()
    {
        if (!m_isSave)
        {
            loadSlotData(2);
        }
        else
        {
            saveSlotData(2);
        }
    }

    public void SlotD()
    {
        if (!m_isSave)
        {
            loadSlotData(3);
        }
        else
        {
            saveSlotData(3);
        }
    }

    public void SlotE()
    {
        if (!m_isSave)
        {
            loadSlotData(4);
        }
        else
        {
            saveSlotData(4);
        }
    }

    private void loadSlotData(int slot)
    {
        // Ignored while the picker is closed. A slot with no saves does nothing and the panel
        // stays open.
        if (State != SaveSlotState.None)
        {
            m_selectedSlot = slot;
            if ((Welmerio_ProfileManager.Instance.ProfileSaveData.Data[slot].TotalSaves >= 1))
            {
                // The current profile is cleared before the slot's data is copied into it.
                Welmerio_ProfileManager.Instance.ClearProfile();
                Welmerio_ProfileManager.Instance.CurrentSaveSlot = slot;
                Welmerio_ProfileManager.Instance.CloneProfileData(Welmerio_ProfileManager.Instance.ProfileSaveData.Data[slot], Welmerio_ProfileManager.Instance.CurrentProfile);
                PlayForwardSound();
                State = SaveSlotState.None;
                m_cv.enabled = false;
                m_cvsc.enabled = false;
                ContinuePanel.SetActive(false);
                QuestionPanel.SetActive(false);
                EventSystem.current.SetSelectedGameObject(null);
                if ((m_target != null))
                {
                    m_target.Invoke(m_successMethod, 0f);
                }
            }
        }
    }

    private void saveSlotData(int slot)
    {
        m_selectedSlot = slot;
        // An empty slot is saved at once; a used slot first asks to overwrite.
        if ((Welmerio_ProfileManager.Instance.ProfileSaveData.Data[slot].TotalSaves > 0))
        {
            questionSave();
        }
        else
        {
            successSaveGame();
        }
    }

    private void questionSave()
    {
        // Focus is cleared and cancel is blocked while the question is shown; answers open after
        // 0.2 s.
        EventSystem.current.SetSelectedGameObject(null);
        m_canCancel = false;
        m_canAnswer = false;
        State = SaveSlotState.Question;
        QuestionPanel.SetActive(true);
        Invoke("releaseAnswer", 0.2f);
    }

    private void releaseAnswer()
    {
        m_canAnswer = true;
    }

    private void successSaveGame()
    {
        // The State check makes repeated calls after closing do nothing.
        if (State != SaveSlotState.None)
        {
            PlayForwardSound();
            State = SaveSlotState.None;
            m_cv.enabled = false;
            m_cvsc.enabled = false;
            ContinuePanel.SetActive(false);
            QuestionPanel.SetActive(false);
            if ((m_target != null))
            {
                // The success callback is scheduled before SaveProfile writes the chosen slot.
                m_target.Invoke(m_successMethod, 0f);
            }
            EventSystem.current.SetSelectedGameObject(null);
            Welmerio_SystemManager.Instance.SaveProfile(m_selectedSlot);
        }
    }

    public void AnswerYes()
    {
        if (State == SaveSlotState.Question)
        {
            m_canCancel = false;
            successSaveGame();
        }
    }

    public void AnswerNo()
    {
        if (State == SaveSlotState.Question)
        {
            // Returns to the slot list; cancel is re-enabled 0.2 s later by releaseCancel.
            State = SaveSlotState.Main;
            m_canCancel = false;
            m_canAnswer = false;
            QuestionPanel.SetActive(false);
            PlayBackSound();
            Invoke("releaseCancel", 0.2f);
        }
    }

    public void Cancel()
    {
        if (State == SaveSlotState.Main)
        {
            // Slot buttons are made non-interactable while closing; releaseCancel enables them
            // again on the next open.
            if (ContinuePanel.activeSelf || ((ContinueSlots[0].GetButton() != null) && ContinueSlots[0].GetButton().interactable))
            {
                int i = 0;
                while (i < ContinueSlots.Length)
                {
                    if ((ContinueSlots[i].GetButton() != null))
                    {
                        ContinueSlots[i].GetButton().interactable = false;
                    }
                    i++;
                }
                ContinuePanel.SetActive(false);
                QuestionPanel.SetActive(false);
            }
            State = SaveSlotState.None;
            m_cv.enabled = false;
            m_cvsc.enabled = false;
            m_canAnswer = false;
            ContinuePanel.SetActive(false);
            QuestionPanel.SetActive(false);
            EventSystem.current.SetSelectedGameObject(null);
            // Both the negative sound and the back sound are played.
            AkSoundEngine.PostEvent("play_sx_ui_negative", base.gameObject);
            PlayBackSound();
            if ((m_target != null))
            {
                m_target.Invoke(m_cancelMethod, 0f);
            }
        }
    }

    /// <summary>
    /// useSave picks save or load mode; succesM and canceltM are method names later invoked on
    /// target.
    /// </summary>
    public void ShowSaveSlots(bool useSave, MonoBehaviour target, string succesM, string canceltM)
    {
        EventSystem.current.SetSelectedGameObject(null);
        m_target = target;
        m_cancelMethod = canceltM;
        m_successMethod = succesM;
        if (useSave)
        {
            QuestionText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.OverwriteSave;
        }
        else
        {
            QuestionText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.LastCheckPoint;
        }
        YesText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Yes;
        NoText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.No;
        m_isSave = useSave;
        readSlotsData();
        Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.MainMenu);
        Welmerio_SystemStates.Instance.UseMouseCursor();
        QuestionPanel.SetActive(false);
        m_cv.enabled = true;
        m_cvsc.enabled = true;
        // The panel is in Main state, but cancel stays blocked until releaseCancel runs.
        State = SaveSlotState.Main;
        ContinuePanel.SetActive(true);
        m_canCancel = false;
        Invoke("releaseCancel", 0.2f);
    }

    /// <summary>
    /// Besides allowing cancel, this reasserts Main and enables every slot button that Cancel
    /// disabled.
    /// </summary>
    private void releaseCancel()
    {
        State = SaveSlotState.Main;
        m_canCancel = true;
        ContinuePanel.SetActive(true);
        int i = 0;
        while (i < ContinueSlots.Length)
        {
            if ((ContinueSlots[i].GetButton() != null))
            {
                ContinueSlots[i].GetButton().interactable = true;
            }
            i++;
        }
    }

    /// <summary>
    /// Slots with no saves are skipped, so SetData is not called for them here.
    /// </summary>
    private void readSlotsData()
    {
        string labeltext = string.Empty;
        Sprite screen = null;
        int i = 0;
        while (i < Welmerio_ProfileManager.Instance.ProfileSaveData.Data.Length)
        {
            labeltext = string.Empty;
            screen = null;
            if ((Welmerio_ProfileManager.Instance.ProfileSaveData.Data[i].TotalSaves > 0))
            {
                Welmerio_SystemStates.Scenes lastScene = Welmerio_ProfileManager.Instance.ProfileSaveData.Data[i].LastScene;
                // Scenes not listed leave the screenshot null.
                switch (lastScene)
                {
                case Welmerio_SystemStates.Scenes.D_House:
                    screen = ScreenSprites[0];
                    break;
                case Welmerio_SystemStates.Scenes.F_Forest:
                    screen = ScreenSprites[1];
                    break;
                case Welmerio_SystemStates.Scenes.G_Subterrain:
                    screen = ScreenSprites[2];
                    break;
                }
                DateTime lastTimeSaved = Welmerio_ProfileManager.Instance.ProfileSaveData.Data[i].LastTimeSaved;
                labeltext = lastTimeSaved.ToString("MM/dd/yyyy HH:mm:ss");
                // Dates are month-first by default and day-first when the subtitle language is BR.
                if (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleLanguage == Welmerio_SystemManager.Language.BR)
                {
                    labeltext = lastTimeSaved.ToString("dd/MM/yyyy HH:mm:ss");
                }
                // The profile data index is used for ContinueSlots too, so that array must be at
                // least as long as Data.
                ContinueSlots[i].SetData(i, screen, labeltext);
            }
            i++;
        }
    }

    public void PlayForwardSound()
    {
        AkSoundEngine.PostEvent("play_sx_ui_click", base.gameObject);
    }

    public void PlayBackSound()
    {
        AkSoundEngine.PostEvent("play_sx_ui_back", base.gameObject);
    }

    public enum SaveSlotState
    {
        None = 0,
        Main = 1,
        Question = 2
    }
}
