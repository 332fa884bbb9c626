/*
 * Trigger volume that shows one helper prompt when the player enters it and then removes itself.
 * Shortly after Start it checks the current profile's GuidesAndTips and destroys itself if this
 * Type is already recorded. On entry by an object tagged "Player", it calls the
 * Welmerio_HelperMessage method for its Type, records the Type in the profile and destroys itself.
 */
using System;
using UnityEngine;
using Welmerio.System;
using Welmerio.Interaction;

namespace Welmerio.IGUI
{
	[RequireComponent( typeof(BoxCollider) )]
	public class Welmerio_MessageTrigger : MonoBehaviour 
	{
		public MessageType Type;
		
		void Start()
		{
			// The seen check runs 0.15 s after Start rather than immediately.
			Invoke("CheckSeenMsg", 0.15f);
		}
		
		private void CheckSeenMsg()
		{
			if( Welmerio_ProfileManager.Instance != null )
				if( Welmerio_ProfileManager.Instance.CurrentProfile != null )
					if( Welmerio_ProfileManager.Instance.CurrentProfile.GuidesAndTips.Contains(Type.ToString()) ) 
						Destroy( this.gameObject, 0.1f );
		}
		
		void OnTriggerEnter(Collider col)
		{
			if(col.tag ==  "Player" && Welmerio_HelperMessage.Instance != null )
			{
				switch(Type)
				{
					case MessageType.UseMovement:
						Welmerio_HelperMessage.Instance.ShowMovement();
						break;
					case MessageType.UseFlashLigth:
						Welmerio_HelperMessage.Instance.ShowFlashLight(15);
						break;
					case MessageType.UseZoom:
						// Unlike the tip cases, a missing flashlight only hides the zoom prompt;
						// the trigger is still recorded and destroyed.
						if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.Flashlight))
							Welmerio_HelperMessage.Instance.ShowZoom(10);
						break;
					case MessageType.UseAmulet:
						Welmerio_HelperMessage.Instance.ShowAmulet(15);
						break;
					case MessageType.UseSymbol:
						Welmerio_HelperMessage.Instance.ShowSymbols(15);
						break;
					case MessageType.UseRun:
						Welmerio_HelperMessage.Instance.ShowRun(10);
						break;
					case MessageType.UseInventory:
						Welmerio_HelperMessage.Instance.ShowInventory(15);
						break;
					case MessageType.UseInteract:
						Welmerio_HelperMessage.Instance.ShowInteract(10);
						break;
					case MessageType.TipAmulet:
							// Returning early leaves the trigger in place and unrecorded, so it
							// can fire again once the amulet is collected.
							if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet))
								Welmerio_HelperMessage.Instance.ShowTip(15, Welmerio_HelperMessage.TipType.Amulet);
							else
								return;
						break;
					case MessageType.TipExploration:
							if(Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet))
								Welmerio_HelperMessage.Instance.ShowTip(15, Welmerio_HelperMessage.TipType.Exploration);
							else
								return;
						break;
				}

				if( Welmerio_ProfileManager.Instance != null ){
					if( Welmerio_ProfileManager.Instance.CurrentProfile != null ){
						if( !Welmerio_ProfileManager.Instance.VisualizedGuide(Type.ToString()) ) {
							Welmerio_ProfileManager.Instance.VisualizeGuide(Type.ToString());
						}
					}
				}
				Destroy(this.gameObject, 0.01f);
			}
		}
		
		/// <summary>
		/// TipBatteries has no case above, so entering such a trigger records it and destroys it
		/// without showing anything.
		/// </summary>
		public enum MessageType
		{
			UseMovement,
			UseFlashLigth,
			UseAmulet,
			UseSymbol,
			UseInventory,
			UseInteract,
			TipAmulet,
			TipBatteries,
			TipExploration,
			UseZoom,
			UseRun
		}
	}
}
