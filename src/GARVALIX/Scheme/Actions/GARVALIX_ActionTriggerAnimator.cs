/*
 * When conditions pass and the AI has an Animator, sets the integer parameter ParamId to
 * ParamValue and then fires Trigger. Each of the two steps is skipped if its name is empty, so
 * either one can be used alone.
 */
using System;
using GARVALIX.Scheme.Variable;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	[Serializable]
	public class GARVALIX_ActionTriggerAnimator : GARVALIX_Action
	{
		public string Trigger = string.Empty;
		public string ParamId = string.Empty;
		public int ParamValue;
		
		public override void Init(GARVALIX garvalix)
		{
			base.Init(garvalix);
		}

		public override void Execute()
		{
			if (!CheckConditions())
			{
				return;
			}

			if (_baseAI.AIAnimator != null)
			{
				if (!string.IsNullOrEmpty(ParamId))
				{
					_baseAI.AIAnimator.SetInteger(ParamId, ParamValue);
				}
				
				if (!string.IsNullOrEmpty(Trigger))
				{
					_baseAI.AIAnimator.SetTrigger(Trigger);
				}
			}
		}
	}
}
