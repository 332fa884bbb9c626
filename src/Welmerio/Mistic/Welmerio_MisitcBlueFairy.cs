/*
 * A fairy enemy that is unlocked by a glyph: while its GARVALIX brain has not reached its final
 * state, it turns a glyph unlock into damage for that brain.
 */
using UnityEngine;
using Welmerio.Common;
using Welmerio.Player;
using Welmerio.System;
using GARVALIX;

namespace Welmerio.Mistic
{
	public class Welmerio_MisitcBlueFairy : Welmerio_MisticObject
	{
		[Header("GARVALIX Brain")]
		public GARVALIX.GARVALIX BlueFairyAI;
		
		private Collider _col;
		
		public override void Init()
		{
			if(Welmerio_PlayerControl.Instance != null)
				Type = Welmerio_PlayerControl.Instance.PAmulet.GetSelectedGlyphId();
			
			_col = gameObject.GetComponent<Collider>();
		}

		public override void Loop()
		{
			// Once the brain reaches its final state, the collider is turned off. Before that,
			// Type is forced to Death every frame, replacing the amulet glyph that Init read.
			if(BlueFairyAI.Brain.CurrentState == BlueFairyAI.Brain.FinalStateId)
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
			if(BlueFairyAI.Brain.CurrentState == BlueFairyAI.Brain.FinalStateId)
				return;
			
			// Only Death does damage (50). Any other Type sends 0, but still carries the glyph id.
			float d = 0;
			if(Type == Glyphs.Death)
			{
				d = 50;
			}
			
			Welmerio_Damage damage = new Welmerio_Damage(); 
			
			damage.Damage = d; 
			damage.GlyphId = (int)Type; 
			damage.Origin = Welmerio_PlayerControl.Instance.PComponents.PTransform;
			BlueFairyAI.Brain.ReceiveDamage(damage);
		}
	}
}
