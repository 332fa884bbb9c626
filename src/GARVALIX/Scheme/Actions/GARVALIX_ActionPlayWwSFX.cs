using System;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	/// <summary>
	/// Holds a sound name and a start delay; Execute is not overridden here.
	/// </summary>
	[Serializable]
	public class GARVALIX_ActionPlayWwSFX : GARVALIX_Action
	{
		public string SfxName = string.Empty;
		
		public float StartDelay = 0.0f;
		public override void Init(GARVALIX garvalix)
		{
			base.Init(garvalix);
		}
	}
}
