/*
 * Keeps one persistent record of the game's current state, scene and player location, and drives
 * the mouse cursor from it. Other code changes the state through the setters, and Update
 * reconciles the cursor every frame. The cursor is shown only when two things hold: the state is
 * outside the gameplay group, and a caller has asked for it with UseMouseCursor. The private
 * _showCursor flag holds that request and is shared by the setters, the cursor methods and Update.
 * SetLocation also copies the location into the current profile when one exists.
 */
using UnityEngine;
using Welmerio.IGUI;

namespace Welmerio.System
{
    public class Welmerio_SystemStates : MonoBehaviour 
    {
		public static Welmerio_SystemStates Instance;

        // Estado principal  e localização do player
        public enum GameState { Start, MainMenu, PauseMenu, GameOverMenu, Loading, Credits, Playing, Cutscene, Puzzle, ShowItem, Inventory, Dying, Console, Action, Question, Glyphs }
        public GameState CurrentState = GameState.Start;

        public enum Scenes { None, A_Menu, B_TheStrand, C_RainHammersGlass, D_House, E_Backyard, F_Forest, G_Subterrain, D_House_Xmas, H_FinalBattle, I_FinalCutscene, O_Credits }
        public Scenes CurrentScene = Scenes.None;
        public Scenes LastScene = Scenes.None;

        public enum Location { None, House_Attic, House_GrandmaRoom, House_UpperCorridor, House_Bathroom, House_GuestRoom, House_LivingRoom, House_MainStairs, House_MainCorridor, House_DiningRoom, House_ArtRoom, House_Kitchen, House_Basement, External_FrontHouse, External_Backyard, External_BackyardToForest, External_Forest, Subterrain }
        public Location CurrentLocation = Location.None;

        // Sistema do cursor
		private bool _showCursor;
		
		private void Awake()
		{
			// A later copy removes only this component and leaves the existing Instance in place.
			// The early return keeps it from registering or persisting.
			if( Instance != null )
			{
				Destroy ( this );
				return;
			}
			Instance = this;
			DontDestroyOnLoad( gameObject );

		}
		
		private void Start()
		{
            // Outside dev mode the state is forced back to Start, so a state set in the inspector
            // survives only when DEV_MODE is on.
            if( !Welmerio_SystemManager.Instance.DEV_MODE )
            {
				CurrentState = GameState.Start;
			}
			
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
			
			_showCursor = false;
			
		}

        private void Update()
        {
            // A cursor request is honoured only while not Playing. With mouse and keyboard input
            // the cursor is unlocked and shown. With any other input a visible cursor is locked
            // and hidden again. When _showCursor is false, nothing here hides the cursor.
            if (CurrentState != GameState.Playing)
            {
                // Sistema de controle do cursor
                if (_showCursor)
                {
                    if (Welmerio_SystemManager.Instance.GetInputState() == Welmerio_SystemManager.InputState.MouseKeyboard)
                    {
                        if (!Cursor.visible || Cursor.lockState != CursorLockMode.None)
                        {
                            Cursor.lockState = CursorLockMode.None;
                            Cursor.visible = true;
                        }

                    }
                    else if (Cursor.visible)
                    {
                        Cursor.lockState = CursorLockMode.Locked;
                        Cursor.visible = false;
                    }
                }
            }


            // Rejeita o mouse durante o update
            if (Cursor.visible || Cursor.lockState != CursorLockMode.Locked)
            {
                if (CurrentState == GameState.Playing
                || CurrentState == GameState.Loading
                || CurrentState == GameState.Credits
                || CurrentState == GameState.Action
                || CurrentState == GameState.Cutscene)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                    _showCursor = false;
                }
            }
        }

        // //////////////////////////////////////////
        // Setters
        // //////////////////////////////////////////
        #region Public Methods.

        public void SetMainMenuState()
        {
            CurrentState = GameState.MainMenu;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            _showCursor = true;
        }

        public void SetPlayingState()
        {
            CurrentState = GameState.Playing;

			Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
			_showCursor = false;
        }

        /// <summary>
        /// Changes only the state. Because Action is in the gameplay group, Update locks the cursor
        /// on the next frame.
        /// </summary>
        public void SetActionState()
        {
            CurrentState = GameState.Action;
        }

        public void SetCutsceneState()
        {
            CurrentState = GameState.Cutscene;
        }

        /// <summary>
        /// Only Loading gets the cursor locked here. For every other state the cursor follows from
        /// Update.
        /// </summary>
        public void SetState(GameState st)
        {
            CurrentState = st;
			
			if( st == GameState.Loading )
			{
				Cursor.lockState = CursorLockMode.Locked;
            	Cursor.visible = false;
            	_showCursor = false;
			}
        }

        public void UseMouseCursor()
        {
            _showCursor = true;
        }

        /// <summary>
        /// Only clears the request. A cursor already shown stays visible until a gameplay state or
        /// SetPlayingState locks it.
        /// </summary>
        public void HideMouseCursor()
        {
            _showCursor = false;
        }

        /// <summary>
        /// The profile's LastLocation is written only when both the profile manager and its current
        /// profile exist; otherwise only CurrentLocation changes.
        /// </summary>
        public void SetLocation(Location l)
        {
            CurrentLocation = l;

            if (Welmerio_ProfileManager.Instance != null)
            {
                if( Welmerio_ProfileManager.Instance.CurrentProfile != null )
                	Welmerio_ProfileManager.Instance.CurrentProfile.LastLocation = l;
            }
        }


        #endregion
    }

}
