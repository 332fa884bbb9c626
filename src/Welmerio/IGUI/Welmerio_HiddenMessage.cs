/*
 * Shows a world-space text mesh only while the player is using the amulet. While shown, the player
 * flashlight's spot angle, range, position and direction are written into the renderer's material
 * every frame. Start delays SetText by 0.2 s. SetText takes the normal message either from the
 * language definition's hidden-message list, matched by MessageId, or from MessageId itself, then
 * picks a fixed alternative string for the MessageId values listed in setAlternativeMessage. While
 * the amulet's selected glyph is Moon, that alternative replaces the normal text.
 */
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.IGUI
{
	public class Welmerio_HiddenMessage : MonoBehaviour
	{
		/// <summary>
		/// Filled by Update from the player's flashlight rather than set in the inspector.
		/// </summary>
		[HideInInspector]
		public Light PlayerSpotLight;

		public string MessageId;

		private TextMesh text;

		private Transform lightTransform;

		private Renderer rend;

		private bool IsVisible;

		private string alternativeMessage;

		private string normalMessage;

		public bool SearchId = true;

		private void Start()
		{
			rend = base.gameObject.GetComponent<Renderer>();
			text = base.gameObject.GetComponent<TextMesh>();
			// The text is only filled 0.2 s after Start; until then normalMessage is still null.
			Invoke("SetText", 0.2f);
		}

		private void Update()
		{
			// The lookup is retried every frame until the flashlight light exists; its transform
			// is cached at the same time.
			if (PlayerSpotLight == null)
			{
				if (Welmerio_PlayerControl.Instance != null && Welmerio_PlayerControl.Instance.PFlashLight != null && Welmerio_PlayerControl.Instance.PFlashLight.FLight != null)
				{
					PlayerSpotLight = Welmerio_PlayerControl.Instance.PFlashLight.FLight;
				}
				if (PlayerSpotLight != null)
				{
					lightTransform = PlayerSpotLight.transform;
				}
			}
			if (rend == null || PlayerSpotLight == null)
			{
				return;
			}
			// With no player at all, the message stays visible.
			if (Welmerio_PlayerControl.Instance != null)
			{
				IsVisible = Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet;
			}
			else
			{
				IsVisible = true;
			}
			if (IsVisible)
			{
				if (!rend.enabled)
				{
					rend.enabled = true;
				}
				// The alternative is used only when one exists for this MessageId and the selected
				// glyph is Moon; otherwise the normal message is shown.
				if (Welmerio_PlayerControl.Instance != null && !string.IsNullOrEmpty(alternativeMessage) && Welmerio_PlayerControl.Instance.PAmulet.GetSelectedGlyphId() == Glyphs.Moon)
				{
					text.text = alternativeMessage;
				}
				else
				{
					text.text = normalMessage;
				}
				// The renderer's material values are updated only while visible, so a hidden
				// message keeps the last light state it received.
				rend.material.SetFloat("_SpotAngle", PlayerSpotLight.spotAngle);
				rend.material.SetFloat("_Range", PlayerSpotLight.range);
				rend.material.SetVector("_LightPos", lightTransform.position);
				rend.material.SetVector("_LightDir", lightTransform.forward);
			}
			else if (rend.enabled)
			{
				rend.enabled = false;
			}
		}

		/// <summary>
		/// SearchId false uses MessageId itself as the display text.
		/// </summary>
		private void SetText()
		{
			if (SearchId)
			{
				findTextMessage(MessageId);
			}
			else
			{
				text.text = MessageId;
				normalMessage = MessageId;
			}
			setAlternativeMessage();
		}

		private void findTextMessage(string mId)
		{
			if (Welmerio_SystemManager.Instance != null && Welmerio_SystemManager.Instance.LanguageDefinition != null && Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages != null && Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages.Messages != null)
			{
				// The first entry whose Id matches wins, and with no match this placeholder is
				// shown. If the language data is not loaded, nothing is set and normalMessage
				// stays null.
				string message = "MSG_NOT_FOUND";
				Welmerio_Text[] messages = Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages.Messages;
				int count = messages.Length;
				for (int i = 0; i < count; i++)
				{
					if (messages[i].Id == mId)
					{
						message = messages[i].Text;
						break;
					}
				}
				this.text.text = message;
				normalMessage = message;
			}
		}

		/// <summary>
		/// MessageId values not listed here leave alternativeMessage null, so only the normal
		/// message is ever shown.
		/// </summary>
		private void setAlternativeMessage()
		{
			switch (MessageId)
			{
			case "TEMPLE0":
				alternativeMessage = "080114097105115101032116104101032084101108108117114105097110";
				break;
			case "TEMPLE1":
				alternativeMessage = "084104101032070105114115116032072117109097110";
				break;
			case "TEMPLE2":
				alternativeMessage = "084104101032114101098101108";
				break;
			case "TEMPLE3":
				alternativeMessage = "084104101032100111111114";
				break;
			case "TEMPLE4":
				alternativeMessage = "116104114111117103104032116104101032100111111114";
				break;
			case "TEMPLE5":
				alternativeMessage = "116104101032114101097108109032111102032100114101097109115";
				break;
			case "TEMPLE6":
				alternativeMessage = "119101032103117097114100032116104101032100111111114";
				break;
			case "TEMPLE7":
				alternativeMessage = "119101032115116117100121032116104101032100111111114";
				break;
			case "TEMPLE8":
				alternativeMessage = "119101032097100111114101032116104101032100111111114";
				break;
			case "TEMPLE9":
				alternativeMessage = "079110101032100097121032116104101032084101108108117114105097110032115104097108108032098101032102114101101";
				break;
			case "TEMPLE10":
				alternativeMessage = "072117109097110105116121032119105108108032098101032110111032108111110103101114";
				break;
			case "TEMPLE11":
				alternativeMessage = "084104101114101032115104097108108032098101032118101110103101097110099101";
				break;
			case "TEMPLE12":
				alternativeMessage = "084104101114101032115104097108108032098101032114097103101";
				break;
			case "TEMPLE13":
				alternativeMessage = "084104101114101032115104097108108032098101032114097110099111117114";
				break;
			}
		}
	}
}
