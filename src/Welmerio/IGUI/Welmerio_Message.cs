/*
 * Drives one on-screen message panel with three modes: a short message with an optional image, a
 * multi-page text view split on "[P]" markers, and an animated glyph-collected card. Each Show
 * method fills the UI, turns on the Canvas and CanvasScaler, fades the root CanvasGroup in through
 * FadeObject and sets the game state to ShowItem. Update reads Rewired player 0 while CanControll
 * is set, closing on accept (messages) or cancel (pages) and paging with a 0.25 s cooldown.
 * HideMessage fades out with canControll false; the end of that fade hides the canvas, clears
 * glyph state, fires any stored glyph callback and restores the playing or inventory state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;

using UnityEngine.UI;
using Rewired;

namespace Welmerio.IGUI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class Welmerio_Message : MonoBehaviour 
	{
		/// <summary>
		/// Set by the first instance to run Awake; later instances never replace it.
		/// </summary>
		public static Welmerio_Message	Instance;
		
		/// <summary>
		/// Turned on only at the end of a fade-in, since FadeObject's canControll defaults to true,
		/// so input is ignored while a panel is fading.
		/// </summary>
		[HideInInspector]
		public bool CanControll;
		[HideInInspector]
		public bool IsVisible;
		
		[Header("Items")]
		public CanvasGroup messageCanvas;
		public Text Message;
		public RawImage MessageImage;
		
		[Header("Glyph Collected")]
		public GameObject GlyphBG;
		public Image GlyphImage;
		public Text	GlyphName;
		public Text GlyphDescription;
		
		[Header("Page Content")]
		public CanvasGroup pageMessageCanvas;
		public Text PageMessage;
		public Text PageMessageTitle;
		public Image PageMessageImage;
		
		[Header("Page Navigator")]
		public Text PageNext;
		public Text PagePrev;
		public Text PageCounter;
		
		private CanvasGroup messageCanvasGroup;
		/// <summary>
		/// True for the whole FadeObject run; input handling and HideMessage both skip their work
		/// while it is set.
		/// </summary>
		private bool inTransition =false;
		private Welmerio_PlayerControl player;
		
		private bool showingPage;
		/// <summary>
		/// Left as an empty array when the page text has no "[P]"; the paging methods treat length
		/// 0 as a single page.
		/// </summary>
		private string[] textPageSplit;
		private int textPageCurrentIndex = 0;
		
		private Canvas cv;
		private CanvasScaler cvsc;

		private Rewired.Player	rw_Player;
		/// <summary>
		/// Debounce flag, needed because GetButton reports true on every frame a button is held.
		/// </summary>
		private bool isChangingPage = false;
		
		//Show usage after display message
		private Welmerio_Object.Id 	_usageType;
		private bool _showUsageAfterMSg = false;
		
		//Glyph Sprites
		private Sprite[] m_glyphSprites;
		
		//Glyph Callback
		private MonoBehaviour glyphCallbackObj;
		private string glyphCallbackMethod;
		
		
		private int spriteIndex = 0;
		private bool animatingSprite = false;
		/// <summary>
		/// Cached 0.03 s wait, so the glyph animation advances about 33 sprites per second.
		/// </summary>
		private WaitForSeconds frame = new WaitForSeconds(0.03f);
		
		private string lastPageOpened;
		/// <summary>
		/// One-shot flags: each voice line plays at most once per lifetime of this component.
		/// </summary>
		private bool lostMatchSfx;
		private bool sighSfx;

		void Awake()
		{
			if(Instance == null) Instance = this;
		}
		
		void Start()
		{
			// If Rewired has no players yet, rw_Player stays unset.
			if(ReInput.players != null)
			{
				rw_Player		= ReInput.players.GetPlayer(0);
			}
			
			cv = this.gameObject.GetComponent<Canvas>();
			
			cvsc = this.gameObject.GetComponent<CanvasScaler>();
			// The panel stays invisible and unscaled until a Show method re-enables both.
			cv.enabled =  false;
			cvsc.enabled = false;

			messageCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
			messageCanvas.alpha =0.0f;
			pageMessageCanvas.alpha = 0.0f;
		}
		
		void Update()
		{
			// Fetched lazily because the player object may not exist yet when Start runs.
			if(player == null)
				player = Welmerio_PlayerControl.Instance;
			
			if (player == null)
				return;
			
			if(CanControll)
			{
				//If player died close message
				if(Welmerio_PlayerControl.Instance.PStates.IsDead && !inTransition) HideMessage();

				// Accept closes plain messages and glyph cards only; pages are closed with cancel.
				if(rw_Player.GetButtonDown("UI-ACCEPT") && !showingPage && !inTransition)
				{
					CanControll =false;
					HideMessage();
				}
				
				if(rw_Player.GetButtonDown("UI-CANCEL") && showingPage && !inTransition)
				{
					CanControll =false;
					HideMessage();
				}
				
				if(showingPage){
					// While a button is held, NextContent or PrevContent runs at most once per
					// 0.25 s, so holding it turns about four pages a second.
					if(rw_Player.GetButton("UI-NEXT") || rw_Player.GetButton("UI-NEXT-SECONDARY"))
					{
						// This return leaves Update entirely, not just the branch.
						if(isChangingPage) return;
						
						isChangingPage = true;
						NextContent();
						StartCoroutine(waitToChangePage());
					}
					else if(rw_Player.GetButton("UI-PREV") || rw_Player.GetButton("UI-PREV-SECONDARY"))
					{
						if(isChangingPage) return;
						
						isChangingPage = true;
						PrevContent();
						StartCoroutine(waitToChangePage());
					}
				}
			}
		}
		
		IEnumerator waitToChangePage()
		{
			yield return new WaitForSeconds(0.25f);
			
			isChangingPage = false;
		}
		
		/// <summary>
		/// Title and text are used directly only when both are non-null; otherwise findTextMessage
		/// looks up pageId and also sets the title.
		/// </summary>
		public void ShowPageContent( string pageId, Sprite texture, string title = null, string text = null ){
			PageNext.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Forward;
			PagePrev.text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Options.Backward;
			GlyphDescription.text = string.Empty;
			GlyphName.text = string.Empty;
			GlyphImage.enabled = false;
			GlyphBG.SetActive( false );
			cv.enabled = true;
			cvsc.enabled = true;
			textPageCurrentIndex = 0;
			
			textPageSplit =null;
			textPageSplit = new string[0];
			
			IsVisible = true;
			string textPage = "NOT FOUND";
			if( title != null && text != null ){
				PageMessageTitle.text = title;
				textPage = text;
			} else {
				textPage = findTextMessage(pageId);
			}
			
			lastPageOpened = pageId;
			
			showingPage = true;
			
			pageMessageCanvas.alpha =1.0f;
			messageCanvas.alpha = 0.0f;
			// Example: "A[P]B[P]C" gives three pages, page "A" shown with counter "1 / 3".
			if(textPage.Contains("[P]")){
				textPageSplit = SplitIntoPages( textPage );
				PageMessage.text = textPageSplit[0];
			} else {
				PageMessage.text = textPage;
			}
			
			PageMessageImage.sprite = texture;
			
			// Alpha is already 1 here, so FadeObject skips its lerp loop and the page appears at
			// once; the call still runs the end-of-fade bookkeeping that sets CanControll.
			messageCanvasGroup.alpha = 1.0f;
			//Display animation PageMessageCanvas
			StartCoroutine(FadeObject(0,1, 0.3f, messageCanvasGroup, false));
			// When the text was split, this also rewrites PageMessage with page 0.
			ShowCurrentPageCounter();
			
			Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.ShowItem );
		}
		
		private string[] SplitIntoPages(string s)
		{
			string[] stringSeparators = new string[] {"[P]"};
			// StringSplitOptions.None keeps empty entries, so "A[P]" yields two pages, the second
			// empty.
			string[] arr = s.Split(stringSeparators, StringSplitOptions.None);
			
			return arr;
		}
		
		/// <summary>
		/// Clamps at the last page and plays the page-turn sound only when the index really
		/// advanced; with 3 pages at index 2, the index goes to 3, exceeds 2 and is set back to 2
		/// silently.
		/// </summary>
		public void NextContent(){
			
			int totalPages = textPageSplit.Length; 
			if(totalPages > 0 ){
				totalPages--;
				textPageCurrentIndex++; 
				if(textPageCurrentIndex > totalPages){
					textPageCurrentIndex = totalPages;
				} else {
					AkSoundEngine.PostEvent("play_sx_ui_pageturn", this.gameObject);
				}
			}
			ShowCurrentPageCounter();
		}
		
		/// <summary>
		/// Mirrors NextContent: clamps at 0 and plays the sound only on a real step back.
		/// </summary>
		public void PrevContent(){
			
			int totalPages = textPageSplit.Length;
			if(totalPages > 0 ){
				textPageCurrentIndex--; 
				if(textPageCurrentIndex < 0){
					textPageCurrentIndex = 0;
				} else {
					AkSoundEngine.PostEvent("play_sx_ui_pageturn", this.gameObject);
				}
			}
			ShowCurrentPageCounter();
		}
		
		public void ShowCurrentPageCounter(){
			if(textPageSplit.Length > 0 ){
				int displayIndex = textPageCurrentIndex +1;
				PageCounter.text = displayIndex.ToString() + " / " + textPageSplit.Length; 
				PageMessage.text = textPageSplit[textPageCurrentIndex];
			} else {
				PageCounter.text = "1 / 1"; 
			}
		}
		
		
		/// <summary>
		/// Falls back to "NOT FOUND" / "MSG_NOT_FOUND" when the manager, page list or a page with
		/// this Id is absent.
		/// </summary>
		private string findTextMessage(string mId){
			PageMessageTitle.text = "NOT FOUND";
			string returnText = "MSG_NOT_FOUND";
			if( Welmerio_SystemManager.Instance != null )
				if( Welmerio_SystemManager.Instance.LanguageDefinition.IPages != null )
					if( Welmerio_SystemManager.Instance.LanguageDefinition.IPages.Pages != null ){
				
					Welmerio_Text item = Welmerio_SystemManager.Instance.LanguageDefinition.IPages.Pages.Where(page => page.Id == mId).SingleOrDefault();
					if(item != null ){
							PageMessageTitle.text = item.Title;
							returnText = item.Text;
						}
				}
			
			return returnText;
		}
		
		/// <summary>
		/// When showUsage is set, type picks which helper prompt appears 1.5 s after the message
		/// closes; the default type is OldGodsAmulet.
		/// </summary>
		public void ShowMessage(string message, Texture texture, bool showUsage = false, Welmerio_Object.Id type = Welmerio_Object.Id.OldGodsAmulet)
		{
			GlyphDescription.text = string.Empty;
			GlyphName.text = string.Empty;
			GlyphImage.enabled = false;
			GlyphBG.SetActive( false );
			_showUsageAfterMSg = showUsage;
			_usageType = type;
			
			cv.enabled = true;
			cvsc.enabled = true;
			
			IsVisible = true;
			showingPage = false;
			
			pageMessageCanvas.alpha = 0.0f;
			messageCanvas.alpha =1.0f;
			Message.text = message;
			
			if(texture == null)
			{
				MessageImage.enabled = false;
			}
			else
			{
				MessageImage.enabled = true;
				MessageImage.texture = texture;
			}
			
			// Fades from the current alpha path 0 to 1 over 0.3 s; input is enabled when it
			// finishes.
			StartCoroutine(FadeObject(0,1, 0.3f, messageCanvasGroup));
			
			Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.ShowItem );
		}
		
		/// <summary>
		/// The sprite frames are loaded from Resources under "Glyphs/" plus the enum name of id.
		/// The callback is stored only when both obj and callback are given; otherwise any earlier
		/// stored pair is left in place.
		/// </summary>
		public void ShowGlyphCollected(Glyphs id, string glyph, string description, Sprite sprite, MonoBehaviour obj = null, string callback =null)
		{
			showingPage = false;
			Message.text = string.Empty;
			
			MessageImage.enabled = false;
			messageCanvas.alpha =0.0f;
			pageMessageCanvas.alpha =0.0f;
			
			GlyphDescription.text = description;
			GlyphName.text = glyph;
			
			GlyphImage.enabled = true;
			GlyphImage.sprite = sprite;
			GlyphBG.SetActive( true );
			
			cv.enabled = true;
			cvsc.enabled = true;

			spriteIndex = 0;
			animatingSprite = true;
			m_glyphSprites = Resources.LoadAll<Sprite>("Glyphs/" + id.ToString());
			StartCoroutine(animateGlyphSprite());
			
			IsVisible = true;
			StartCoroutine(FadeObject(0,1, 0.3f, messageCanvasGroup));
			
			Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.ShowItem );
			
			if(obj!= null && callback!= null){
				glyphCallbackObj = obj;
				glyphCallbackMethod = callback;
			}
			
			
		}
		
		/// <summary>
		/// Loops until animatingSprite is cleared at the end of a fade-out, wrapping to the first
		/// sprite; with 4 sprites, index 3 becomes 4, which exceeds 3, so it resets to 0.
		/// </summary>
		IEnumerator animateGlyphSprite() {
			while(animatingSprite){
				if(m_glyphSprites != null && spriteIndex < m_glyphSprites.Length){
					GlyphImage.sprite = m_glyphSprites[spriteIndex];
				}
                yield return frame;
                spriteIndex += 1;
                if (animatingSprite && spriteIndex > m_glyphSprites.Length - 1)
                    spriteIndex = 0;
            }	
			m_glyphSprites = null;
        }
		
		/// <summary>
		/// Clicks close messages and glyph cards but never a page view.
		/// </summary>
		public void HideMessageFromClick()
		{
			if(!showingPage)  HideMessage();
		}
		
		/// <summary>
		/// CanControll is cleared first so Update stops reacting even when a running fade makes the
		/// rest of the call do nothing. Closing a non-page panel schedules a health slot after 1.4
		/// s and plays the confirm sound.
		/// </summary>
		public void HideMessage()
		{
			CanControll =false;
			if(!inTransition) 
			{
				if(!showingPage) StartCoroutine(waitAndCheckCompletedOrb());
				
				if(!showingPage) AkSoundEngine.PostEvent( "play_sx_ui_confirm_item_pickup", this.gameObject );
				
				// Page "17" triggers a one-time voice line with a 3 s subtitle; pages "12", "13"
				// and "16" share one sigh below.
				if(!lostMatchSfx && lastPageOpened == "17"){
					lostMatchSfx = true;
					lastPageOpened = string.Empty;
					AkSoundEngine.PostEvent("play_vx_0000042496", Welmerio_PlayerControl.Instance.gameObject);
					string loadedNotes = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.vx_alex_0000042496;
					Welmerio_HelperMessage.Instance.ShowSubtitle(loadedNotes, 3);
				}
				
				if(!sighSfx){
					if(lastPageOpened == "12" || lastPageOpened == "13" || lastPageOpened == "16"){
						sighSfx = true;
						lastPageOpened = string.Empty;
						AkSoundEngine.PostEvent("play_vx_alex_wild_sigh", Welmerio_PlayerControl.Instance.gameObject);
					}
				}
				
				// DisableAfter true with canControll false makes the end of this fade hide the
				// canvas and restore the game state.
				StartCoroutine(FadeObject(1,0, 0.2f, messageCanvasGroup, true, false));
			}
		}
		
		/// <summary>
		/// i runs from 0 to 1 in steps of Time.deltaTime / length; with length 0.3 at 60 fps each
		/// step is about 0.056, so the fade takes about 18 frames. The loop is skipped when alpha
		/// already equals end.
		/// </summary>
		IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false, bool canControll = true)
		{
			inTransition = true;
			
			// Reactivates the group when an earlier fade-out left it non-interactable.
			if(!obj.gameObject.activeSelf || !obj.interactable)
			{
				obj.gameObject.SetActive(true);
				obj.interactable = true;
				obj.blocksRaycasts = true;
			}
			
			if(Welmerio_Inventory.Instance.IsVisible)
				Welmerio_Inventory.Instance.HidePage();
			
			if(obj.alpha != end){
				for(var i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length)) {
					obj.alpha = Mathf.Lerp(start, end, i);
					yield return new WaitForEndOfFrame();
				}
			}
			
			obj.alpha = end;
			
			// Fade-ins reassert ShowItem; fade-outs stop the glyph animation and invoke the stored
			// callback with zero delay, then clear it so it fires once.
			if(end > 0.0f) {
				Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.ShowItem );
			} else {
				GlyphDescription.text = string.Empty;
				GlyphName.text = string.Empty;
				GlyphImage.enabled = false;
				GlyphBG.SetActive( false );
				animatingSprite = false;
				if(glyphCallbackObj != null && glyphCallbackMethod != null){
					glyphCallbackObj.Invoke(glyphCallbackMethod, 0f);
					glyphCallbackObj = null;
					glyphCallbackMethod = null;
				}
			}
			
			if(DisableAfter)
			{
				obj.interactable = false;
				obj.blocksRaycasts = false;
				GlyphDescription.text = string.Empty;
				GlyphName.text = string.Empty;
				GlyphImage.enabled = false;
				GlyphBG.SetActive( false );			
			}
			
			inTransition = false;
			CanControll = canControll;
			
			// Only fade-outs reach this, and only after Update has found the player.
			if(player != null && !canControll){
				IsVisible = false;
				cv.enabled = false;
				cvsc.enabled = false;

				// If the inventory is still open, control returns to it instead of to play.
				if(!Welmerio_Inventory.Instance.IsVisible){
					Welmerio_SystemStates.Instance.SetPlayingState();

					if(_showUsageAfterMSg){
						_showUsageAfterMSg = false;
						// This wait runs after inTransition and CanControll are already reset, so
						// the prompt can appear while another panel is open.
						yield return new WaitForSeconds(1.5f);
						switch(_usageType){
							case Welmerio_Object.Id.OldGodsAmulet:
								Welmerio_HelperMessage.Instance.ShowAmulet(15);
								break;
							case Welmerio_Object.Id.Flashlight:
								Welmerio_HelperMessage.Instance.ShowFlashLight(15);
								break;
							case Welmerio_Object.Id.Backpack:
								Welmerio_HelperMessage.Instance.ShowInventory(15);
								break;
						}
					}
				}
				else
				{
					Welmerio_SystemStates.Instance.SetState( Welmerio_SystemStates.GameState.Inventory );
					Welmerio_Inventory.Instance.SelectLastItemDelayed();

				}

			}
		}

		/// <summary>
		/// Waits 1.4 s after a non-page panel closes, then adds a health slot to the player.
		/// </summary>
		IEnumerator waitAndCheckCompletedOrb()
		{
			yield return new WaitForSeconds(1.4f);
			
			player.PActions.AddNewHealthSlot();
		}

		
	}
}
