/*
 * Runs the title-screen menu as a small state machine over a set of CanvasGroups, driving a camera
 * rig and Wwise sounds alongside. Buttons call the public methods, and Update maps Rewired accept
 * and cancel presses to the same methods depending on m_MenuState. Transitions are coroutines
 * (FadeObject, MoveObject, the wait and load routines) that change alpha, interactable and
 * blocksRaycasts over time. Update only acts on a panel once its alpha is exactly 1, so a press is
 * ignored until its fade has finished. clearFocus is called around most transitions so that no
 * button keeps its hover look or keyboard selection across panels.
 */
using System.Collections;
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using Welmerio.System;
using System.Diagnostics;

namespace Welmerio.Menu
{
	public class Welmerio_MainMenu : MonoBehaviour
	{
		// Singleton
		public static Welmerio_MainMenu Instance;
		
		public CanvasGroup MenuCanvas;
		public CanvasGroup BrightnessCanvas;
		public CanvasGroup ProfilesMenuCanvas;
		public CanvasGroup MainMenuCanvas;
		public CanvasGroup NewProfileCanvas;
		public CanvasGroup SavingCanvas;
		public CanvasGroup DeleteProfileCanvas;
		public CanvasGroup BlockerCanvas;
		public CanvasGroup ConfirmNewGameCanvas;

		public Text SelectedProfileName;

		/*
		 * Profiles option menu
		 */
		[Header("Perfis")]
		public Text ProfileOneText;
		public Text ProfileTwoText;
		public Text ProfileThreeText;

		/*
		 * No Profile Menu configurations
		 */
		[Header("Sliders")]
		public Slider NoProfileBrightnessSlider;

		[Header("Buttons")]
		public Button Profile1Btn;
		public Button NewGameBtn;
		public Button ContinueBtn;
		public Button DeleteProfileMenuBtn;
		public Button SaveBtn;
		public Button CancelBtn;
		public Button DelBtn;
		public Button BackDelBtn;
		public Button SaveProfileBtn;
		public InputField ProfileInput;

		[Header("CameraPositions")]
		public Transform cameraTransform;
		public Transform[] CameraPositions;
		/// <summary>
		/// Index into CameraPositions that ChangeCamera eases the camera toward every frame; it
		/// starts at 0 and only Next/PrevCameraPosition change it.
		/// </summary>
		private int currentCameraIndex;

		[Header("Audio")]
		public GameObject MenuAudioGO;

		private Rewired.Player rw_Player;
		private AudioSource audioSource;

		/// <summary>
		/// Starts in ProfileMenu, so the profile list can use keyboard selection before any button
		/// is pressed.
		/// </summary>
		private MenuState m_MenuState = MenuState.ProfileMenu;

		public enum MenuState
		{
			/// <summary>
			/// Idle matches none of the branches in Update, so it is set while a transition runs to
			/// stop further accept or cancel presses from firing it again.
			/// </summary>
			Idle = 0,
			ProfileMenu,
			NewProfile,
			MainMenu,
			DeleteProfile,
			Options,
			ConfirmNewGame
		}

		private void Awake()
		{
			Instance = this;
		}

