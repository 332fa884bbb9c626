using UnityEngine;
using System;
using System.Collections.Generic;
 
using GARVALIX.Scheme;
using GARVALIX.Scheme.Base;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Variable;
using GARVALIX.Scheme.Conditions;
 
namespace GARVALIX.Scheme.Actions
{
	/// <summary>
	/// Main Action class in GARVALIX system.
	/// </summary>
	[Serializable]
	public abstract class GARVALIX_Action : ScriptableObject
	{
		/// <summary>
		/// Set in Init; GetVariable, UpdateVariable and CheckConditions need Init to have run
		/// first.
		/// </summary>
		protected GARVALIX                 _baseAI;
		/// <summary>
		/// Condition Will Be Checked Before Do Action If There Is Any Condition.
		/// </summary>
		
		[SerializeField]
		[HideInInspector]
		public List<GARVALIX_Condition>  Conditions = new List<GARVALIX_Condition>();
 
		/// <summary>
		/// Should Implement That Function In Derived Classes.
		/// </summary>
		public abstract void Execute ();
 
 
		/// <summary>
		/// Init Function For GARVALIX_Action.
		/// </summary>
		public virtual void Init(GARVALIX garvalix)
		{
			_baseAI = garvalix;
		}
 
	
		/// <summary>
		/// Checks if there is any condition, return true if all conditions are satisfied.
		/// </summary>
		public virtual bool CheckConditions()
		{
			// True when there are no conditions; otherwise stops at the first unsatisfied one, so
			// later conditions are not evaluated.
			bool result  = true;
			if(Conditions.Count>0){
				
				for(int i=0;i<Conditions.Count;i++){
					
					result = Conditions[i].Satisfied(_baseAI);
					if(result==false)
						break;
				}
			}
			return result;
		}
		
		public GARVALIX_Variable GetVariable(int id)
		{
			return _baseAI.GetVariable(id);
		}
 
		/// <summary>
		/// Only the int, float and bool values of v are copied into the variable at id.
		/// </summary>
		public void UpdateVariable(int id,GARVALIX_Variable v)
		{
			_baseAI.SetVariableValue(id,v);
		}
 
	}
 
 
	/// <summary>
	/// Change state action.
	/// </summary>
	[Serializable]
	public class GARVALIX_ActionChangeState : GARVALIX_Action
	{
		public  int StateId;
 
		public GARVALIX_ActionChangeState()
		{
		}
		
		public override void Init (GARVALIX garvalix)
		{
			base.Init (garvalix);
		}
	
		public override void Execute ()
		{
			if (!CheckConditions())
			{
				return;
			}
			
			_baseAI.Brain.ChangeState(StateId);
		}
	}
		
}
