/*
 * Moves one collectible glyph through three states: waiting while hidden, visible once
 * PresentGlyph reveals it, and unlocked once Unlock runs. Revealing it, or a change to the
 * matching location, turns on the effects root and starts the one-shot emission fade in Update,
 * which reads IntensityOvertime. The trigger callbacks tell the player's actions which glyph is in
 * reach and whether it can be collected now. Unlock starts explodeGlyph, a timed sequence that
 * plays effects, records the glyph in the profile and shows the collected message. Either that
 * sequence or the public method it names to the message display destroys the object.
 */
using UnityEngine;
using System.Collections;
using Welmerio.System;
using Welmerio.Interaction;
using Welmerio.Scene;
using Welmerio.Player;
using Welmerio.AI;
using Welmerio.IGUI;

namespace Welmerio.Mistic
{
	public class Welmerio_Glyph_Unlocker : MonoBehaviour
	{
		/// <summary>
		/// ChargeTime and DestroyTime are the two waits in explodeGlyph, before the shockwave and
		/// before the effects root is hidden.
		/// </summary>
		public float ChargeTime = 1f;
		public float DestroyTime = 0.6f;
		public float Duration = 1f;
		
		/// <summary>
		/// The emission fade samples this curve from 0 to 1 over Duration. The default curve rises
		/// from 0 to full at the midpoint and falls back to 0, so the glyph ends unlit.
		/// </summary>
		public AnimationCurve IntensityOvertime = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		
		[Header("* Location condition *")]
		public Welmerio_SystemStates.Location PlayerLocatedAt;
		
		[Header("Glyph Reward")]
		public Glyphs GlyphID;

		[Header("Obj Info")]
		public Welmerio_ObjectInformation ObjInfo;
		
		
		[Space]
		public UGlyphStatus UGStatus;
		
		public int GlyphSSBId;
		public Texture2D GlyphTexture;
		
		[Header("Objects")]
		public GameObject SFXRoot;
		public Renderer GlyphSSBRenderer;
		public Material GlyphMoveMaterial;
		
		[Header("Glyph Explosion")]
		public GameObject LoadPowerVFX;
		public GameObject ShockwaveVFX;
		
		[Header("Player")]
		public Transform PlayerPosition;
		public Transform PlayerHandPosition;
		
		[Header("Glyph Emission")]
		public Color EmissionColor;
		
		[Header("Thebes")]
		public GameObject ThebesGO;
		
		[Header("Portals")]
		public Welmerio_ScenePortal[] Portals;
		
		[Header("Death Plant")]
		public Welmerio_MisticDeathPlant DeathPlant;
		
		[Header("Mono Scripts")]
		public MonoBehaviour[] DisableMonoScripts;
		
		
		private Transform _currentTransform;
		
		float time;
		/// <summary>
		/// True while the emission fade in Update is running. It is set by PresentGlyph and
		/// LocationChanged, and cleared once time reaches Duration.
		/// </summary>
		bool evaluating = false;
		
		float currIntensity;
		Color finalColor;
		ProceduralMaterial substance;
		
		float startIntensity = 1f;
		
		Welmerio_PlayerControl player;
		
		/// <summary>
		/// The last location seen by Update, so LocationChanged runs once per change rather than
		/// every frame.
		/// </summary>
		Welmerio_SystemStates.Location lastLocation;
		
		public enum UGlyphStatus { Waiting, Visible, Unlocked }

		private void Awake () 
		{
			// Emission on the renderer's procedural material is enabled up front so the later
			// SetColor calls show. The effects stay hidden until the glyph is revealed.
			substance = GlyphSSBRenderer.sharedMaterial as ProceduralMaterial;
			if(substance != null)
				substance.EnableKeyword("_EMISSION");
			
			SFXRoot.SetActive(false);
		}
		
		private void Start () 
		{
			_currentTransform = transform;
			StartCoroutine(lazyStart());
		}

