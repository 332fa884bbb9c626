/*
 * When conditions pass, copies the three configured values into Variable and stores it under
 * VariableId through UpdateVariable.
 */
using System;
using GARVALIX.Scheme.Variable;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	[Serializable]
	public class GARVALIX_ActionSetValue : GARVALIX_Action
	{
		[SerializeField] 
		public GARVALIX_Variable Variable;
		public int VariableId;

		public int ValueInteger;
		public float ValueFloat;
		public bool ValueBool;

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

			// All three fields are copied whatever the variable's type, so the unused ones are
			// overwritten too.
			Variable.ValueInteger = this.ValueInteger;
			Variable.ValueFloat = this.ValueFloat;
			Variable.ValueBool = this.ValueBool;

			this.UpdateVariable(this.VariableId, this.Variable);
		}
	}
}