		// Just set this here
		private void Start()
		{
			// If ReInput.players is null here, rw_Player stays unassigned.
			if( ReInput.players != null )
			{
				rw_Player = ReInput.players.GetPlayer( 0 );
			}

			if( audioSource == null )
			{
				audioSource = this.GetComponent<AudioSource>();
			}

			// Only the outer menu is shown and clickable at start; the main and new-profile panels
			// are made non-interactive so clicks reach the profile list first.
			MenuCanvas.alpha = 1;
			MenuCanvas.interactable = true;
			MenuCanvas.blocksRaycasts = true;

			NewProfileCanvas.alpha = 0;

			MainMenuCanvas.interactable = false;
			MainMenuCanvas.blocksRaycasts = false;

			NewProfileCanvas.interactable = false;
			NewProfileCanvas.blocksRaycasts = false;

			clearFocus();

			StartCoroutine( playMainSong() );

			// Pushes the current profile's saved volumes into the Wwise RTPCs, so
			// Welmerio_ProfileManager must already hold a profile config when this menu starts.
			AkSoundEngine.SetRTPCValue( "sx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.SFXVolume );
			AkSoundEngine.SetRTPCValue( "mx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.MusicVolume );
			AkSoundEngine.SetRTPCValue( "dx_volume", Welmerio_ProfileManager.Instance.CurrentProfileCfg.DialogueVolume );
		}

		// Execute buttons based on keyboard enter press
		private void Update()
		{
			// Each block requires both the state and a fully faded-in panel. The early return
			// stops later blocks and ChangeCamera from running in the same frame, so a single
			// press cannot trigger two panels.
			if( m_MenuState == MenuState.NewProfile && NewProfileCanvas.alpha == 1 )
			{
				if( rw_Player.GetButtonDown( "UI-ACCEPT-SECONDARY" ) )
				{
					clearFocus();

					CreateNewProfile();

					return;
				}
				else if( rw_Player.GetButtonDown( "UI-CANCEL" ) )
				{
					clearFocus();

					m_MenuState = MenuState.ProfileMenu;

					cancelCreateProfile();

					return;
				}
			}

			if( m_MenuState == MenuState.DeleteProfile && DeleteProfileCanvas.alpha == 1 )
			{
				if( rw_Player.GetButtonDown( "UI-ACCEPT-SECONDARY" ) )
				{
					clearFocus();

					// Idle before confirming means a second accept press during the 1.2 s wait in
					// waitDeleteProfile does nothing.
					m_MenuState = MenuState.Idle;

					ConfirmDeleteProfileOptionsMenu();

					return;
				}
				else if( rw_Player.GetButtonDown( "UI-CANCEL" ) )
				{
					clearFocus();

					m_MenuState = MenuState.Idle;

					BackFromDeleteProfileOptionMenu();

					return;
				}
			}

			if( m_MenuState == MenuState.ConfirmNewGame && ConfirmNewGameCanvas.alpha == 1 )
			{
				if( rw_Player.GetButtonDown( "UI-ACCEPT-SECONDARY" ) )
				{
					clearFocus();

					// MainMenu is restored here so later cancel presses go back to the profile
					// list.
					m_MenuState = MenuState.MainMenu;

					ConfirmNewGameMenu();

					return;
				}
				else if( rw_Player.GetButtonDown( "UI-CANCEL" ) )
				{
					clearFocus();

					m_MenuState = MenuState.MainMenu;

					BackFromConfirmNewGame();

					return;
				}
			}

			if( m_MenuState == MenuState.MainMenu && MainMenuCanvas.alpha == 1 )
			{
				if( rw_Player.GetButtonDown( "UI-CANCEL" ) )
				{
					clearFocus();

					m_MenuState = MenuState.Idle;

					BackToProfileMenu();

					return;
				}
			}

			// Select first option when entering menu for the first time
			if( EventSystem.current.currentSelectedGameObject == null
				&& m_MenuState != MenuState.DeleteProfile
				&& m_MenuState != MenuState.NewProfile )
			{
				if( rw_Player.GetAxis( "UI-VERTICAL" ) != 0 || rw_Player.GetAxis( "UI-HORIZONTAL" ) != 0 )
				{
					if( ProfilesMenuCanvas.alpha == 1 )
					{
						EventSystem.current.SetSelectedGameObject( Profile1Btn.gameObject );
					}

					if( MainMenuCanvas.alpha == 1 )
					{
						EventSystem.current.SetSelectedGameObject( NewGameBtn.gameObject );
					}
				}
			}

			ChangeCamera();
		}

		/// <summary>
		/// Sends a pointer-exit event to the selected Button before clearing the selection, so
		/// hover handlers such as Welmerio_MainMenuButton.OnPointerExit reset its colour and
		/// offset; clearing the selection alone would leave that hover look in place.
		/// </summary>
		private void clearFocus()
		{
			GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;

			if( currentSelectedGameObject != null )
			{
				Button component = currentSelectedGameObject.GetComponent<Button>();

				if( component != null )
				{
					PointerEventData eventData = new PointerEventData( EventSystem.current );

					ExecuteEvents.Execute<IPointerExitHandler>( currentSelectedGameObject, eventData, ExecuteEvents.pointerExitHandler );
				}
			}

			EventSystem.current.SetSelectedGameObject( null );
		}

		private IEnumerator playMainSong()
		{
			// Waits 2 s, then switches the global state to MainMenu and turns on the mouse cursor.
			yield return new WaitForSeconds( 2 );

			Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.MainMenu );

			Welmerio_SystemStates.Instance.UseMouseCursor();

			yield return new WaitForSeconds( 1.5f );
		}

		/*
		 * change all the profiles text from profile menu
		 */
		public void ChangeProfilesText( string p1, string p2, string p3 )
		{
			ProfileOneText.text = p1;
			ProfileTwoText.text = p2;
			ProfileThreeText.text = p3;
		}

		/**
		 * NAVIGATION METHOD
		 */

		// Go forward the camera
		public void NextCameraPosition()
		{
			// Moves forward only when the next slot exists and is set. Example with three
			// positions: index 1 goes to 2, and index 2 stays at 2 because 3 is not below Length.
			int index = currentCameraIndex + 1;

			if( CameraPositions.Length > currentCameraIndex && index < CameraPositions.Length && CameraPositions[ index ] != null )
			{
				currentCameraIndex++;
			}
		}

		// Go backwards the camera
		public void PrevCameraPosition()
		{
			// Stops at 0 and skips a move onto a null slot.
			int index = currentCameraIndex - 1;

			if( index >= 0 && CameraPositions[ index ] != null )
			{
				currentCameraIndex--;
			}
		}

		// Change the camera positions by setting it in the array and setting the currentCameraIndex
		private void ChangeCamera()
		{
			if( currentCameraIndex > -1
				&& CameraPositions[ currentCameraIndex ] != null
				&& cameraTransform != null )
			{
				// Lerping from the current pose by Time.deltaTime * 2 covers a fixed share of the
				// remaining gap each frame, so the camera eases out. At 60 fps that share is about
				// 3.3 %. Updates stop once the position is within 0.01 units and the rotation
				// compares equal.
				float dist = Vector3.Distance( CameraPositions[ currentCameraIndex ].position, cameraTransform.position );

				Vector3 v = CameraPositions[ currentCameraIndex ].position;
				Quaternion q = CameraPositions[ currentCameraIndex ].rotation;


				if( dist > 0.01f || q != cameraTransform.rotation )
				{
					cameraTransform.rotation = Quaternion.Lerp( cameraTransform.rotation, q, Time.deltaTime * 2 );
					cameraTransform.position = Vector3.Lerp( cameraTransform.position, v, Time.deltaTime * 2 );
				}
			}
		}

		/** 
		 * Profiles method
		 */

		/* 
		 * Select Profile 1
		 */
		public void SelectProfile1()
		{
			PlayForwardSound();
		}

		public void SelectProfile2()
		{
			PlayForwardSound();
		}

		public void SelectProfile3()
		{
			PlayForwardSound();
		}

		public void ExitGame()
		{
			this.clearFocus();

			// In the editor only the focus is cleared; in a built player the process is terminated
			// at once, without any shutdown step in this method.
			if( !Application.isEditor )
			{
				Process.GetCurrentProcess().Kill();
			}
		}

		/*
		 * New Profile Page Functions
		 */
		public void GotoNewProfile()
		{
			// The main panel is hidden straight away while the new-profile panel fades in over 0.5
			// s. Setting NewProfile state and selecting the input field lets typing start without
			// a click.
			MainMenuCanvas.alpha = 0;
			MainMenuCanvas.interactable = false;
			MainMenuCanvas.blocksRaycasts = false;

			ProfileInput.text = string.Empty;

			StartCoroutine( FadeObject( 0f, 1, 0.5f, NewProfileCanvas, false ) );

			// Clear Focus
			m_MenuState = MenuState.NewProfile;

			clearFocus();

			ProfileInput.Select();
		}

		public void ExitNewProfile()
		{

			StartCoroutine( FadeObject( 1f, 0, 0.5f, NewProfileCanvas, true ) );
		}

		/*
		 * Back to Profile Menu
		 */
		public void BackToProfileMenu()
		{
			PlayBackSound();

			// Both coroutines run together. MoveObject slides MainMenuCanvas 20 units left, since
			// toRight with -20 adds -20 to x, and then slides ProfilesMenuCanvas the same way.
			// FadeObject fades the main panel out over 0.5 s, disables it, and fades the profile
			// list in over 1 s. The camera steps back one position.
			StartCoroutine( MoveObject( -20, 0.5f, MainMenuCanvas, false, true, ProfilesMenuCanvas ) );

			StartCoroutine( FadeObject( 1f, 0, 0.5f, MainMenuCanvas, true, ProfilesMenuCanvas ) );

			this.PrevCameraPosition();

			this.clearFocus();
		}

		/*
		 * New Game
		 */
		public void NewGameMenu()
		{
			this.clearFocus();

			PlayForwardSound();

			// A profile with at least one save asks for confirmation first; otherwise checkpoints
			// are cleared and the game loads after 2 s while the menu fades out over 0.5 s.
			if( Welmerio_ProfileManager.Instance.CurrentProfile != null && Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 0 )
			{
				questionNewGame();
			}
			else
			{
				// Reset CheckPoints
				Welmerio_ProfileManager.Instance.ClearProfile();

				// Fade sumindo MainMenu
				StartCoroutine( FadeObject( 1f, 0, 0.5f, MainMenuCanvas, true ) );

				// Fade aparecendo BLACK CANVAS
				StartCoroutine( LoadNewGame( 2f ) );
			}
		}

		private void questionNewGame()
		{
			MainMenuCanvas.interactable = false;
			MainMenuCanvas.blocksRaycasts = false;
			// The main panel stays visible but unclickable behind the confirmation dialog.
			MainMenuCanvas.alpha = 1;

			Welmerio_ProfileManager.Instance.CurrentProfile.LastTimeSaved = DateTime.Now;

			// Fade aparecendo ConfirmNewGame canvas
			StartCoroutine( FadeObject( 0, 1, 0.5f, ConfirmNewGameCanvas ) );

			// The state changes only after the 0.5 s fade, so Update starts reading accept and
			// cancel once the dialog is fully shown.
			Invoke( "setConfNewGameState", 0.5f );
		}

		private void setConfNewGameState()
		{
			m_MenuState = MenuState.ConfirmNewGame;
		}

		public void ConfirmNewGameMenu()
		{
			this.clearFocus();

			// Reset CheckPoints
			Welmerio_ProfileManager.Instance.ClearProfile();

			PlayForwardSound();

			// Fade sumindo MainMenu
			StartCoroutine( FadeObject( 1f, 0, 0.5f, MainMenuCanvas, true ) );

			// Fade aparecendo BLACK CANVAS
			StartCoroutine( LoadNewGame( 2f ) );
		}

		public void BackFromConfirmNewGame()
		{
			this.clearFocus();

			// Restores the main panel immediately and hides the dialog without a fade.
			MainMenuCanvas.interactable = true;
			MainMenuCanvas.blocksRaycasts = true;
			MainMenuCanvas.alpha = 1;

			ConfirmNewGameCanvas.alpha = 0;
			ConfirmNewGameCanvas.interactable = false;
			ConfirmNewGameCanvas.blocksRaycasts = false;
		}

		/*
		 * Continue Game
		 */
		public void ContinueGameMenu()
		{
			// Checks for saves again instead of relying on CheckProfileSave, so with no save this
			// method does nothing even if the button still fires.
			if( Welmerio_ProfileManager.Instance.CurrentProfile != null && Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 0 )
			{
				this.clearFocus();
				// Play forward sound
				PlayForwardSound();

				// Fade sumindo MainMenu
				StartCoroutine( FadeObject( 1f, 0, 0.5f, MainMenuCanvas, true ) );

				// Fade aparecendo BLACK CANVAS
				StartCoroutine( LoadNewGame( 2f ) );
			}
		}

		/*
		 * Check Current Profile to see if it has a save
		 */
		public void CheckProfileSave()
		{
			/*
			* Check se tem saveGame registrado, caso negativo, nao permite escolher o continuar jogo
			*/
			Text txtContinue = ContinueBtn.transform.GetChild( 0 ).GetComponent<Text>();

			// No profile or zero saves greys the label and disables the Button component itself,
			// so neither clicks nor submits invoke it.
			if( Welmerio_ProfileManager.Instance.CurrentProfile != null && Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 0 )
			{
				txtContinue.color = new Color( 0.8f, 0.8f, 0.8f );

				ContinueBtn.enabled = true;
			}
			else
			{
				txtContinue.color = new Color( 0.36f, 0.36f, 0.36f );

				ContinueBtn.enabled = false;
			}
		}

		/*
		 * Options Menu
		 */
		public void SelectOptionsMenu()
		{
			this.clearFocus();
			
			// Change Menu State
			m_MenuState = MenuState.Options;

			PlayForwardSound();

			NextCameraPosition();

			// disable any hability to see the Options canvas and the main menu behind
			var canvas = MenuCanvas.gameObject.GetComponent<Canvas>();
			canvas.enabled = false;

			var canvasScaler = MenuCanvas.gameObject.GetComponent<CanvasScaler>();
			canvasScaler.enabled = false;

			var rayCaster = MenuCanvas.gameObject.GetComponent<GraphicRaycaster>();
			rayCaster.enabled = false;

			MenuCanvas.interactable = false;
			MenuCanvas.blocksRaycasts = false;
			MenuCanvas.alpha = 0;

			if( Welmerio_GameOptions.Instance != null )
			{
				// Passes this component and the method name BackToMainMenu to the options screen.
				Welmerio_GameOptions.Instance.ShowTheOptions( this, "BackToMainMenu" );
			}
		}

		/*
		 * Delete Profile Option
		 */
		public void DeleteProfileOptionMenu()
		{
			this.clearFocus();

			// The main panel stays visible but unclickable under the delete dialog; DeleteProfile
			// state makes Update route accept and cancel to the two methods below.
			MainMenuCanvas.interactable = false;
			MainMenuCanvas.blocksRaycasts = false;

			PlayForwardSound();

			StartCoroutine( FadeObject( 0, 1, 0.5f, DeleteProfileCanvas, false ) );

			// Clear Focus
			m_MenuState = MenuState.DeleteProfile;

			this.clearFocus();
		}

		public void BackFromDeleteProfileOptionMenu()
		{
			m_MenuState = MenuState.MainMenu;

			PlayBackSound();

			StartCoroutine( FadeObject( 1f, 0, 0.5f, DeleteProfileCanvas, true ) );

			MainMenuCanvas.interactable = true;
			MainMenuCanvas.blocksRaycasts = true;
			MainMenuCanvas.alpha = 1;

			this.clearFocus();
		}

		public void ConfirmDeleteProfileOptionsMenu()
		{
			this.clearFocus();

			// Play forward sound
			PlayForwardSound();

			// disable buttons
			DelBtn.interactable = false;
			BackDelBtn.interactable = false;

			StartCoroutine( waitDeleteProfile() );
		}

		/*
		 * Back to Main Menu
		 */
		public void BackToMainMenu()
		{
			m_MenuState = MenuState.MainMenu;

			// enable any hability to see the main menu behind the Options canvas
			var canvas = MenuCanvas.gameObject.GetComponent<Canvas>();
			canvas.enabled = true;

			var canvasScaler = MenuCanvas.gameObject.GetComponent<CanvasScaler>();
			canvasScaler.enabled = true;

			var rayCaster = MenuCanvas.gameObject.GetComponent<GraphicRaycaster>();
			rayCaster.enabled = true;

			MenuCanvas.interactable = true;
			MenuCanvas.blocksRaycasts = true;
			MenuCanvas.alpha = 1;

			PlayBackSound();

			PrevCameraPosition();

			// show MainMenuCanvas
			StartCoroutine( FadeObject( 0f, 1, 0.5f, MainMenuCanvas, false ) );

			this.clearFocus();
		}

		public void GoToCredits()
		{
			PlayForwardSound();

			StartCoroutine( LoadCredits( 0.5f ) );

			// The outer menu stops accepting input at once, even though the scene load waits 0.5
			// s.
			MenuCanvas.interactable = false;
			MenuCanvas.blocksRaycasts = false;
		}

		private IEnumerator LoadCredits( float sec )
		{
			yield return new WaitForSeconds( sec );

			// Stops the menu ambience before the next scene loads, using MenuAudioGO as the
			// emitter object.
			AkSoundEngine.PostEvent( "stop_sx_amb_menu_a", MenuAudioGO );

			Welmerio_SystemManager.Instance.LoadCredits();
		}

		private IEnumerator LoadNewGame( float sec )
		{
			yield return new WaitForSeconds( sec );

			AkSoundEngine.PostEvent( "stop_sx_amb_menu_a", MenuAudioGO );

			Welmerio_SystemManager.Instance.LoadNewGame();
		}

		/**
		 * Create new profile
		 */
		public void CreateNewProfile()
		{
			// Names shorter than 2 characters are ignored, and the state stays NewProfile so the
			// user can keep typing.
			if( ProfileInput.text.Length < 2 )
			{
				return;
			}

			m_MenuState = MenuState.Idle;

			// need to rid of any symbol
			string txt = ProfileInput.text;

			Regex rgx = new Regex( "[^a-zA-Z0-9 -]" );

			txt = rgx.Replace( txt, "" );

			// trim whitespaces in start/end
			txt = txt.Trim();

			// cut string to 10
			if( txt.Length > 10 )
			{
				txt = txt.Substring( 0, 10 );
			}

			// convert to uppercase
			txt = txt.ToUpper();

			PlayForwardSound();

			// Disable interactions
			ProfileInput.interactable = false;
			SaveProfileBtn.interactable = false;

			StartCoroutine( waitCreateProfile() );
		}

		private IEnumerator waitCreateProfile()
		{
			yield return new WaitForSeconds( 1.2f );

			// Enable interactions
			ProfileInput.interactable = true;
			SaveProfileBtn.interactable = true;

			// Call this function to go back to forward menu
			ExitNewProfile();

			this.clearFocus();
		}

		private IEnumerator waitDeleteProfile()
		{
			yield return new WaitForSeconds( 1.2f );

			// enable buttons
			DelBtn.interactable = true;
			BackDelBtn.interactable = true;

			DeleteProfileCanvas.alpha = 0;
			DeleteProfileCanvas.interactable = false;
			DeleteProfileCanvas.blocksRaycasts = false;

			BackToProfileMenu();
			this.clearFocus();
		}

		private void cancelCreateProfile()
		{
			// Hides the new-profile panel and shows the profile list instantly, without fades.
			NewProfileCanvas.alpha = 0;
			NewProfileCanvas.interactable = false;
			NewProfileCanvas.blocksRaycasts = false;

			ProfilesMenuCanvas.alpha = 1;
			ProfilesMenuCanvas.interactable = true;
			ProfilesMenuCanvas.blocksRaycasts = true;

			this.clearFocus();
		}

		/**
		 * On Over Sound All Buttons
		 */
		public void PlayOnOverSound()
		{
			AkSoundEngine.PostEvent( "play_sx_ui_hover", this.gameObject );
		}

		/**
		 * OnClick Sound
		 */
		public void PlaySelectedSound()
		{
			AkSoundEngine.PostEvent( "play_sx_ui_click", this.gameObject );
		}

		/*
		 * Wwise PlayForwardSound 
		 */
		public void PlayForwardSound()
		{
			AkSoundEngine.PostEvent( "play_sx_ui_click", this.gameObject );
		}

		/*
		 * Wwise Back Sound
		 */
		public void PlayBackSound()
		{
			AkSoundEngine.PostEvent( "play_sx_ui_back", this.gameObject );
		}

		/*
		 * Fade Objetc In/Out in time, passing the current alpha, and if it should be disabled after, and than show the show object after if parameter passed
		 */
		IEnumerator FadeObject( float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, CanvasGroup showObj = null )
		{
			// Activate the object if is disabled;
			if( !obj.gameObject.activeSelf || !obj.interactable )
			{
				obj.gameObject.SetActive( true );
				obj.interactable = true;
				obj.blocksRaycasts = true;

			}

			// i rises by deltaTime / length each frame. With length 0.5 at 60 fps that is about 30
			// frames, stepping roughly 0.033 each time.
			for( float i = 0; i <= 1; i += Time.deltaTime * ( 1 / length ) )
			{
				obj.alpha = Mathf.Lerp( start, end, i );

				yield return new WaitForEndOfFrame();
			}

			// The loop can exit just short of i = 1, so alpha is snapped to the exact end value;
			// Update's alpha == 1 checks rely on this.
			obj.alpha = end;

			// after that, if its to disable, disable it!
			if( DisableAfter )
			{
				obj.interactable = false;
				obj.blocksRaycasts = false;
			}

			// if should show another obj, show it!
			if( showObj != null )
			{
				yield return new WaitForSeconds( 0.1f );

				// The follow-up panel fades in 0.5 s slower than this one, after a 0.1 s pause.
				StartCoroutine( FadeObject( 0.0f, 1, length + 0.5f, showObj ) );
			}
		}

		/*
		 * Move a object in direction(of x, only) and bring it back (path -> from->toMoveTo->to)
		 */
		IEnumerator MoveObject( float moveTo, float time, CanvasGroup obj, bool DisableAfter = false, bool toRight = true, CanvasGroup showObj = null )
		{
			// show blocker
			BlockerCanvas.alpha = 1;
			BlockerCanvas.interactable = true;
			BlockerCanvas.blocksRaycasts = true;

			// Activate the object if is disabled;
			if( !obj.gameObject.activeSelf || !obj.interactable )
			{
				obj.gameObject.SetActive( true );
				obj.interactable = true;
				obj.blocksRaycasts = true;
			}

			// RectTransform Trans
			RectTransform trans = obj.GetComponent<RectTransform>();

			if( trans != null )
			{
				float start = trans.localPosition.x;
				float end = 0;

				if( toRight )
				{
					// The offset is relative to the current x, and the panel is not moved back.
					// Repeated calls keep shifting it, for example 0, then -20, then -40.
					end = trans.localPosition.x + moveTo;
				}
				else
				{
					end = trans.localPosition.x - moveTo;
				}

				for( float i = 0; i <= 1; i += Time.deltaTime * ( 1 / time ) )
				{
					trans.localPosition = new Vector3( Mathf.Lerp( start, end, i ), trans.localPosition.y, trans.localPosition.z );

					yield return new WaitForEndOfFrame();
				}

				// after that, if its to disable, disable it!
				if( DisableAfter )
				{
					obj.interactable = false;
					obj.blocksRaycasts = false;
				}

				// if should show another obj, show it!
				if( showObj != null )
				{
					yield return new WaitForSeconds( 0.1f );

					// The follow-up panel slides by the same amount and direction but is never
					// disabled afterwards.
					StartCoroutine( MoveObject( moveTo, time, showObj, false, toRight ) );
				}
			}

			// hide Blocker
			BlockerCanvas.alpha = 0;
			BlockerCanvas.interactable = false;
			BlockerCanvas.blocksRaycasts = false;
		}
	}
}
