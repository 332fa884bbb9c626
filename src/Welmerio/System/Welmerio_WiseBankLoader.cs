/*
 * Tracks which sound banks are loaded and loads or unloads them through AkBankManager, with one
 * Group entry per Banks value. Awake builds Group so that each entry's position equals its enum
 * value. Load, Unload and the unload-all methods use that number as the index, while IsBankLoaded
 * instead searches by Bank. proccessBank checks and flips each entry's Loaded flag, so repeated
 * loads or unloads do nothing. In dev mode, Start schedules the common banks plus one for the
 * current scene.
 */
using System;
using UnityEngine;

namespace Welmerio.System
{

	/// <summary>
	/// One row of Group: which bank it is, and whether this loader has it marked as loaded.
	/// </summary>
	[Serializable]
	public class SoundBankItem
    {
		public Welmerio_WiseBankLoader.Banks 	Bank;
		public bool 	Loaded;
	}
	
	public class Welmerio_WiseBankLoader : MonoBehaviour
	{
		public static Welmerio_WiseBankLoader Instance;
		
		/// <summary>
		/// The explicit numbers fill 0 to 37 with no gap or repeat (npc_mannequin is 7, forest 27,
		/// subterrain 28). The values sorted by number therefore line up with Group indexes 0 to
		/// 37.
		/// </summary>
		public enum Banks { UI, universal, mainmenu, music, player, house, backyard, forest = 27, subterrain = 28, vx_cutscene_01 = 8, vx_cutscene_02 = 9, vx_cutscene_03 = 10, vx_cutscene_04 = 11, vx_cutscene_05 = 12, vx_cutscene_06 = 13, vx_cutscene_07 = 14, vx_cutscene_08 = 15, vx_cutscene_09 = 16, vx_ingame_01 = 17, vx_ingame_02 = 18, vx_ingame_03 = 19, vx_ingame_04 = 20, vx_ingame_05 = 21, vx_ingame_06 = 22, vx_ingame_07 = 23, vx_ingame_08 = 24, vx_ingame_09 = 25, vx_ingame_10 = 26, npc_mannequin = 7, npc_bluefairy = 33, npc_burningcrimson = 32, npc_thebes = 29, npc_tellurian = 30, npc_moonchild = 31, finalbattle = 34, thestrand = 35, rainhammersglass = 36, epilogue = 37 }
		
		[SerializeField]
		public SoundBankItem[] 	Group;
				
		private void Awake()
		{
			if( Instance != null )
			{
				DestroyImmediate( this );
				return;
			}
			Instance = this;
			DontDestroyOnLoad( this );
			
			setSoundBanks();
		}
				
		private void Start()
		{
			// Invoke runs the dev loading 0.1 s later, so the scene checks read CurrentScene as it
			// stands at that moment.
			if( Welmerio_SystemManager.Instance.DEV_MODE )
			{
				Invoke( "loadDevSoundBanks", 0.1f );
			}
		}
		
		private void loadDevSoundBanks()
		{
			Load( Banks.UI );
			Load( Banks.player );
			Load( Banks.universal );
			
			// Load current environment
			if( Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House )
			{
				Load( Banks.house );
			}
			if( Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.E_Backyard )
			{
				Load( Banks.backyard );
                Welmerio_SystemStates.Instance.SetPlayingState();
            }
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.F_Forest)
            {
                Load(Banks.forest);
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.G_Subterrain)
            {
                Load(Banks.subterrain);
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House_Xmas)
            {
                Load(Banks.house);
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
            if(Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.H_FinalBattle)
            {
                Load(Banks.finalbattle);
            }
        }

        public void setSoundBanks()
        {
			// Group is filled only when it is empty, so an array set in the inspector is kept as
			// is. That array must itself hold bank i at entry i for Load and Unload to reach the
			// right row.
			if( Group == null || Group.Length == 0 )
			{
				// Enum.GetValues returns the values sorted by number, so values[i] is the bank
				// whose value is i.
				Banks[] values = Enum.GetValues(typeof( Banks )) as Banks[];
			
				Group = new SoundBankItem[ values.Length ];
				
				for( int i=0; i < Group.Length; i++ )
				{
					Group[i] = new SoundBankItem();
					Group[i].Bank = values[i];
					Group[i].Loaded = false;
				}
			}
        }
		
		public void Load( Banks id )
		{
			proccessBank( (int)id, true );
		}

		public bool IsBankLoaded( Banks id )
		{
            if (Group == null || Group.Length == 0)
            {
                return false;
            }

            for ( int i = 0; i < Group.Length; i++ )
			{
				if( Group[i].Bank == id )
				{
					return Group[i].Loaded;
				}
			}

			return false;
		}
		
		public void Unload( Banks id )
		{
			// Ambient stop events are posted before the bank is unloaded, and only for backyard,
			// forest and subterrain.
			if( id == Banks.backyard )
			{
				AkSoundEngine.PostEvent( "stop_sx_amb_outisde", gameObject );
				AkSoundEngine.PostEvent( "stop_sx_amb_backyard_main", gameObject );
			}
            if (id == Banks.forest)
            {
                AkSoundEngine.PostEvent("stop_sx_amb_forest_main", gameObject);
            }
            if (id == Banks.subterrain)
            {
                AkSoundEngine.PostEvent("stop_sx_amb_subterrain_main", gameObject);
            }

            proccessBank( (int)id, false );
		}
		
		public void UnloadAll()
		{
			for( int i=0; i < Group.Length; i++ )
			{
				proccessBank( i, false );
			}
		}
		
		/// <summary>
		/// Keeps UI, universal, mainmenu, music and player loaded and unloads every other loaded
		/// bank.
		/// </summary>
		public void UnloadAllScenes()
		{
			for( int i=0; i < Group.Length; i++ )
			{
				if( Group[i].Bank != Banks.UI
					&& Group[i].Bank != Banks.universal
					&& Group[i].Bank != Banks.mainmenu
					&& Group[i].Bank != Banks.music
					&& Group[i].Bank != Banks.player )
				{
					proccessBank( i, false );
				}
			}
		}
		
		private void proccessBank( int index, bool load = true )
		{
			// Any exception, including an index outside Group or a null Group, is caught here, so
			// such a call changes nothing.
			try
			{
				SoundBankItem bankItem = Group[ index ];
			
				// Load or unload
				if( load )
				{
					if( !bankItem.Loaded )
					{			
						bankItem.Loaded = true;			
						loadBank( Enum.GetName(typeof(Banks), bankItem.Bank ) );
					}
				}
				else
				{
					if( bankItem.Loaded )
					{			
						unloadBank( Enum.GetName(typeof(Banks), bankItem.Bank ) );
						bankItem.Loaded = false;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		private void loadBank( string name )
		{
			// The enum name becomes the bank name with this prefix; for example, Banks.house loads
			// soundbank_house.
			name = "soundbank_" + name;
			
			AkBankManager.LoadBank( name, false, false );
		}
		
		private void unloadBank( string name )
		{
			name = "soundbank_" + name;
			
			AkBankManager.UnloadBank( name );
		}
		
		#region Code for Editor Development Mode.
		
		[ExposeMethodInEditor]
		public void LoadUIBank()
		{
			Load ( Banks.UI );
		}

		[ExposeMethodInEditor]
		public void LoadPlayerBank()
		{
			Load ( Banks.player );
		}
		
		[ExposeMethodInEditor]
		public void LoadHouseBank()
		{
			Load ( Banks.house );
		}

		#endregion

	}
}
