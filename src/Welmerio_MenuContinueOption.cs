/*
 * A save-slot entry that shows a scene picture and name. When it is hovered or selected, it swaps
 * the name bar and text between the button's normal and highlighted colours. Pointer and keyboard
 * or gamepad events feed into the same three private handlers, and each handler plays a UI sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Welmerio_MenuContinueOption : MonoBehaviour,
                                         IPointerEnterHandler,  
                                         IPointerExitHandler,
                                         IPointerDownHandler,
                                         ISelectHandler, 
                                         IDeselectHandler,
                                         ISubmitHandler
{
    /// <summary>
    /// A negative value marks an empty slot, and the select and deselect handlers skip colour
    /// changes while it is negative.
    /// </summary>
    public int Index = -1;

    private Button btn;
    public Image ScenePicture;
    public Text SceneName;
    public Image SceneNameBar;

    private void Start()
    {
        btn = gameObject.GetComponent<Button>();
    }

    public Button GetButton()
    {
        return btn;
    }

    /// <summary>
    /// A negative index blanks the name and hides both images, but leaves Index unchanged.
    /// Otherwise the index is stored and the idle colours are set, with the bar in the normal
    /// colour and the text in the highlighted colour. This reads btn, so it must run after Start.
    /// </summary>
    public void SetData(int index, Sprite scene = null, string name = null)
    {
        if (index < 0)
        {
            SceneName.text = string.Empty;
            ScenePicture.enabled = false;
            SceneNameBar.enabled = false;
            return;
        }

        Index = index;

        SceneName.text = name;
        ScenePicture.sprite = scene;
        ScenePicture.enabled = true;
        SceneNameBar.enabled = true;

        SceneNameBar.color = btn.colors.normalColor;
        SceneName.color = btn.colors.highlightedColor;
    }

    // On Hover
    public void OnPointerEnter(PointerEventData eventData)
    {
        _onSelect();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _onUse();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _onDeselect();
    }

    // Keyboard
    public void OnSelect(BaseEventData eventData)
    {
        _onSelect();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        _onDeselect();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        _onUse();
    }

    /// <summary>
    /// The hover sound plays even for empty slots. The colours invert the idle scheme set in
    /// SetData.
    /// </summary>
    private void _onSelect()
    {
        AkSoundEngine.PostEvent("play_sx_ui_hover", gameObject);

        if (Index < 0)
            return;

        SceneNameBar.color = btn.colors.highlightedColor;
        SceneName.color = btn.colors.normalColor;
    }

    private void _onDeselect()
    {
        if (Index < 0)
            return;

        SceneNameBar.color = btn.colors.normalColor;
        SceneName.color = btn.colors.highlightedColor;
    }

    /// <summary>
    /// Both pointer down and submit end here, and this component only plays the click sound.
    /// </summary>
    private void _onUse()
    {
        AkSoundEngine.PostEvent("play_sx_ui_click", gameObject);
    }
}
