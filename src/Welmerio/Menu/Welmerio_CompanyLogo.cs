/*
 * Shows a legal notice picked by system language, fades it in and out, then loads the start scene.
 * Start hides the canvas group, sets the text and launches playMovie, which owns the rest of the
 * timing. After a one-second wait the alpha rises to full over about a second, holds for five
 * seconds, falls back to zero over about a second, and only then is "00_START" loaded.
 */
using Welmerio.System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

namespace Welmerio.Menu
{
	public class Welmerio_CompanyLogo : MonoBehaviour
	{
		public CanvasGroup Cvg;
		public Text Message;
		/// <summary>
		/// Portuguese notice, shown only when the system language is Portuguese.
		/// </summary>
		string br = "WELMERIO: Legacy © 2018 Dalrinex LLC 2016-2018. Todos os direitos reservados. Usa o Unity Engine®, Copyright 2018 © 2018 Unity Technologies. Todos os direitos reservados. UItiliza Autodesk © 2018 Inc. Todos os direitos reservados. Utiliza Wwise © 2018 Audiokinetic Inc. Todos os direitos reservados. Esta é uma obra de ficção, qualquer semelhança com eventos reais ou locais ou pessoas, vivos ou mortos, é mera coincidência.";
		string en = "WELMERIO: Legacy © 2018 Dalrinex LLC 2016- 2018. All Rights Reserved. Uses Unity Engine®, Copyright 2018 ©2018 Unity Technologies. All rights reserved. Powered by Autodesk© 2018 Inc. All rights reserved. Uses Wwise© 2018 Audiokinetic Inc. All rights reserved. This is a work of fiction, any resemblance to actual events or locales or persons, living or dead, is entirely coincidental.";

		private void Start ()
		{
			// Starting fully transparent keeps the text from showing before the timed fade-in
			// begins.
			Cvg.alpha = 0f;

			switch (Application.systemLanguage) {
			case SystemLanguage.English:
				Message.text = en;
				break;
			case SystemLanguage.Portuguese:
				Message.text = br;
				break;
			// Every language other than Portuguese falls back to the English notice.
			default:
				Message.text = en;
				break;
			}

			StartCoroutine(playMovie());
		}

		IEnumerator playMovie ()
		{
			yield return new WaitForSeconds(1f);

			// Alpha grows by the frame time each frame, so the fade lasts about one second at any
			// frame rate. At 60 fps that is roughly 60 steps. The clamp stops it at exactly 1 so
			// the loop ends.
			while (Cvg.alpha < 1f) {
				Cvg.alpha += Time.deltaTime;
				if (Cvg.alpha > 1f) {
					Cvg.alpha = 1f;
				}
				yield return null;
			}

			yield return new WaitForSeconds(5f);

			while (Cvg.alpha > 0f) {
				Cvg.alpha -= Time.deltaTime;
				if (Cvg.alpha < 0f) {
					Cvg.alpha = 0f;
				}
				yield return null;
			}

			// The scene is loaded by name, so it must be in the build's scene list.
			SceneManager.LoadScene("00_START");			
		}
	}
}
