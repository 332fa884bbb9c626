/*
 * Ties a UI Slider to one slider option of the options singleton. After the slider is enabled, the
 * stored value is loaded at 0.1 s, and every value change is forwarded back to the singleton.
 * Hover and slider sounds wait for canHover, which is set at 0.5 s, so the first load happens
 * silently.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Welmerio.Menu
{
    public class Welmerio_GameOptionsSlider : MonoBehaviour, ISelectHandler 
    {
        public Welmerio_GameOptions.OptionSliderType Type;
        private Slider curSlider;

        /// <summary>
        /// False until enableHover runs; nothing here clears it, so after the first enable it stays
        /// true.
        /// </summary>
        private bool canHover;
        /// <summary>
        /// The earliest Time.time at which the slider sound may play again.
        /// </summary>
        private float _lastPlayedSFX = 0f;

        #region Start
        void Start()
        {
            curSlider = this.gameObject.GetComponent<Slider>();
            curSlider.onValueChanged.AddListener(changeValue);

        }
        #endregion

        #region On Enable
        void OnEnable()
        {
            Invoke("getValue", 0.1f);
            Invoke("enableHover", 0.5f);
        }
        #endregion

        #region Enable Hover
        void enableHover()
        {
            canHover = true;
        }
        #endregion

        #region OnSelect
        public void OnSelect(BaseEventData eventData)
        {
            if(canHover) { AkSoundEngine.PostEvent("play_sx_ui_hover", this.gameObject); }
            Welmerio_GameOptions.Instance.SetSelectedItem(transform.parent.parent.gameObject);
        }
        #endregion

        #region Get Value
        void getValue()
        {
            // Setting value fires onValueChanged, so changeValue also writes the loaded value back
            // to the singleton.
            curSlider.value = Welmerio_GameOptions.Instance.GetOptionSliderValue(Type);
        }
        #endregion

        #region Change Value
        void changeValue(float f)
        {
            Welmerio_GameOptions.Instance.ChangeOptionFromSlider(Type,f);

            // Limits the slider sound to one per 0.14 s. A change at t=2.00 sets the limit to
            // 2.14, so changes at 2.05 and 2.10 are silent and one at 2.15 plays.
            if (canHover && Time.time > _lastPlayedSFX)
            {
                AkSoundEngine.PostEvent("play_sx_ui_slider", this.gameObject);
                _lastPlayedSFX = Time.time + 0.14f;
            }
        }
        #endregion
    }
}
