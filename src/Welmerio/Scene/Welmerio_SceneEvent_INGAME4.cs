/*
 * Plays a scripted radio voice-over once the player enters the trigger after collecting two
 * specific totems, and pulses the radio material's emission while the event updates.
 * onTriggerEnter calls executeEvent and starts playRadioSequence, which sets Status to Running,
 * loads the voice bank and plays each voice-over entry in turn. When the sequence ends, it clears
 * the subtitle, calls StopVoiceOver and destroys the event object. StopVoiceOver also runs on
 * disable or destroy, and its Idle check makes any later call do nothing.
 */
using UnityEngine;
using System.Collections;
using Welmerio.VoiceOver;
using Welmerio.Interaction;
using Welmerio.System;
using Welmerio.IGUI;

namespace Welmerio.Scene
{
	public class Welmerio_SceneEvent_INGAME4 : Welmerio_SceneEvent
	{
		public GameObject RadioAudioSourceObject;
		public AnimationCurve IntensityOvertime = new AnimationCurve();
		public Material RadioMaterial;
		public float Duration = 1f;
		private float time=0f;
		
		protected override void setupEvent()
		{
			// An already executed event removes its object shortly after setup, so the sequence
			// cannot play twice.
			if(Executed){
				Destroy(currentGO,0.1f);
			}

			// Intensity 0 multiplies yellow to black, so the radio starts with no glow.
			Color finalColor = Color.yellow * Mathf.LinearToGammaSpace (0);
			RadioMaterial.SetColor("_EmissionColor", finalColor);
		}
		
		protected override void onTriggerEnter(Collider other)
		{
			if(other.tag != "Player")
				return;
			// Only an Idle event may start, so a second entry while the sequence runs does not
			// start it again.
			if(Status != EventStatus.Idle)			
				return;

			//Has she collected these two objects?
			if(!profileManager.CollectedObject(Welmerio_Object.Id.BurningCrimsonTotem) || !profileManager.CollectedObject(Welmerio_Object.Id.MoonchildTotem))
				return;
			
			executeEvent();
			StartCoroutine(playRadioSequence());
		}
		
		protected override void onUpdateEvent()
		{
			// Time wraps back to 0 once it passes Duration, so the curve repeats as a loop. For
			// example, with Duration 1, 0.98 plus a 0.05 frame gives 1.03, which resets to 0.
			if(time < Duration)			
			{
				time += Time.deltaTime;
				if(time > Duration)
				{				
					time = 0;
				}
			}
			
			if(time <= Duration)			
			{
				// timeStep runs from 0 toward 1 within each loop and samples the curve; the result
				// is converted to gamma space before it tints the emission.
				float timeStep = time/Duration;
              
				float finalIntensity = 1f * IntensityOvertime.Evaluate (timeStep);
				Color finalColor = Color.yellow * Mathf.LinearToGammaSpace (finalIntensity);
				RadioMaterial.SetColor("_EmissionColor", finalColor);
			}
		}
		
		protected override void onDisableOrDestroy()
		{
			StopVoiceOver();
		}
		
		public void StopVoiceOver()
		{
			// Returning early on Idle keeps the stop event and bank unload from being posted again
			// when this is called a second time.
			if(Status == EventStatus.Idle)
				return;
			
			Status = EventStatus.Idle;
			AkSoundEngine.PostEvent("stop_all_vx_ingame_04", RadioAudioSourceObject);
			Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_04);
		}
		
		public IEnumerator playRadioSequence()
		{
			Status = EventStatus.Running;
			
			Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_04);

			Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_4_Nina_replies_b;
			
			for(int i=0;i<vod.Length;i++)
			{				
				// Each entry waits its own Delay, then its Length after playback starts, so lines
				// never overlap.
				yield return new WaitForSeconds(vod[i].Delay);			

				Welmerio_VoiceOverManager.Instance.PlayVoiceOver(vod[i].Id, this, RadioAudioSourceObject, vod[i].Length);
			
				yield return new WaitForSeconds(vod[i].Length);
			
				// StopVoiceOver sets Status to Idle and ends the loop early, but the cleanup steps
				// below still run.
				if(Status != EventStatus.Running) break;
			
				yield return null;

			}

			// After the last line, the subtitle is cleared after 1 s, and the event shuts down 5 s
			// later.
			yield return new WaitForSeconds (1);
			Welmerio_HelperMessage.Instance.KillSubtitle();

			yield return new WaitForSeconds (5);
			Debug.Log("#E" + Time.time.ToString());
			StopVoiceOver();
			Destroy(currentGO, 0.5f);
			Welmerio_VoiceOverManager.Instance.ClearCallback();
		}
	}	
}