		private IEnumerator lazyStart()
		{
			// Until this delay ends, player is null and every trigger callback returns early. A
			// glyph that the profile already holds removes itself and its info object.
			yield return new WaitForSeconds(1f);
			
			player = Welmerio_PlayerControl.Instance;
			
			if(Welmerio_ProfileManager.Instance != null && 
				Welmerio_ProfileManager.Instance.HasGlyph(GlyphID))
			{
				if(ObjInfo != null)
					Destroy(ObjInfo.gameObject);
				
				Destroy(gameObject, 0.1f);
			}
		}



		private void Update()
		{
			// PlayerLocatedAt of None means no location condition. Otherwise the effects restart each
			// time the current location changes to the one this glyph needs.
			if(UGStatus == UGlyphStatus.Visible && PlayerLocatedAt != Welmerio_SystemStates.Location.None && lastLocation != Welmerio_SystemStates.Instance.CurrentLocation)
			{
				lastLocation = Welmerio_SystemStates.Instance.CurrentLocation;
				LocationChanged();
			}
			
			if(evaluating)
			{
				// time is clamped to Duration, and evaluating is cleared on the frame it
				// overshoots. The block below still runs once more at t = 1, so the last colour
				// comes from the curve's end value.
				if (time < Duration)
				{
					time += Time.deltaTime;
					if (time > Duration) 
					{
						time = Duration;
						evaluating = false;
					}
				}
				
				if (time <= Duration) 
				{
					float tTime = time/Duration;
					currIntensity = startIntensity * IntensityOvertime.Evaluate(tTime);
					
					// With Duration 1 and time 0.5, tTime is 0.5, the default curve gives 1 and
					// the intensity is 1. LinearToGammaSpace(1) is 1, so the full EmissionColor is
					// applied.
					finalColor = EmissionColor * Mathf.LinearToGammaSpace(currIntensity);
					substance.SetColor("_EmissionColor", finalColor);
				}
			}
		}

