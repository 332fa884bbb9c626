/*
 * Plays voice lines through the sound engine and shows their subtitles. Start deserializes the
 * timing data from the VOT resource. Subtitles are looked up through a map from subtitle Id to its
 * index in the active language's list, built on the first PlayVoiceOver. PlayVoiceOver stops the
 * previous caller's line when a different caller takes over, posts the play event, then hands the
 * text to the HelperMessage canvas or leaves it in tempSub for OnGUI. The editor methods load a
 * bank, step through one sequence in a coroutine and unload the bank at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

using UnityEngine;

using Welmerio.IGUI;
using Welmerio.System;

namespace Welmerio.VoiceOver
{	
	public class Welmerio_VoiceOverManager : MonoBehaviour 
	{
		public static Welmerio_VoiceOverManager Instance;
		
		[SerializeField]
		public Welmerio_VoiceOver voiceOverData;
		
		// Use to setup all subtitles
		private Dictionary<string, int> subtitleData;
		
		// Callback que informa a animacao
		private MonoBehaviour currentCallbackObj;

		// Editor version, wont have a profile instance, so get EN.xml always
		private Welmerio_LanguageDefinition language;
		
		/// <summary>
		/// Holds the subtitle text. OnGUI draws it while no HelperMessage exists. It is emptied
		/// when handed to the canvas or when a sequence ends.
		/// </summary>
		private string tempSub;

		#region Unity Methods.
		
		private void Awake()
		{
			if( Instance != null )
			{
				// Only this component is removed; the first instance stays the shared one.
				Destroy ( this );
				return;
			}
			Instance = this;
			DontDestroyOnLoad( gameObject );
		}
		
		private void Start()
		{
			setupVoiceOverData();
		}
		
		#endregion
		
		private void setupVoiceOverData()
		{
			try
			{
				// If VOT is missing, reading text from the null asset throws. The catch then logs
				// the error and leaves voiceOverData null, and the sequence coroutines read that
				// field.
				TextAsset textAsset = Resources.Load<TextAsset>( "VOT" );
				string text = textAsset.text;
				XmlSerializer serializer = new XmlSerializer(typeof(Welmerio_VoiceOver));
				TextReader reader = new StringReader( text );			
				XmlReader xmlTextReader = XmlReader.Create(reader);
				
				voiceOverData = (Welmerio_VoiceOver)serializer.Deserialize( xmlTextReader );
				
				// The XML has already been parsed, so the text asset can be released.
				Resources.UnloadAsset( textAsset );
			}
			catch( Exception e )
			{
				Debug.LogError( "Failed to load VoiceOvers VOT.xml " + e );
				voiceOverData = null;
			}
		}
		
		public void SetupSubtitles()
		{
			// Each call starts a fresh map. Dictionary.Add throws on a repeated Id, so subtitle
			// Ids in the language file must be unique.
			subtitleData = new Dictionary<string, int>();
			
			// With no SystemManager the map is built from the language loaded by EditorSetup, so
			// EditorSetup must run first in that case.
			if( Welmerio_SystemManager.Instance == null )
			{
				for( int i=0; i < language.VoiceOvers.Subtitles.Length; i++ )
				{
					subtitleData.Add( language.VoiceOvers.Subtitles[i].Id, i);
				}
			}
			else
			{
				for( int i=0; i < Welmerio_SystemManager.Instance.LanguageDefinition.VoiceOvers.Subtitles.Length; i++ )
				{
					subtitleData.Add( Welmerio_SystemManager.Instance.LanguageDefinition.VoiceOvers.Subtitles[i].Id, i);
				}
			}
		}
		
		public void ClearCallback()
		{
			currentCallbackObj = null;
		}
		
		// length eh para as legendas, as falas serao controladas por notificacoes da unity
		public void PlayVoiceOver( string id, MonoBehaviour callback = null, GameObject target = null, float length = 1f )
		{
			if( subtitleData == null || subtitleData.Count < 1 )
			{
				SetupSubtitles();
			}

            // The previous callback is stopped when the new call has no callback or a different
            // one; the same object keeps playing. StopVoiceOver is invoked by name, so that object
            // needs a method of that name.
            if ( currentCallbackObj != null && ( callback == null || callback.GetInstanceID() != currentCallbackObj.GetInstanceID() ) )
			{
				Debug.Log( "Different callback, calling stop! " + Time.time );
				currentCallbackObj.Invoke( "StopVoiceOver", 0 );
			}
			
			currentCallbackObj = callback;

			GameObject t = this.gameObject;
			
			// Some scenes has some NPCs outside this GameObject so use target instead
			if( target != null )
			{
				t =  target;
			}

			// An id containing ro anywhere gets no underscore after play_vx, and ro_ is removed
			// before the subtitle lookup. For example, ro_12 posts play_vxro_12 and looks up 12,
			// while 12 posts play_vx_12.
			if( id.Contains( "ro" ) )
			{
				AkSoundEngine.PostEvent( "play_vx" + id, t );
				id = id.Replace( "ro_", string.Empty );
			}
			else
			{
				AkSoundEngine.PostEvent( "play_vx_" + id, t );
			}
			
			// Editor version will have no profile manager
			if( subtitleData == null || subtitleData.Count < 1 )
			{
				return;
			}
			
			// Check consistency
			if( Welmerio_ProfileManager.Instance != null )
			{
				// Player has disabled subtitles at the profile manager
				if( !Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle )
				{
					return;
				}
			}
			
			// Get the subtitle
			try
			{				
				// An unknown id produces an error text that is shown in place of the subtitle, so
				// a missing entry is visible on screen.
				if( subtitleData.ContainsKey ( id ) )
				{
					if ( Welmerio_SystemManager.Instance == null )
					{
						tempSub = language.VoiceOvers.Subtitles[subtitleData[id]].Text;
					}
					else
					{
						tempSub = Welmerio_SystemManager.Instance.LanguageDefinition.VoiceOvers.Subtitles[subtitleData[id]].Text;
					}
				}
				else
				{
					tempSub = "Error loading subtitle: " + id;
					Debug.LogError( tempSub );
				}
			}
			catch (Exception e)
			{
				tempSub = "Error loading subtitle: " + id + " " + e;
				Debug.LogError( tempSub );
			}
			
			// Subtitles are at the HelperMessages Canvas
			if( Welmerio_HelperMessage.Instance != null )
			{
				// length sets how long the canvas shows the text. tempSub is emptied after the
				// hand-off.
				Welmerio_HelperMessage.Instance.ShowSubtitle( tempSub, length );
				
				tempSub = string.Empty;
			}
		}

		public Welmerio_VoiceOver GetVoiceOverData()
		{
			return voiceOverData;
		}

		#region Code for Editor Development Mode.
		
		/// <summary>
		/// Loads EN.xml into language and builds the subtitle map. This is the path used when no
		/// SystemManager exists.
		/// </summary>
		[ExposeMethodInEditor]
		public void EditorSetup()
		{
			// Editor mode does not create profiles so use this
			language = LoadLanguageFile();
			
			SetupSubtitles();
		}

		[ExposeMethodInEditor]
		public void PlayCutScene1TheStrandDay()
		{			
			// The bank is loaded before the coroutine starts, and the coroutine unloads it after
			// its last line.
			Welmerio_WiseBankLoader.Instance.Load( Welmerio_WiseBankLoader.Banks.vx_cutscene_01 );
			
			StartCoroutine( playScene1TheStrandDay() );
		}
				
		[ExposeMethodInEditor]
		public void PlayRadioSpeaksToAlex()
		{
			Welmerio_WiseBankLoader.Instance.Load( Welmerio_WiseBankLoader.Banks.vx_ingame_01 );

			StartCoroutine( playRadioSpeaksToAlex() );
		}
		
		[ExposeMethodInEditor]
		public void PlayThePhoneCall()
		{
			Welmerio_WiseBankLoader.Instance.Load( Welmerio_WiseBankLoader.Banks.vx_ingame_03 );

			StartCoroutine( playThePhoneCall() );
		}

		[ExposeMethodInEditor]
		public void PlayOediphusTale()
		{
			Welmerio_WiseBankLoader.Instance.Load( Welmerio_WiseBankLoader.Banks.vx_ingame_05 );
			
			StartCoroutine( playOedipus() );
		}

		[ExposeMethodInEditor]
		public void PlayPinocchiosTale()
		{
			Welmerio_WiseBankLoader.Instance.Load( Welmerio_WiseBankLoader.Banks.vx_ingame_06 );
			
			StartCoroutine( playPinocchiosTale() );
		}
		
		private void setupProfileManager()
		{			
			// Creates a new GameObject carrying a fresh ProfileManager component. The log only
			// confirms that AddComponent returned it.
			GameObject gameObjectProfileManager = new GameObject();
			gameObjectProfileManager.name = "_ProfileManager";
			
			Welmerio_ProfileManager compProfileManager = gameObjectProfileManager.AddComponent<Welmerio_ProfileManager>();
			
			if( compProfileManager != null )
			{
				Debug.Log ( "Criando perfil falso pra teste" );
			}
		}
		
		public Welmerio_LanguageDefinition LoadLanguageFile()
		{
			// Try to use the RESOURCES file
			try
			{
				// Reads the built-in English file from Resources. If it is missing or does not
				// parse, the error is logged and null is returned.
				TextAsset textAsset = Resources.Load<TextAsset>( "EN" );
				string text = textAsset.text;
				XmlSerializer serializer = new XmlSerializer(typeof(Welmerio_LanguageDefinition));
				TextReader reader = new StringReader( text );			
				XmlReader xmlTextReader = XmlReader.Create(reader);
				
				Welmerio_LanguageDefinition e = (Welmerio_LanguageDefinition)serializer.Deserialize( xmlTextReader );
				
				Debug.Log( "Loading internal EN.xml" );

				return e;
			}
			catch( Exception e )
			{
				Debug.Log( "Erro ao carregar o idioma EN.xml " + e );
			}
			
			return null;
		}
		
		private void clearSubtitle()
		{
			tempSub = string.Empty;	
		}
		
		#region Cutscene 1
		
        /// <summary>
        /// Each entry waits Delay, plays with a 1 s subtitle, then waits Length. With entries
        /// (Delay 0.5, Length 3) and (Delay 1, Length 2), the second line starts 4.5 s in and the
        /// sequence ends at 6.5 s. voiceOverData must already be loaded.
        /// </summary>
        public IEnumerator playScene1TheStrandDay()
        {
			for( int i = 0 ; i < voiceOverData.CUTSCENE_1a_The_strand.Length ; i++ )
			{
				yield return new WaitForSeconds( voiceOverData.CUTSCENE_1a_The_strand[i].Delay );
				PlayVoiceOver ( voiceOverData.CUTSCENE_1a_The_strand[i].Id, null, null, 1f );
				yield return new WaitForSeconds( voiceOverData.CUTSCENE_1a_The_strand[i].Length );
			}
			
			clearSubtitle();
			
			Welmerio_WiseBankLoader.Instance.Unload( Welmerio_WiseBankLoader.Banks.vx_cutscene_01 );
		}

		#endregion
		#region Ingame Sequence
		
		/// <summary>
		/// Same timing pattern over the phone call entries, unloading vx_ingame_03 at the end.
		/// </summary>
		public IEnumerator playThePhoneCall()
		{
			for( int i = 0 ; i < voiceOverData.INGAME_3_The_phone_call.Length ; i++ )
			{
				yield return new WaitForSeconds( voiceOverData.INGAME_3_The_phone_call[i].Delay );
				PlayVoiceOver ( voiceOverData.INGAME_3_The_phone_call[i].Id, null, null, 1f );
				yield return new WaitForSeconds( voiceOverData.INGAME_3_The_phone_call[i].Length );
			}
			
			clearSubtitle();
			
			Welmerio_WiseBankLoader.Instance.Unload( Welmerio_WiseBankLoader.Banks.vx_ingame_03 );
		}
		
		/// <summary>
		/// Same timing pattern over the radio entries, unloading vx_ingame_01 at the end.
		/// </summary>
		public IEnumerator playRadioSpeaksToAlex()
		{
			for( int i = 0 ; i < voiceOverData.INGAME_1_The_radio_speaks_to_Alex.Length ; i++ )
			{
				yield return new WaitForSeconds( voiceOverData.INGAME_1_The_radio_speaks_to_Alex[i].Delay );
				PlayVoiceOver ( voiceOverData.INGAME_1_The_radio_speaks_to_Alex[i].Id, null, null, 1f );
				yield return new WaitForSeconds( voiceOverData.INGAME_1_The_radio_speaks_to_Alex[i].Length );
			}
			
			clearSubtitle();
			
			Welmerio_WiseBankLoader.Instance.Unload( Welmerio_WiseBankLoader.Banks.vx_ingame_01 );
		}
		
		/// <summary>
		/// Same timing pattern over the INGAME_5 entries, unloading vx_ingame_05 at the end.
		/// </summary>
		public IEnumerator playOedipus()
		{
			for( int i = 0 ; i < voiceOverData.INGAME_5_Nina_tells_of_Oediphus.Length ; i++ )
			{
				yield return new WaitForSeconds( voiceOverData.INGAME_5_Nina_tells_of_Oediphus[i].Delay );
				PlayVoiceOver ( voiceOverData.INGAME_5_Nina_tells_of_Oediphus[i].Id, null, null, 1f );
				yield return new WaitForSeconds( voiceOverData.INGAME_5_Nina_tells_of_Oediphus[i].Length );
			}
			
			clearSubtitle();
			
			Welmerio_WiseBankLoader.Instance.Unload( Welmerio_WiseBankLoader.Banks.vx_ingame_05 );
		}
		
		/// <summary>
		/// Same timing pattern over the INGAME_6 entries, unloading vx_ingame_06 at the end.
		/// </summary>
		public IEnumerator playPinocchiosTale()
		{
			for( int i = 0 ; i < voiceOverData.INGAME_6_Nina_tells_of_Pinocchio.Length ; i++ )
			{
				yield return new WaitForSeconds( voiceOverData.INGAME_6_Nina_tells_of_Pinocchio[i].Delay );
				PlayVoiceOver ( voiceOverData.INGAME_6_Nina_tells_of_Pinocchio[i].Id, null, null, 1f );
				yield return new WaitForSeconds( voiceOverData.INGAME_6_Nina_tells_of_Pinocchio[i].Length );
			}
			
			clearSubtitle();
			
			Welmerio_WiseBankLoader.Instance.Unload( Welmerio_WiseBankLoader.Banks.vx_ingame_06 );
		}
		
		#endregion
		
		#endregion

		/// <summary>
		/// Draws tempSub only when no HelperMessage canvas exists, centred over the whole screen in
		/// yellow.
		/// </summary>
		private void OnGUI()
		{			
			// Show subtitles if not on the subtitle canvas, to be used in editor only
			if( Welmerio_HelperMessage.Instance != null )
			{
				return;
			}
			
				GUIStyle textStyle = new GUIStyle();
				
				int width = Screen.width,
					height = Screen.height;
				
				Rect position = new Rect ( 0.0f, 0.0f, width, height );
				textStyle.alignment = TextAnchor.MiddleCenter;
				// Integer math gives 2% of the screen height; for example, 1080 * 2 / 100 = 21.
				textStyle.fontSize = ( height * 2 / 100);
				textStyle.normal.textColor = Color.yellow;
			
				GUI.Label (position, tempSub, textStyle);

		}
	}

}
