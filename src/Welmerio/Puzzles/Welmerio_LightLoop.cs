/*
 * Flashes a light in a repeating code: after PauseTime in the dark, each digit lights for
 * ShortTime if it is 0 or LongTime otherwise, with IntervalTime dark between flashes and a flicker
 * sound on each flash. After every flash it checks whether the linked puzzle is solved; once it
 * is, the object-information component is destroyed and the loop ends with the light off.
 */
using UnityEngine;
using System.Collections;

using Welmerio.System;
using Welmerio.Interaction;

namespace Welmerio.Puzzles
{
    public class Welmerio_LightLoop : MonoBehaviour
    {
        public Light LightObj;
        public float PauseTime;

        public float ShortTime;
        public float LongTime;
        public float IntervalTime;
        
        [Header("Puzzle reference")]
        public Welmerio_Puzzle.PuzzleId PuzzleId;
        public Welmerio_ObjectInformation ObjInfo;

        private int numDigits;
        
        /// <summary>
        /// Flash length per digit, built once in Start; Digits {0,1,1,0,0} with ShortTime 0.2 and
        /// LongTime 0.8 gives {0.2, 0.8, 0.8, 0.2, 0.2}. Changes to Digits after Start are not
        /// picked up.
        /// </summary>
        private float[] sequenceTime;
        
        [Space]
        public int[] Digits = new int[5];

        private bool isOn = true;

        void Start()
        {
            LightObj.enabled = false;
            // The code length comes from the array set in the inspector; an empty array makes the
            // loop repeat only the pause.
            numDigits = Digits.Length;
            setTime();
            StartCoroutine(lightPuzzle());
        }

        void setTime()
        {
            sequenceTime = new float[numDigits];

            for (int i = 0; i < numDigits; i++ )
            {
                if (Digits[i] == 0)
                {
                    sequenceTime[i] = ShortTime;
                }
                else
                {
                    sequenceTime[i] = LongTime;
                }
            }
        }
        
        IEnumerator lightPuzzle()
        {
            do
            {
                yield return new WaitForSeconds(PauseTime);

                for (int i = 0; i < numDigits; i++ )
                {
                    LightObj.enabled = true;
                    AkSoundEngine.PostEvent("play_sx_env_lights_flicker", LightObj.gameObject);
		        
                    yield return new WaitForSeconds(sequenceTime[i]);

                    LightObj.enabled = false;

                    yield return new WaitForSeconds(IntervalTime);

                    // Checked after each flash, so the sequence stops within one flash of the
                    // puzzle being solved.
                    if (Welmerio_ProfileManager.Instance &&
                        Welmerio_ProfileManager.Instance.CurrentProfile != null &&
                        Welmerio_ProfileManager.Instance.IsPuzzleSolved(PuzzleId))
                    {
                        if (ObjInfo != null)
                        {
                            Destroy(ObjInfo);
                        }
                        isOn = false;
                        // break only leaves the digit loop; clearing isOn is what ends the outer
                        // loop.
                        break;
                    }
                }
            }
            while (isOn == true);

          
            LightObj.enabled = false;
        }
    }
}