		public void LocationChanged()
		{
			// This repeats the visual setup of PresentGlyph: it picks the substance output by
			// GlyphSSBId, rebuilds its textures, sets the moving texture and starts the fade. It
			// does not change UGStatus.
			if(PlayerLocatedAt == Welmerio_SystemStates.Instance.CurrentLocation)
			{
				substance = GlyphSSBRenderer.sharedMaterial as ProceduralMaterial;
				if(substance != null)
				{
					substance.SetProceduralFloat("Input Selection", GlyphSSBId);
					substance.RebuildTextures();
				}
				
				GlyphMoveMaterial.mainTexture = GlyphTexture;
				
				SFXRoot.SetActive(true);
				evaluating = true;
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if(player == null) 
				return;

			if (col.tag == "Player")
			{
				// Both Enter and Stay register this glyph with the player's actions and re-check
				// each physics step whether it can be collected, because facing and interact state
				// change while the player stands inside.
				player.PActions.SetUnlockGlyph(this);
				setCanStart();
			}
		}

		private void OnTriggerStay(Collider col)
		{
			if(player == null) 
				return;

			if (col.tag == "Player")
			{
				player.PActions.SetUnlockGlyph(this);
				setCanStart();
			}
		}

		private void OnTriggerExit(Collider col)
		{
			if(player == null) 
				return;
	
			if (col.tag == "Player")
			{
				// Leaving the trigger clears the registration and the collect flag only after one
				// second.
				Invoke("cancelDelayed", 1);
			}
		}

		private void cancelDelayed()
		{
			player.PActions.SetUnlockGlyph(null);
			player.PStates.CanUnlockGlyph = false;
		}

		private void setCanStart()
		{
			// Collecting is allowed only when the glyph is visible, the player can interact and
			// the player is facing this object. Otherwise the flag is cleared.
			if(UGStatus == UGlyphStatus.Visible && 
				player.PActions.CanInteract() &&
				player.IsPlayerFacingObject(_currentTransform))
			{
				player.PStates.CanUnlockGlyph = true;
			}

			else player.PStates.CanUnlockGlyph = false;
		}

		[ExposeMethodInEditor()]
		public void PresentGlyph()
		{
			// Revealing works only once, from Waiting, and never for a glyph the profile already
			// holds.
			if(UGStatus != UGlyphStatus.Waiting)
				return;

			if (Welmerio_ProfileManager.Instance.HasGlyph(GlyphID)) 
				return;
            
			//SFX
			AkSoundEngine.PostEvent("play_sx_env_glyph_new_appear", gameObject);

			UGStatus = UGlyphStatus.Visible;

			substance = GlyphSSBRenderer.sharedMaterial as ProceduralMaterial;
			if(substance != null)
			{
				substance.SetProceduralFloat("Input Selection", GlyphSSBId);
				substance.RebuildTextures();
			}

			GlyphMoveMaterial.mainTexture = GlyphTexture;
            
			SFXRoot.SetActive(true);
			evaluating = true;
            
			if(ObjInfo != null)
				Destroy(ObjInfo.gameObject);
			
			//SFX
			AkSoundEngine.PostEvent("play_sx_env_aura", gameObject);
			AkSoundEngine.PostEvent("play_mx_universal_sti_new_glyph_appear", gameObject);
			
			// The listed scripts stay disabled while the glyph is visible. Unlock enables them
			// again.
			if(DisableMonoScripts != null && DisableMonoScripts.Length > 0)
			{
				for(int i = 0; i < DisableMonoScripts.Length; i++)
					DisableMonoScripts[i].enabled = false;
			}
		}

		[ExposeMethodInEditor()]
		public void Unlock()
		{
			if(UGStatus == UGlyphStatus.Visible)
			{
				if(player != null)
					player.PStates.CanUnlockGlyph = false;
				
				// The status changes before the sequence starts, so a second Unlock call does
				// nothing.
				UGStatus = UGlyphStatus.Unlocked;
				
				StartCoroutine(explodeGlyph());
				
				//SFX
				AkSoundEngine.PostEvent("play_mx_universal_sti_new_glyph_collect", gameObject);
				AkSoundEngine.PostEvent("play_sx_int_glyph_new_collect", gameObject);
				
				AkSoundEngine.PostEvent("stop_sx_env_aura", gameObject);
				AkSoundEngine.PostEvent("stop_mx_universal_sti_new_glyph_appear", gameObject);
				
				if(DisableMonoScripts != null && DisableMonoScripts.Length > 0)
				{
					for(int i = 0; i < DisableMonoScripts.Length; i++)
						DisableMonoScripts[i].enabled = true;
				}
			}
		}
		
		private IEnumerator explodeGlyph()
		{
			// With the defaults, FinishUnlockGlyph is called 1 + 0.6 + 0.3 = 1.9 s after Unlock,
			// the profile records the glyph at 3.9 s and the message appears at 4.9 s.
			LoadPowerVFX.SetActive(true);
			
			yield return new WaitForSeconds(ChargeTime);
			
			ShockwaveVFX.SetActive(true);
			
			yield return new WaitForSeconds(DestroyTime);
			
			SFXRoot.SetActive(false);
			
			yield return new WaitForSeconds(0.3f);
			
			if(player != null)
				player.PActions.FinishUnlockGlyph();
			
			//Player
			yield return new WaitForSeconds(2f);
			
			if(Welmerio_ProfileManager.Instance != null)
				Welmerio_ProfileManager.Instance.UnlockGlyph(GlyphID);
				
			//Easter Eggs
			if(GlyphID == Glyphs.Rebirth)
			{
				// For Rebirth, the amulet also switches to this glyph.
				Welmerio_PlayerControl.Instance.PAmulet.ChangeGlyph(GlyphID);
			}
			
			yield return new WaitForSeconds(1f);
			
			//Display Name
			int glyphIndex = (int)GlyphID;
			
			// shouldDestroy is cleared for Sun and Moon because the methods named for them destroy
			// the object themselves.
			string name = string.Empty;
			string desc = string.Empty;
			bool shouldDestroy = true;
			
			// The name and description are indexed by the glyph's enum value, so the language
			// arrays need an entry at that index. If there is no language data, both stay empty.
			if(Welmerio_SystemManager.Instance != null && 
				Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names != null &&
				Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs != null &&
				Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs.Length > 0)
			{
				name = Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs[glyphIndex].Title;
				desc = Welmerio_SystemManager.Instance.LanguageDefinition.Glyph_Names.Glyphs[glyphIndex].Text;
			}
			
			Sprite s = Welmerio_PlayerControl.Instance.PAmulet.GetGlyphSprite(GlyphID);
			
			// Sun and Moon name fixed methods of this object. Otherwise a set ThebesGO names
			// ActivateThebes, and with no ThebesGO no method is named and the object is destroyed
			// below.
			if(GlyphID == Glyphs.Sun)
			{
				shouldDestroy = false;
				Welmerio_Message.Instance.ShowGlyphCollected(GlyphID, name, desc, s, this, "TheHouseBackonsTip");
			}
			
			else if(GlyphID == Glyphs.Moon)
			{
				shouldDestroy = false;
				Welmerio_Message.Instance.ShowGlyphCollected(GlyphID, name, desc, s, this, "LoadXmas");
			}
			
			else if(ThebesGO == null)
				Welmerio_Message.Instance.ShowGlyphCollected(GlyphID, name, desc, s, null, null);
			
			else Welmerio_Message.Instance.ShowGlyphCollected(GlyphID, name, desc, s, this, "ActivateThebes");
			
			//Life
			if(GlyphID == Glyphs.Life && Welmerio_BlueFairyInstantiator.Instance != null)
				Welmerio_BlueFairyInstantiator.Instance.FirstRespawn();


			//Music
			AkSoundEngine.PostEvent("stop_mx_universal_sti_new_glyph_collect", this.gameObject);

			if(ThebesGO == null && shouldDestroy)
				Destroy(this.gameObject, 0.1f);

			// Collecting Rebirth unlocks the ALL_GLYPHS achievement.
			if(GlyphID == Glyphs.Rebirth && Welmerio_Achievements.Instance != null)
			{
				Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.ALL_GLYPHS);
			}
			
			//Tip
			if(!Welmerio_ProfileManager.Instance.VisualizedGuide("GlyphsTip"))
			{
				// The general glyph tip is shown for 15 seconds only the first time, then it is
				// marked as seen in the profile.
				string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.GlyphsTip;
				Welmerio_HelperMessage.Instance.ShowTipText(msg, 15f);
				Welmerio_ProfileManager.Instance.VisualizeGuide("GlyphsTip");
			}
		}
		
