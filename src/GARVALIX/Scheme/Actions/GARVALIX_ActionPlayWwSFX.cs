using System;
using System.Collections;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	/// <summary>
	/// Posts the Wwise event SfxName on the AI's object, StartDelay seconds after the action runs.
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

		public override void Execute()
		{
			if (!CheckConditions() || string.IsNullOrEmpty(SfxName))
			{
				return;
			}

			_baseAI.StartCoroutine(playSfx());
		}

		private IEnumerator playSfx()
		{
			yield return new WaitForSeconds(StartDelay);
			AkSoundEngine.PostEvent(SfxName, _baseAI.AIGameObject);
		}
	}
}
