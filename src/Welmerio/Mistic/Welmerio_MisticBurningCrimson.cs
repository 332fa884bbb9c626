/*
 * A burning enemy with a GARVALIX brain: its collider turns off once the brain reaches its final
 * state, and each glyph unlock passes a zero-damage hit to the brain.
 */
using UnityEngine;
using Welmerio.Common;
using Welmerio.Player;
using Welmerio.System;
using GARVALIX;

namespace Welmerio.Mistic
{	
	public class Welmerio_MisticBurningCrimson : Welmerio_MisticObject
	{
		[Header("GARVALIX Brain")]
		public GARVALIX.GARVALIX BurningCrimsonAI;
		
		private Collider _col;
		
		public override void Init()
		{
			if(Welmerio_PlayerControl.Instance != null)
				Type = Welmerio_PlayerControl.Instance.PAmulet.GetSelectedGlyphId();
			
			_col = gameObject.GetComponent<Collider>();
		}

		public override void Loop()
		{
			// Type is forced to Death every frame until the brain reaches its final state.
			if(BurningCrimsonAI.Brain.CurrentState == BurningCrimsonAI.Brain.FinalStateId)
			{
				if(_col != null && _col.enabled)
					_col.enabled = false;
				
				return;
			}
			
			if(Type != Glyphs.Death)
				Type = Glyphs.Death;
		}

		public override void UnlockElement()
		{
			// Damage and glyph id are always 0 whatever Type holds. There is no final-state check
			// here, unlike the fairy.
			Welmerio_Damage damage = new Welmerio_Damage(); 
			damage.Damage = 0; 
			damage.GlyphId = 0; 
			damage.Origin = Welmerio_PlayerControl.Instance.PComponents.PTransform;
			BurningCrimsonAI.Brain.ReceiveDamage(damage);
		}
	}
}
