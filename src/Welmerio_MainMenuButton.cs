/*
 * Animates a menu button's label: it tints the text from the Button's colour block and slides it
 * right while the button is hovered or selected. Pointer and navigation events feed the three
 * helpers, which set the colour and m_isOver. Update then moves the label's left offset 3 units
 * per frame toward 40 or back toward 0, and recolours the label when interactable changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent( typeof( Button ) )]
public class Welmerio_MainMenuButton : MonoBehaviour,
	IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
	ISelectHandler, IDeselectHandler, ISubmitHandler
{
	private Button btn;

	private Text m_text;
	private RectTransform m_textTransform;
	private Color baseColor;
	/// <summary>
	/// Holds the interactable value from the previous frame, so Update can detect a change and
	/// recolour the label once.
	/// </summary>
	private bool m_interactableDelay;
	private bool m_isOver;
	private readonly float m_leftHover = 40.0f;

	private void Start()
	{
		btn = gameObject.GetComponent<Button>();

		m_text = GetComponentInChildren<Text>();
		m_textTransform = m_text.GetComponent<RectTransform>();
		baseColor = m_text.color;

		m_interactableDelay = btn.interactable;
	}

	void Update()
	{
		if( btn.interactable != m_interactableDelay )
		{
			if( btn.interactable )
			{
				// Label colour is the starting text colour multiplied by the matching Button tint
				// and colorMultiplier.
				m_text.color = baseColor * btn.colors.normalColor * btn.colors.colorMultiplier;
			}
			else
			{
				m_text.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
			}
		}

		// Example starting from 0 while hovered: offsets go 3, 6 … 39, then 42 is clamped to 40,
		// reaching it on the 14th frame.
		if( m_isOver && m_textTransform.offsetMin.x < m_leftHover )
		{
			float offsetL = m_textTransform.offsetMin.x + 3;

			if( offsetL > m_leftHover )
			{
				offsetL = m_leftHover;
			}

			Vector2 offset = new Vector2( offsetL, m_textTransform.offsetMin.y );

			m_textTransform.offsetMin = offset;

		}
		else if( !m_isOver && m_textTransform.offsetMin.x > 0 )
		{
			float offsetL = m_textTransform.offsetMin.x - 3;

			if( offsetL < 0 )
			{
				offsetL = 0;
			}

			Vector2 offset = new Vector2( offsetL, m_textTransform.offsetMin.y );

			m_textTransform.offsetMin = offset;
		}

		m_interactableDelay = btn.interactable;
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		_onSelect();
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		_onUse();
	}

	public void OnPointerUp( PointerEventData eventData )
	{

	}

	public void OnPointerExit( PointerEventData eventData )
	{
		_onDeselect();
	}

	public void OnSelect( BaseEventData eventData )
	{
		_onSelect();
	}

	public void OnDeselect( BaseEventData eventData )
	{
		_onDeselect();
	}

	public void OnSubmit( BaseEventData eventData )
	{
		_onUse();
	}

	private void _onSelect()
	{
		if( btn.interactable )
		{
			// m_isOver is set only for an interactable button; a disabled one shows the disabled
			// tint and no slide or hover sound.
			m_isOver = true;

			m_text.color = baseColor * btn.colors.highlightedColor * btn.colors.colorMultiplier;

			AkSoundEngine.PostEvent( "play_sx_ui_hover", this.gameObject );
		}
		else
		{
			m_text.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
		}
	}

	private void _onDeselect()
	{
		if( btn.interactable )
		{
			// m_isOver is cleared only while interactable, so a button disabled while hovered
			// keeps its label offset.
			m_isOver = false;

			m_text.color = baseColor * btn.colors.normalColor * btn.colors.colorMultiplier;
		}
		else
		{
			m_text.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
		}
	}

	private void _onUse()
	{
		if( btn.interactable )
		{
			m_text.color = baseColor * btn.colors.pressedColor * btn.colors.colorMultiplier;
		}
		else
		{
			m_text.color = baseColor * btn.colors.disabledColor * btn.colors.colorMultiplier;
		}
	}
}
