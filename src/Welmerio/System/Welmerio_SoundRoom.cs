/*
 * Starts and stops the Wwise sounds of each AkGameObj beneath this object, using each child's
 * GameObject name as the event name. The _isActive flag guards Activate and Deactivate, so a
 * repeated call does nothing. OnDestroy sets _destroying so that Deactivate stops the sounds
 * whatever the game state.
 */
using UnityEngine;

namespace Welmerio.System {
    public class Welmerio_SoundRoom : MonoBehaviour {

        private bool _isActive;

        private bool _destroying;

        /// <summary>
        /// Gathered once in Awake, so children added later are not included.
        /// </summary>
        AkGameObj[] childObjectSound;

        void OnDestroy() {
            _destroying = true;
            Deactivate();
        }

        void Awake()
        {
            childObjectSound = this.gameObject.GetComponentsInChildren<AkGameObj>();
        }

        public void Activate()
        {
            if (_isActive) { return; }
            _isActive = true;
           
            for (int i = 0; i < childObjectSound.Length; i++)
            {
                AkSoundEngine.PostEvent(childObjectSound[i].name, childObjectSound[i].gameObject);
            }
        }

        public void Deactivate()
        {
            if (_isActive == false) { return; }
            // Outside the Playing state nothing stops (unless the room is being destroyed) and the
            // room stays marked active, so a later Deactivate can retry.
            if (_destroying || Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
            {
                _isActive = false;
                for (int i = 0; i < childObjectSound.Length; i++)
                {
                    string soundEv = childObjectSound[i].name;
                    // A name such as play_rain posts stop_rain. Any other name has every event on
                    // that object stopped.
                    if (soundEv.Contains("play_"))
                    {
                        soundEv = soundEv.Replace("play_", "stop_");
                        AkSoundEngine.PostEvent(soundEv, childObjectSound[i].gameObject);
                    }
                    else
                    {
                        AkSoundEngine.StopAll(childObjectSound[i].gameObject);
                    }
                }
            }
        }
    }
}