		/// <summary>
		/// After the Sun glyph, this shows its tip for 15 seconds and removes the object.
		/// </summary>
		public void TheHouseBackonsTip()
		{
			//Show
			string msg = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.HouseBeckons;
			Welmerio_HelperMessage.Instance.ShowTipText(msg, 15f);
			Destroy(gameObject, 0.1f);
		}
		
		public void LoadXmas()
		{
			// Without every glyph collected, the object is only removed. Otherwise, collected
			// batteries that are not in the inventory are put back before the scene load.
			if(!Welmerio_ProfileManager.Instance.HasAllGlyphs())
			{
				Destroy(gameObject, 0.1f);
				return;
			}
			
			if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.BatteryCharger) && 
				!Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger))
				Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, true);
				
			if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Battery) && 
				!Welmerio_ProfileManager.Instance.IsObjectAtInventory(Welmerio_Object.Id.Battery))
				Welmerio_ProfileManager.Instance.SetObjectInventory(Welmerio_Object.Id.Battery, true);
			
			Welmerio_SceneLoader.Instance.XmasHouse(null, null);
			
			Destroy(gameObject, 0.1f);
		}
		
		public void ActivateThebes()
		{
			// Spawning Thebes blocks every listed portal and hides the death plant unless it is
			// already unlocked. Portals must be assigned when ThebesGO is set.
			if(ThebesGO != null)
			{
				ThebesGO.SetActive(true);
				for(int i = 0; i < Portals.Length; i++)
					Portals[i].CanLoadScene = false;
				
				if(DeathPlant != null && !DeathPlant.IsUnlocked)
					DeathPlant.gameObject.SetActive(false);
			}
			
			Destroy(gameObject, 0.1f);
			
			AkSoundEngine.PostEvent("play_mx_backyard_amb_thebes_fight", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
		}
}
}
