/*
 * One entry in a list of screen resolutions. SetText puts the Resolution string on the label. A
 * click asks the options singleton to apply the entry at ResIndex and replaces the label with the
 * text the singleton returns. Selecting the entry plays a hover sound and reports its grandparent
 * row to the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Welmerio.Menu
{
    public class Welmerio_GameOptionsResButton : MonoBehaviour, ISelectHandler 
    {
        /// <summary>
        /// The index passed to ChangeResolution; it must match the list the singleton uses.
        /// </summary>
        public int ResIndex;
        public string Resolution;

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

        #region Set Text
        /// <summary>
        /// Callers set Resolution before calling this. The lazy lookup lets it run before Start has
        /// cached the label.
        /// </summary>
        public void SetText()
        {
            if (_valueTxt == null)
            {
                _valueTxt = transform.GetChild(0).gameObject.GetComponent<Text>();
            }

            _valueTxt.text = Resolution;
        }
        #endregion

        #region OnSelect
        public void OnSelect(BaseEventData eventData)
        {
            AkSoundEngine.PostEvent("play_sx_ui_hover", this.gameObject);
            Welmerio_GameOptions.Instance.SetSelectedItem(transform.parent.parent.gameObject);
        }
        #endregion

        #region Change Value
        void changeValue()
        {
            // The label takes the returned string, so after a click it can differ from Resolution.
            _valueTxt.text = Welmerio_GameOptions.Instance.ChangeResolution(ResIndex);
            AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);
        }
        #endregion
    }
}
