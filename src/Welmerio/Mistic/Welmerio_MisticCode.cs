/*
 * Shows a localized hidden code on a TextMesh that can be seen only under the player's flashlight
 * while the amulet is in use. Each late frame, it passes the flashlight's angle, range, position
 * and direction to the renderer's material. Once unlocked, and while the Moon glyph is selected,
 * it swaps the encoded text for the decoded message.
 */
using UnityEngine;

using Welmerio.Mistic;
using Welmerio.System;
using Welmerio.Player;


namespace Welmerio.Mistic
{
	//This script will activate UV shader on code
	//and then reveal the true glyph
	public class Welmerio_MisticCode : Welmerio_MisticObject
	{
		[Header("* Marco no Glyph Id coloque numeros de 90 acima")]

		public string EncodedTag = string.Empty;
		public string DecodedTag = string.Empty;

		private Light PlayerSpotLight;
		private bool IsVisible = false;
		private TextMesh text;
		private Renderer rend;
		private Transform lightTransform;
		private string hidden_code;
		private string hidden_message;

		public override void Init()
		{
			rend = gameObject.GetComponent<Renderer>();
			text = gameObject.GetComponent<TextMesh>();

			// The text lookups run 0.2 seconds after Init. Invoke finds the method by name, so
			// renaming SetText silently breaks it.
			Invoke ("SetText", 0.2f);
		}

		private void SetText()
		{
			hidden_code = findTextMessage(EncodedTag);
			// Each lookup also writes into the TextMesh, so after this call it shows the decoded
			// text until LateLoop overwrites it.
			hidden_message = findTextMessage(DecodedTag);
		}

		private string findTextMessage(string mId)
		{
			// Stays as the fallback when the language data is missing or no message Id matches.
			// The first matching Id wins.
			string result = "MSG_NOT_FOUND";
			if(Welmerio_SystemManager.Instance.LanguageDefinition != null)
			{
				if(Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages != null)
				{

					if(Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages.Messages != null)
					{
						Welmerio_Text[] messages = Welmerio_SystemManager.Instance.LanguageDefinition.Game_HiddenMessages.Messages;


						for(int i = 0; i < messages.Length; i++)
						{
							if(messages[i].Id == mId)
							{
								result = messages[i].Text;
								break;
							}
						}

						text.text = result;
					}

				}
			}

			return result;
		}

		public override void LateLoop()
		{
			// Caches the player's flashlight the first time it is found. Until then, the method
			// returns early and the renderer keeps its current state.
			if(PlayerSpotLight == null)
			{
				if(Welmerio_PlayerControl.Instance != null)
				{
					if(Welmerio_PlayerControl.Instance.PFlashLight != null)
					{
						if(Welmerio_PlayerControl.Instance.PFlashLight.FLight != null)
						{
							PlayerSpotLight = Welmerio_PlayerControl.Instance.PFlashLight.FLight;
						}
					}
				}

				if(PlayerSpotLight != null)
				{
					lightTransform = PlayerSpotLight.transform;
				}

			}

			if(rend == null || PlayerSpotLight == null)
			{
				return;
			}

			if(Welmerio_PlayerControl.Instance != null)
			{
				IsVisible = Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet;
			}
			else
			{
				// With no player controller, the code counts as visible, but only if a flashlight
				// was cached earlier.
				IsVisible = true;
			}

			if (IsVisible)
			{
                if (!rend.enabled)
                {
                    rend.enabled = true;
				}

				if(IsUnlocked && Welmerio_PlayerControl.Instance != null && Welmerio_PlayerControl.Instance.PAmulet.GetSelectedGlyphId() == Glyphs.Moon)
				{
					text.text = hidden_message;
				}
				else
				{
					text.text = hidden_code;
				}

				// Renderer.material gives this renderer its own material instance, so the
				// spotlight values apply only to this code.
				rend.material.SetFloat("_SpotAngle", PlayerSpotLight.spotAngle);
				rend.material.SetFloat("_Range", PlayerSpotLight.range);
				rend.material.SetVector("_LightPos", lightTransform.position);
				rend.material.SetVector("_LightDir", lightTransform.forward);
            }
			else
			{
                if (rend.enabled)
                {
                    rend.enabled = false;
                }
			}
		}

		public override void UnlockElement()
		{
			base.UnlockElement();
		}

	}
}
