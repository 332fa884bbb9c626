/*
 * Shows one option value held by Welmerio_GameOptions on a menu button and advances that value
 * when the button is clicked. When the button is enabled, it reads the stored value after a short
 * delay. A click asks the singleton to change the option and, for most option types, shows the
 * text the singleton returns. Selecting the button plays a hover sound and reports the option row
 * to the singleton. The label is the Text on the first child, looked up again wherever it may
 * still be null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Welmerio.Menu
{
    public class Welmerio_GameOptionsButton : MonoBehaviour, ISelectHandler 
    {
        /// <summary>
        /// Selects which option the singleton reads and changes for this button.
        /// </summary>
        public Welmerio_GameOptions.OptionButtonType Type;
        private Button curButton;
        private Text _valueTxt;

        #region Start
        void Start()
        {
            curButton = this.gameObject.GetComponent<Button>();
            curButton.onClick.AddListener(changeValue);
            _valueTxt = transform.GetChild(0).gameObject.GetComponent<Text>();
        }
        #endregion

        #region On Enable
        void OnEnable()
        {
            // The read runs 0.1 s later, not at once, and it runs again on every re-enable, so a
            // reopened menu shows the current value.
            Invoke("getValue", 0.1f);
        }
        #endregion

        #region Get Value
        void getValue()
        {
            if(_valueTxt == null)
            {
                _valueTxt = transform.GetChild(0).gameObject.GetComponent<Text>();
            }
            if(_valueTxt != null)
            {
                _valueTxt.text = Welmerio_GameOptions.Instance.GetOptionButtonValue(Type);
            }
        
        }
        #endregion

        #region Set Value
        public void SetValue(string text)
        {
            if (_valueTxt == null)
            {
                _valueTxt = transform.GetChild(0).gameObject.GetComponent<Text>();
            }
            if (_valueTxt != null)
            {
                _valueTxt.text = text;
            }
        }
        #endregion

        #region OnSelect
        public void OnSelect(BaseEventData eventData)
        {
            AkSoundEngine.PostEvent("play_sx_ui_hover", this.gameObject);
            // Passes the grandparent, so the singleton tracks the whole option row, not the button
            // itself.
            Welmerio_GameOptions.Instance.SetSelectedItem(transform.parent.parent.gameObject);
        }
        #endregion

        #region Change Value
        void changeValue()
        {

            // Language options are locked in any state other than MainMenu; if the states
            // singleton is missing, this check is skipped and they stay changeable.
            if (Welmerio.System.Welmerio_SystemStates.Instance != null
                && Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.MainMenu)
            {
                if(Type == Welmerio_GameOptions.OptionButtonType.SubtitleLanguage) { return; }
                if (Type == Welmerio_GameOptions.OptionButtonType.VoiceLanguage) { return; }
            }


            // For ScreenResolution the returned string is ignored and the label is left as it was;
            // every other type shows what ChangeOptionFromButton returns.
            if(Type == Welmerio_GameOptions.OptionButtonType.ScreenResolution)
            {
                Welmerio_GameOptions.Instance.ChangeOptionFromButton(Type);
            }
            else
            {
                _valueTxt.text = Welmerio_GameOptions.Instance.ChangeOptionFromButton(Type);
            }
            // The click sound plays only when the option was changed, not after the early language
            // returns.
            AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);
        }
        #endregion
    }
}
