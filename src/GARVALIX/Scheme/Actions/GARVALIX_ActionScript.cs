/*
 * Gates a virtual RunScript hook behind the action's conditions; subclasses override RunScript,
 * which does nothing here.
 */
using System;
using GARVALIX.Scheme.Variable;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	[Serializable]
	public class GARVALIX_ActionScript : GARVALIX_Action
	{
		public override void Execute()
		{
			if (!CheckConditions())
			{
				return;
			}
			
			RunScript();
		}

		public virtual void RunScript()
		{
			
		}
	}
}
