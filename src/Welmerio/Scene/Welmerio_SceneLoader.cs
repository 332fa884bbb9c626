/*
 * Persistent singleton that switches scenes and manages audio banks around each switch. Each named
 * method calls LoadScene with one scene value. LoadScene loads the player bank, records the
 * previous and new scene in Welmerio_SystemStates, then starts loadAsync. That coroutine stops
 * sounds and unloads scene banks, shows a loading screen, loads the target scene's banks, loads
 * the scene while reporting progress, frees unused assets, and finally passes obj and callBack to
 * Welmerio_SceneStarter.StartScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.Puzzles;
using Welmerio.VoiceOver;
using Welmerio.Interaction;

namespace Welmerio.Scene
{
	public class Welmerio_SceneLoader : MonoBehaviour
	{		
		public static Welmerio_SceneLoader Instance;
		/// <summary>
		/// Both waits are created once and reused on every load.
		/// </summary>
		WaitForEndOfFrame frame = new WaitForEndOfFrame();
		WaitForSeconds sec = new WaitForSeconds(1.0f);
		
		void Awake()
		{
			// A duplicate removes only its own component, not its GameObject, and Instance keeps
			// pointing at the first loader.
			if(Instance != null)
			{
				Destroy(this);
				return;
			}
			
			Instance = this;
			DontDestroyOnLoad(gameObject);
		
		}
		
		/////////////////////MENU LOAD
		public void MainMenu(MonoBehaviour obj=null, string callBack = null)
		{
			// The menu gets its banks and UI state before the load begins; loadAsync then calls
			// loadSoundBank again for the same scene.
			loadSoundBank(Welmerio_SystemStates.Scenes.A_Menu);
			LoadScene(Welmerio_SystemStates.Scenes.A_Menu, obj, callBack);
		}		
		
		public void NewGame (MonoBehaviour obj = null, string callBack = null)
		{
			// B_TheStrand has no case in loadSoundBank, so a new game starts with scene banks
			// unloaded and none loaded in their place.
			Welmerio_WiseBankLoader.Instance.UnloadAllScenes();
			LoadScene (Welmerio_SystemStates.Scenes.B_TheStrand, obj, callBack);
		}
		

		public void House(MonoBehaviour obj = null, string callBack = null)
		{		
			LoadScene(Welmerio_SystemStates.Scenes.D_House, obj, callBack);
		}

		public void XmasHouse(MonoBehaviour obj = null, string callBack = null)
		{		
			LoadScene(Welmerio_SystemStates.Scenes.D_House_Xmas, obj, callBack);
		}

		public void Backyard(MonoBehaviour obj = null, string callBack = null)
		{		
			LoadScene(Welmerio_SystemStates.Scenes.E_Backyard, obj, callBack);			
		}

		public void Forest(MonoBehaviour obj = null, string callBack = null)
		{		
			LoadScene(Welmerio_SystemStates.Scenes.F_Forest, obj, callBack);
		}

		public void Subterrain(MonoBehaviour obj = null, string callBack = null)
		{				
			LoadScene(Welmerio_SystemStates.Scenes.G_Subterrain, obj, callBack);
		}

		public void FinalBattle(MonoBehaviour obj = null, string callBack = null)
		{
			LoadScene(Welmerio_SystemStates.Scenes.H_FinalBattle, obj, callBack);
		}

		public void Credits(MonoBehaviour obj = null, string callBack = null)
		{
			LoadScene(Welmerio_SystemStates.Scenes.O_Credits, obj, callBack);
		}

		public void LoadScene(Welmerio_SystemStates.Scenes SceneName, MonoBehaviour obj = null, string callBack = null)
		{							
			Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.player);

			// LastScene must be copied before CurrentScene is overwritten, or both would hold the
			// new scene.
			Welmerio_SystemStates.Instance.LastScene = Welmerio_SystemStates.Instance.CurrentScene;
			Welmerio_SystemStates.Instance.CurrentScene = SceneName;

			StartCoroutine(loadAsync(SceneName, obj, callBack));
		}

		IEnumerator loadAsync(Welmerio_SystemStates.Scenes SceneEnum, MonoBehaviour obj = null, string callBack = null)
		{			
			unloadSoundBank(SceneEnum);

			// The enum member's name is the scene name passed to SceneManager, so member names
			// must match scene names in the build.
			string scene = global::System.Enum.GetName(typeof(Welmerio_SystemStates.Scenes), SceneEnum);
			// These five scenes show a black screen with only the loading icon; every other scene
			// shows loading tips.
			if (scene == "A_Menu" || scene == "O_Credits" || scene == "B_TheStrand" || scene == "C_RainHammersGlass" || scene == "I_FinalCutscene")
			{
				if (Welmerio_Loading.Instance != null)
					Welmerio_Loading.Instance.ShowLoadingIconOnly ();
				if (Welmerio_Loading.Instance != null)
					Welmerio_Loading.Instance.ShowBlackLoading ();
			} else
			{
				if(Welmerio_Loading.Instance != null)
					Welmerio_Loading.Instance.ShowLoadingTips();
			}
			
			if(Welmerio_Loading.Instance != null)
				Welmerio_Loading.Instance.SetProgress(0);

			// The loading screen stays up for one second, with sounds already stopped, before
			// banks and the scene start to load.
			yield return sec;
			
			// LOAD the WISE BANK for this scene
			loadSoundBank(SceneEnum);			

			// LOAD the SceneManager			
			AsyncOperation operation = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Single);
			
			operation.allowSceneActivation = true;
			operation.priority = 10;
			
			while (!operation.isDone)
			{				
				yield return null;
				// Progress from 0 to 1 is scaled to a percentage and truncated; for example, 0.456
				// becomes 45. A value of 0 is skipped because SetProgress(0) was already sent
				// above.
				float prog = (operation.progress * 100);
				
                if (prog > 0)
                {
                    int prog2 = (int)prog;
                    if (Welmerio_Loading.Instance != null)
                        Welmerio_Loading.Instance.SetProgress(prog2);
					
				}
			}
			
			yield return frame;

			// Once the new scene is in place, unused assets are released and a full garbage
			// collection runs. A frame passes on each side of this step before the scene is
			// started.
			AsyncOperation unloader = Resources.UnloadUnusedAssets (); 
			while (!unloader.isDone) 
			{
				yield return null;
			}

			global::System.GC.Collect ();
			global::System.GC.WaitForPendingFinalizers ();

			yield return frame;

			// obj and callBack come unchanged from the public load method that began this chain.
			Welmerio_SceneStarter.Instance.StartScene(obj, callBack);
		}
		/////////////////////END MENU LOAD		

		private void unloadSoundBank (Welmerio_SystemStates.Scenes s)
		{
			// stop all sounds if universal is loaded...
			if (Welmerio_WiseBankLoader.Instance.IsBankLoaded (Welmerio_WiseBankLoader.Banks.universal)) {
				// Stop events are posted only while the universal bank is loaded. Each one has its
				// own catch, so a failure in one still lets the others post, and exceptions are
				// discarded.
				try
				{
					AkSoundEngine.PostEvent("stop_all_sound", gameObject);
				}
				catch {}
				try
				{
					AkSoundEngine.PostEvent("stop_all_sound_gameobject", gameObject);
				}
				catch {}
				try
				{
					AkSoundEngine.PostEvent("stop_all_amb", gameObject);
				}
				catch {}
			}
			// unload all scenes...
			Welmerio_WiseBankLoader.Instance.UnloadAllScenes ();
		}
		
		private void loadSoundBank (Welmerio_SystemStates.Scenes s)
		{
			// Game scenes turn the in-game UI on and load their own bank, with the Christmas house
			// reusing the house bank. The menu turns the UI off and loads four shared banks. The
			// final cutscene and credits only turn the UI off. Scenes with no case, such as
			// B_TheStrand, change neither UI nor banks.
			switch (s) {
		
			case Welmerio_SystemStates.Scenes.A_Menu :
				Welmerio_SystemManager.Instance.EnableIngameUI (false);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.UI);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.music);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.universal);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.mainmenu);
				break;
			case Welmerio_SystemStates.Scenes.D_House :
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.house);
				break;
			case Welmerio_SystemStates.Scenes.E_Backyard :
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.backyard);
				break;
			case Welmerio_SystemStates.Scenes.F_Forest :
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.forest);
				break;
			case Welmerio_SystemStates.Scenes.G_Subterrain :
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.subterrain);
				break;
			case Welmerio_SystemStates.Scenes.D_House_Xmas:
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.house);
				break;
			case Welmerio_SystemStates.Scenes.H_FinalBattle:
				Welmerio_SystemManager.Instance.EnableIngameUI (true);
				Welmerio_WiseBankLoader.Instance.Load (Welmerio_WiseBankLoader.Banks.finalbattle);
				break;
			case Welmerio_SystemStates.Scenes.I_FinalCutscene :
				Welmerio_SystemManager.Instance.EnableIngameUI (false);
				break;
			case Welmerio_SystemStates.Scenes.O_Credits :
				Welmerio_SystemManager.Instance.EnableIngameUI (false);
				break;
			}				
		}
	}
}
