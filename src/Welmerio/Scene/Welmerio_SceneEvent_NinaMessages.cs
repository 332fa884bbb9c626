/*
 * Blinks a phone light on and off until the event is finished, the Light glyph is held or the
 * JewelryBox puzzle is solved. If any of those holds at setup, the light and the object are
 * destroyed at once. A player entering the trigger either ends the event under the same test or
 * sets Status to Running and removes the collider after 4 s.
 */
using UnityEngine;
using Welmerio.VoiceOver;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.System;
using Welmerio.IGUI;

namespace Welmerio.Scene
{
	public class Welmerio_SceneEvent_NinaMessages : Welmerio_SceneEvent
	{
		public Light 	PhoneLight;
		public float 	pulseSpeed = 2f;
		private float 	timer;
        private Collider col;
		
		protected override void setupEvent()
		{
            // The collider is cached here so both trigger paths can destroy it later.
            col = gameObject.GetComponent<Collider>();
            if (Executed || profileManager.HasGlyph(Glyphs.Light) || profileManager.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox))
			{
				Destroy ( PhoneLight.gameObject );
				Destroy (gameObject, 0.1f);
			}
		}
		
		protected override void onUpdateEvent ()
		{
			
			// The null test covers the light after its GameObject has been destroyed.
			if(PhoneLight != null)
			{
				timer += Time.deltaTime;
				// With pulseSpeed 2, the light toggles every 2 s, so one full on/off blink takes 4
				// s.
				if(timer > pulseSpeed)
				{
					timer = 0;
					PhoneLight.enabled = !PhoneLight.enabled;

                    // The end test runs only when the light toggles, so the light can keep
                    // blinking for up to pulseSpeed seconds after the condition becomes true.
                    if (Executed || profileManager.HasGlyph(Glyphs.Light) || profileManager.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox))
                    {
                        StopLight();
                    }
                }
			}
		
		}
		
		protected override void  onTriggerEnter (Collider other)
		{
			if(other.tag != "Player")
				return;

		if (Executed || profileManager.HasGlyph (Glyphs.Light) || profileManager.IsPuzzleSolved (Welmerio_Puzzle.PuzzleId.JewelryBox)) {
			KillEvent();
			return;			
		}

			
			Status = EventStatus.Running;

			// Removing the collider after 4 s stops any further trigger entries.
			Destroy (col, 4.0f);
		}
		
		public void StopLight()
		{
			Status = EventStatus.Idle;			
			PhoneLight.enabled = false;
			Destroy(PhoneLight.gameObject, 0.1f);	
			Destroy(gameObject, 0.25f);	
		}

        // Triggered when the event is already done, the light glyph is collected or the jewelry box is solved
        private void KillEvent()
        {
            StopLight();
            Destroy(col, 0.1f);            
        }

		
		void OnDestroy()
		{
		}
	}
}
