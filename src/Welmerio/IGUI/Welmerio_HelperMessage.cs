/*
 * Drives the in-game helper overlay: timed instruction panels, one tip box with a queue of one, a
 * fading subtitle line and a black end screen. Start finds each panel's Text children by child
 * index and hides every instruction panel. Update fades the subtitle in or out against a countdown
 * that ShowSubtitle resets. Update also sets the main group's alpha to zero while a message panel
 * or the inventory is open, and switches the Canvas and CanvasScaler off whenever that alpha is
 * zero. Each Show* method starts a coroutine that keeps one panel active for a set time and fills
 * its labels from the current language definition.
 */
using Welmerio.Player;
using Welmerio.System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Welmerio.IGUI
{

	public class Welmerio_HelperMessage : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the most recent helper to wake up is the one other code reaches.
		/// </summary>
		public static Welmerio_HelperMessage Instance;

		public CanvasGroup TipHelperCanvas;

		public CanvasGroup UseHelperCanvas;

		public CanvasGroup BlackScreenCanvas;

		public GameObject _MSG_UsoMovement;

		public GameObject _MSG_UsoAmuleto;

		public GameObject _MSG_UsoLanterna;

		public GameObject _MSG_UsoSimbolos;

		public GameObject _MSG_UsoInventario;

		public GameObject _MSG_UsoInteract;

		public GameObject _MSG_UsoZoom;

		public GameObject _MSG_UsoRun;

		public GameObject _MSG_UsoHeal;

		public GameObject _MSG_PlayerThoughts;

		/// <summary>
		/// Group on this object; Update sets its alpha to 0 or 1, and that alpha decides whether
		/// the Canvas is rendered at all.
		/// </summary>
		private CanvasGroup mainCanvasGroup;

		/// <summary>
		/// Read every unpaused frame by Update, so Update needs _MSG_PlayerThoughts to carry a
		/// CanvasGroup.
		/// </summary>
		private CanvasGroup playerThoughtsCanvasGroup;

		public enum TipType
		{
			Amulet,
			Batteries,
			Exploration
		}

		private Text tipText;

		private Text amuletText;

		private Text amuletAction;

		private Text flashlightText;

		private Text flashlightAction;

		private Text symbolText;

		private Text symbolAction;

		private Text inventoryText;

		private Text inventoryAction;

		public Text playerThoughtsText;

		public Text interactText;

		private Text interactAction;

		public Text movementText;

		private Text zoomAction;

		private Text zoomText;

		private Text runAction;

		private Text runText;

		private Text healAction;

		private Text healText;

		/// <summary>
		/// Seconds left for the subtitle to fade in or stay shown; Update counts it down and fades
		/// out once it reaches zero. It starts at 3, so the subtitle group fades in during the
		/// first three unpaused seconds.
		/// </summary>
		private float playerToughtsTimeOut = 3f;

		private Canvas cv;

		private CanvasScaler cvsc;

		/// <summary>
		/// Tip waiting for displayDelayedTip; null means no tip is waiting. Only one is held,
		/// together with its duration below.
		/// </summary>
		private string m_savedTipText;

		private float m_savedTipDuration;

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			mainCanvasGroup = base.gameObject.GetComponent<CanvasGroup>();

			if (TipHelperCanvas == null)
			{
				Debug.LogError("Você precisa setar o TipHelperCanvas");
			}

			if (UseHelperCanvas == null)
			{
				Debug.LogError("Você precisa setar o UseHelperCanvas");
			}

			if (_MSG_UsoMovement == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoMovement");
			}

			if (_MSG_UsoAmuleto == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoAmuleto");
			}

			if (_MSG_UsoLanterna == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoLanterna");
			}

			if (_MSG_UsoSimbolos == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoSimbolos");
			}

			if (_MSG_UsoInventario == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoInventario");
			}

			if (_MSG_UsoInteract == null)
			{
				Debug.LogError("Você precisa setar o _MSG_UsoInteract");
			}

			if (_MSG_PlayerThoughts == null)
			{
				Debug.LogError("Você precisa setar o _MSG_PlayerThoughts");
			}

			// Looked up only when it has not been assigned yet.
			if (playerThoughtsCanvasGroup == null && _MSG_PlayerThoughts != null)
			{
				playerThoughtsCanvasGroup = _MSG_PlayerThoughts.GetComponent<CanvasGroup>();
			}

			// Fixed child layout is required: the tip text is child 1 of the tip box, movement
			// text is child 1 of its panel, and every other instruction panel holds its action
			// label at child 0 and its description at child 2.
			tipText = getTextElement(1, TipHelperCanvas.transform);
			movementText = getTextElement(1, _MSG_UsoMovement.transform);
			amuletAction = getTextElement(0, _MSG_UsoAmuleto.transform);
			amuletText = getTextElement(2, _MSG_UsoAmuleto.transform);
			flashlightAction = getTextElement(0, _MSG_UsoLanterna.transform);
			flashlightText = getTextElement(2, _MSG_UsoLanterna.transform);
			symbolAction = getTextElement(0, _MSG_UsoSimbolos.transform);
			symbolText = getTextElement(2, _MSG_UsoSimbolos.transform);
			inventoryAction = getTextElement(0, _MSG_UsoInventario.transform);
			inventoryText = getTextElement(2, _MSG_UsoInventario.transform);
			interactAction = getTextElement(0, _MSG_UsoInteract.transform);
			interactText = getTextElement(2, _MSG_UsoInteract.transform);
			zoomAction = getTextElement(0, _MSG_UsoZoom.transform);
			zoomText = getTextElement(2, _MSG_UsoZoom.transform);
			runAction = getTextElement(0, _MSG_UsoRun.transform);
			runText = getTextElement(2, _MSG_UsoRun.transform);
			healAction = getTextElement(0, _MSG_UsoHeal.transform);
			healText = getTextElement(2, _MSG_UsoHeal.transform);
			// The group is made fully visible but the Canvas is switched off; the first unpaused
			// Update turns the Canvas back on unless a message or the inventory is open.
			mainCanvasGroup.alpha = 1f;
			KillAllMessages();
			cv = base.gameObject.GetComponent<Canvas>();
			cvsc = base.gameObject.GetComponent<CanvasScaler>();
			cv.enabled = false;
			cvsc.enabled = false;
		}

		private void Update()
		{
			// While the pause menu is open nothing here runs, so the subtitle countdown, the fades
			// and the Canvas toggle all freeze.
			if (Welmerio_SystemStates.Instance != null && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
			{
				return;
			}

			// On the main menu any tip vanishes at once instead of fading.
			if (TipHelperCanvas.alpha > 0f && Welmerio_SystemStates.Instance != null && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.MainMenu)
			{
				TipHelperCanvas.alpha = 0f;
				TipHelperCanvas.gameObject.SetActive(false);
				TipHelperCanvas.interactable = false;
				TipHelperCanvas.blocksRaycasts = false;
			}

			// At 4 alpha per second a full fade takes 0.25 s; the countdown uses scaled time.
			if (playerToughtsTimeOut > 0f)
			{
				if (playerThoughtsCanvasGroup.alpha < 1f)
				{
					playerThoughtsCanvasGroup.alpha += Time.deltaTime * 4f;
				}
				if (playerThoughtsCanvasGroup.alpha > 1f)
				{
					playerThoughtsCanvasGroup.alpha = 1f;
				}
				playerToughtsTimeOut -= Time.deltaTime;
			}
			else if (playerThoughtsCanvasGroup.alpha >= 0f)
			{
				if (playerThoughtsCanvasGroup.alpha > 0f)
				{
					playerThoughtsCanvasGroup.alpha -= Time.deltaTime * 4f;
				}
				if (playerThoughtsCanvasGroup.alpha < 0f)
				{
					playerThoughtsCanvasGroup.alpha = 0f;
				}
			}
			// The whole helper is hidden while a message panel or the inventory is open and
			// restored once both close. Neither branch runs while either instance is missing.
			if (Welmerio_Message.Instance != null && Welmerio_Inventory.Instance != null && (Welmerio_Message.Instance.IsVisible || Welmerio_Inventory.Instance.IsVisible) && mainCanvasGroup.alpha > 0f)
			{
				mainCanvasGroup.alpha = 0f;
			}
			else if (Welmerio_Message.Instance != null && Welmerio_Inventory.Instance != null && !Welmerio_Message.Instance.IsVisible && !Welmerio_Inventory.Instance.IsVisible && mainCanvasGroup.alpha == 0f)
			{
				mainCanvasGroup.alpha = 1f;
			}

			// The Canvas and its scaler are disabled while the group is invisible and enabled
			// again as soon as alpha is above zero.
			if (mainCanvasGroup.alpha <= 0f)
			{
				if (cv.enabled)
				{
					cv.enabled = false;
					cvsc.enabled = false;
				}
			}
			else if (mainCanvasGroup.alpha > 0f && !cv.enabled)
			{
				cv.enabled = true;
				cvsc.enabled = true;
			}
		}

		/// <summary>
		/// Fades out only from full opacity. If called during the 0.5 s fade-in, it does nothing
		/// and the tip stays up. The fade then deactivates the tip box and clears interactable and
		/// blocksRaycasts.
		/// </summary>
		public void KillTip()
		{
			if (TipHelperCanvas.alpha == 1f)
			{
				StartCoroutine(FadeObject(1f, 0f, 0.5f, TipHelperCanvas, true));
			}
		}

		/// <summary>
		/// Returns the Text on child index of tr; index must exist under tr.
		/// </summary>
		private Text getTextElement(int index, Transform tr)
		{
			Transform child = tr.GetChild(index);
			if (child != null)
			{
				return child.GetComponent<Text>();
			}
			return null;
		}

		/// <summary>
		/// Each type selects its localized tip text. Any other value leaves the text empty, which
		/// ShowTipText ignores.
		/// </summary>
		public void ShowTip(float duration = 15f, TipType tp = TipType.Exploration)
		{
			string text = string.Empty;
			if (tp == TipType.Amulet)
			{
				text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.AmuletTip;
			}
			if (tp == TipType.Batteries)
			{
				text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.BatteriesTip;
			}
			if (tp == TipType.Exploration)
			{
				text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.ExplorationTip;
			}
			ShowTipText(text, duration);
		}

		/// <summary>
		/// Text shorter than two characters is dropped. A tip box with alpha above zero, whether
		/// showing or still fading, sends the new text to the wait slot instead of replacing the
		/// tip. The sound is posted on the player camera, so Welmerio_PlayerControl must exist.
		/// </summary>
		public void ShowTipText(string text, float duration = 15f)
		{
			if (string.IsNullOrEmpty(text) || text.Length < 2)
			{
				return;
			}
			if (TipHelperCanvas.alpha > 0f)
			{
				saveTipDataForPostPlay(text, duration);
				return;
			}
			tipText.text = text;
			StartCoroutine(FadeObject(0f, 1f, 0.5f, TipHelperCanvas));
			// The duration counts from the start of the fade-in, so the default 15 s means about
			// 14.5 s at full opacity before KillTip fades it out.
			Invoke("KillTip", duration);
			AkSoundEngine.PostEvent("play_sx_ui_tip", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
		}

		/// <summary>
		/// A newer tip overwrites the waiting one and restarts the 10 s wait. Example: tip B waits
		/// from t=0 and tip C arrives at t=4; B is lost, and C is tried at t=14.
		/// </summary>
		private void saveTipDataForPostPlay(string text, float duration)
		{
			m_savedTipText = text;
			m_savedTipDuration = duration;
			CancelInvoke("displayDelayedTip");
			Invoke("displayDelayedTip", 10f);
		}

		/// <summary>
		/// The slot is cleared before ShowTipText runs, so if the box is still busy the same tip
		/// waits again for another 10 s.
		/// </summary>
		private void displayDelayedTip()
		{
			if (m_savedTipText != null)
			{
				string savedText = m_savedTipText;
				m_savedTipText = null;
				ShowTipText(savedText, m_savedTipDuration);
			}
		}

		/// <summary>
		/// The panel is activated only when the language data and its instruction texts are loaded.
		/// The labels are set only when interactText was found in Start.
		/// </summary>
		public void ShowInteract(float duration = 10f)
		{
			if (Welmerio_SystemManager.Instance.LanguageDefinition != null && Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions != null)
			{
				StartCoroutine(showMessage(_MSG_UsoInteract, duration));
				if (interactText != null)
				{
					interactText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Interact;
					interactAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Press;
				}
			}
		}

		public void ShowInventory(float duration = 15f)
		{
			// The coroutine runs up to its first yield at once, so the panel is already active
			// when its labels are filled in the same frame.
			StartCoroutine(showMessage(_MSG_UsoInventario, duration));
			inventoryText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Inventory;
			inventoryAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Press;
		}

		public void ShowSymbols(float duration = 15f)
		{
			StartCoroutine(showMessage(_MSG_UsoSimbolos, duration));
			symbolText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Symbol;
			symbolAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Press;
		}

		public void HideSymbols()
		{
			_MSG_UsoSimbolos.SetActive(false);
		}

		public void ShowFlashLight(float duration = 15f)
		{
			StartCoroutine(showMessage(_MSG_UsoLanterna, duration));
			flashlightText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.FlashLigth;
			flashlightAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Press;
		}

		/// <summary>
		/// The movement panel always uses 15 s.
		/// </summary>
		public void ShowMovement()
		{
			float duration = 15f;
			StartCoroutine(showMessage(_MSG_UsoMovement, duration));
			movementText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Movement;
			StartCoroutine(showMessage(_MSG_UsoMovement, duration));
		}

		public void ShowAmulet(float duration = 15f)
		{
			StartCoroutine(showMessage(_MSG_UsoAmuleto, duration));
			amuletText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Amulet;
			// Amulet, zoom and run use the Hold label; the other panels use Press.
			amuletAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Hold;
		}

		public void ShowZoom(float duration = 10f)
		{
			StartCoroutine(showMessage(_MSG_UsoZoom, duration));
			zoomAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Hold;
			zoomText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.FlashlightZoom;
		}

		public void ShowRun(float duration = 10f)
		{
			StartCoroutine(showMessage(_MSG_UsoRun, duration));
			runAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Hold;
			runText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Run;
		}

		public void ShowHeal(float duration = 15f)
		{
			StartCoroutine(showMessage(_MSG_UsoHeal, duration));
			healText.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.Healing;
			healAction.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Press;
		}

		/// <summary>
		/// Child 0 is hidden, the black screen fades in over 0.2 s, and the coroutine shows child 0
		/// at 2.5 s and loads the credits at 4.5 s.
		/// </summary>
		public void ShowBlackScreen()
		{
			BlackScreenCanvas.transform.GetChild(0).gameObject.SetActive(false);
			StartCoroutine(FadeObject(0f, 1f, 0.2f, BlackScreenCanvas));
			StartCoroutine(waitShowComingSoon(BlackScreenCanvas.transform.GetChild(0).gameObject));
		}

		private IEnumerator waitShowComingSoon(GameObject tx)
		{
			yield return new WaitForSeconds(2.5f);
			tx.SetActive(true);
			yield return new WaitForSeconds(2f);
			Welmerio_SystemManager.Instance.LoadCredits();
		}

		/// <summary>
		/// Each call hides its panel when its own delay ends, so calling again does not extend an
		/// earlier call. Example: ShowInventory(15) at t=0 and again at t=10 hides the panel at
		/// t=15. The panel checks below decide whether KillAllMessages runs.
		/// </summary>
		private IEnumerator showMessage(GameObject obj, float delay)
		{
			obj.SetActive(true);
			yield return new WaitForSeconds(delay);
			obj.SetActive(false);
			bool anyActive = false;

			if (_MSG_UsoMovement.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoAmuleto.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoLanterna.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoSimbolos.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoInventario.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoInteract.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoZoom.activeSelf)
			{
				anyActive = true;
			}

			if (_MSG_UsoRun.activeSelf)
			{
				anyActive = true;
			}

			if (!anyActive)
			{
				KillAllMessages();
			}
		}

		/// <summary>
		/// Deactivates the instruction panels listed here; the tip box, subtitle and black screen
		/// are left as they are.
		/// </summary>
		public void KillAllMessages()
		{
			_MSG_UsoAmuleto.SetActive(false);
			_MSG_UsoLanterna.SetActive(false);
			_MSG_UsoSimbolos.SetActive(false);
			_MSG_UsoInventario.SetActive(false);
			_MSG_UsoInteract.SetActive(false);
			_MSG_UsoRun.SetActive(false);
			_MSG_UsoZoom.SetActive(false);
			_MSG_UsoMovement.SetActive(false);
		}

		/// <summary>
		/// Only the alpha and text are reset. While the countdown is still positive, Update fades
		/// the now-empty subtitle back in.
		/// </summary>
		public void KillSubtitle()
		{
			if (playerThoughtsCanvasGroup.alpha > 0f)
			{
				playerThoughtsCanvasGroup.alpha = 0f;
			}
			playerThoughtsText.text = string.Empty;
		}

		/// <summary>
		/// i advances by deltaTime / length per frame. With length 0.5 it rises by 2×deltaTime, so
		/// the fade takes about 0.5 s. The loop can overshoot, so alpha is set to end afterwards.
		/// The object is activated first so the fade is visible. A fade-in does not turn
		/// interactable or blocksRaycasts back on.
		/// </summary>
		private IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false)
		{
			if (!obj.gameObject.activeSelf)
			{
				obj.gameObject.SetActive(true);
			}
			float i = 0f;
			while (i <= 1f)
			{
				obj.alpha = Mathf.Lerp(start, end, i);
				yield return new WaitForEndOfFrame();
				i += Time.deltaTime * (1f / length);
			}
			obj.alpha = end;
			if (DisableAfter)
			{
				obj.gameObject.SetActive(false);
				obj.interactable = false;
				obj.blocksRaycasts = false;
			}
		}

		/// <summary>
		/// Subtitle size setting 0, 1 or 2 gives font size 12, 19 or 24; any other value keeps the
		/// current size. Example with duration 3: opaque after 0.25 s, held until 3 s, gone by
		/// about 3.25 s.
		/// </summary>
		public void ShowSubtitle(string msg, float duration = 3f)
		{
			if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfileCfg != null)
			{
				switch (Welmerio_ProfileManager.Instance.CurrentProfileCfg.SubtitleSize)
				{
				case 0:
					playerThoughtsText.fontSize = 12;
					break;
				case 1:
					playerThoughtsText.fontSize = 19;
					break;
				case 2:
					playerThoughtsText.fontSize = 24;
					break;
				}
			}
			playerToughtsTimeOut = duration;
			playerThoughtsText.text = msg;
		}

		/// <summary>
		/// Clears the text only; the group's alpha still follows the countdown.
		/// </summary>
		public void HideSubtitle()
		{
			playerThoughtsText.text = string.Empty;
		}
	}

}
