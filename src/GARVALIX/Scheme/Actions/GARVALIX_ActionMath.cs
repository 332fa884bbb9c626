/*
 * Applies one arithmetic or math function to a scheme variable when the action's conditions pass.
 * Execute loads VariableA by id through GetVariable and dispatches on Operate to one private
 * method. It then writes the result back with UpdateVariable. Binary operations take their second
 * operand from Input or from VariableB, according to Target. Unary operations only read and
 * overwrite VariableA. Each method branches on VariableA's type: Float variables use float math,
 * and every other type uses int math with GetValue(0).
 */
using GARVALIX.Scheme.Variable;
using UnityEngine;

namespace GARVALIX.Scheme.Actions
{
	[System.Serializable]
	public class GARVALIX_ActionMath : GARVALIX_Action
	{
		/// <summary>
		/// Explicit numbers keep the values Unity stores for Operate stable if members are
		/// reordered or added.
		/// </summary>
		public enum Operation
		{
			Sum = 0, Subtraction = 1, Multiplication = 2, Division = 3, Square = 4, SquareRoot = 5, Sine = 6, Cosine = 7,
			Tangent = 8, Exponential = 9, Logarithm = 10
		}

		/// <summary>
		/// Value uses the Input field as the second operand, and Variable uses VariableB; the unary
		/// operations ignore both.
		/// </summary>
		public enum OperationTarget
		{
			Value = 0, Variable = 1	
		}
		
		public GARVALIX_Variable VariableA;
		public GARVALIX_Variable VariableB;
		
		[SerializeField]
		public int VariableAId;
		[SerializeField]
		public int VariableBId;
		/// <summary>
		/// On the int path Input is cast to int, which truncates toward zero, so 2.9 acts as 2 and
		/// -2.9 as -2.
		/// </summary>
		[SerializeField]
		public float Input;
		
		[SerializeField]
		public Operation Operate;
		[SerializeField]
		public OperationTarget Target;

		public override void Execute()
		{
			if (!base.CheckConditions())
			{
				return;
			}

			// The operation always works on what GetVariable returns here, and the result reaches
			// the stored variable only through UpdateVariable after the switch.
			VariableA = GetVariable(VariableAId);
			
			if (VariableB != null)
			{
				VariableB = GetVariable(VariableBId);
			}

			switch (Operate)
			{
				case Operation.Sum:
				{
					Sum();
					break;
				}
				case Operation.Subtraction:
				{
					Subtraction();
					break;
				}
				case Operation.Multiplication:
				{
					Multiplication();
					break;
				}
				case Operation.Division:
				{
					Division();
					break;
				}
				case Operation.Square:
				{
					Square();
					break;
				}
				case Operation.SquareRoot:
				{
					SquareRoot();
					break;
				}
				case Operation.Sine:
				{
					Sine();
					break;
				}
				case Operation.Cosine:
				{
					Cosine();
					break;
				}
				case Operation.Tangent:
				{
					Tangent();
					break;
				}
				case Operation.Exponential:
				{
					Exponential();
					break;
				}
				case Operation.Logarithm:
				{
					Logarithm();
					break;
				}
			}

			UpdateVariable(VariableAId, VariableA);
			
			if (VariableB != null)
			{
				UpdateVariable(VariableBId, VariableB);
			}
		}

		private void Sum()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue(Input + VariableA.GetValue(0f));
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0f) + VariableB.GetValue(0f));
				}
			}
			else
			{
				if (Target == OperationTarget.Value)
				{
					// Int example: Input 2.9 with A = 5 gives 2 + 5 = 7.
					VariableA.SetValue((int) Input + VariableA.GetValue(0));
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0) + VariableB.GetValue(0));
				}
			}
		}

		private void Subtraction()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue(VariableA.GetValue(0f) - Input);
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0f) - VariableB.GetValue(0f));
				}
			}
			else
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue(VariableA.GetValue(0) - (int) Input);
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0) - VariableB.GetValue(0));
				}
			}
		}

		private void Multiplication()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue(Input * VariableA.GetValue(0f));
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0f) * VariableB.GetValue(0f));
				}
			}
			else
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue((int)Input * VariableA.GetValue(0));
				}
				else
				{
					VariableA.SetValue(VariableA.GetValue(0) * VariableB.GetValue(0));
				}
			}
		}

		private void Division()
		{
			// This guard runs before the type check. In Value mode, any Input of zero or below
			// sets A to 0 through both the float and the int setter and stops there.
			if (Input <= 0f && Target == OperationTarget.Value)
			{
				VariableA.SetValue(0.0f);
				VariableA.SetValue(0);
				return;
			}

			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				if (Target == OperationTarget.Value)
				{
					VariableA.SetValue(VariableA.GetValue(0f) / Input);
				}
				else
				{
					// A divisor of zero or below from VariableB yields 0 instead of a quotient, so
					// B = -2 gives 0 rather than a negative result.
					if (VariableB.GetValue(0f) <= 0f)
					{
						VariableA.SetValue(0f);
						
						return;
					}
					
					VariableA.SetValue(VariableA.GetValue(0f) / VariableB.GetValue(0f));
				}
			}
			else
			{
				if (Target == OperationTarget.Value)
				{
					// An Input between 0 and 1, such as 0.5, passes the first guard but casts to
					// 0, so this check is what yields 0 here.
					if ((int) Input == 0)
					{
						VariableA.SetValue(0);
						
						return;
					}
					
					// Integer division truncates, so 7 / 2 gives 3.
					VariableA.SetValue(VariableA.GetValue(0) / (int) Input);
				}
				else
				{
					if (VariableB.GetValue(0) <= 0)
					{
						VariableA.SetValue(0);
						
						return;
					}
					
					VariableA.SetValue(VariableA.GetValue(0) / VariableB.GetValue(0));
				}
			}
		}

		private void Square()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				VariableA.SetValue(VariableA.GetValue(0f) * VariableA.GetValue(0f));
			}
			else
			{
				VariableA.SetValue(VariableA.GetValue(0) * VariableA.GetValue(0));
			}
		}

		private void SquareRoot()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				// A negative value gives NaN from Mathf.Sqrt.
				VariableA.SetValue(Mathf.Sqrt(VariableA.GetValue(0f)));	
			}
			else
			{
				// The int is converted to float for Mathf.Sqrt, so a float result is passed to
				// SetValue; for example, 10 gives about 3.162.
				VariableA.SetValue(Mathf.Sqrt(VariableA.GetValue(0)));	
			}
		}

		private void Sine()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				// Mathf.Sin, Cos and Tan take radians, so a value of 90 is not treated as a right
				// angle.
				VariableA.SetValue(Mathf.Sin(VariableA.GetValue(0f)));
			}
			else
			{
				VariableA.SetValue(Mathf.Sin(VariableA.GetValue(0)));
			}
		}

		private void Cosine()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				VariableA.SetValue(Mathf.Cos(VariableA.GetValue(0f)));
			}
			else
			{
				VariableA.SetValue(Mathf.Cos(VariableA.GetValue(0)));
			}
		}
		
		private void Tangent()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				VariableA.SetValue(Mathf.Tan(VariableA.GetValue(0f)));
			}
			else
			{
				VariableA.SetValue(Mathf.Tan(VariableA.GetValue(0)));
			}
		}

		private void Exponential()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				// Values above about 88 exceed the float range after Mathf.Exp and give infinity.
				VariableA.SetValue(Mathf.Exp(VariableA.GetValue(0f)));
			}
			else
			{
				VariableA.SetValue(Mathf.Exp(VariableA.GetValue(0)));
			}
		}

		private void Logarithm()
		{
			if (VariableA.Type == GARVALIX_VarType.Of.Float)
			{
				// Mathf.Log is the natural logarithm: 0 gives negative infinity, and negative
				// values give NaN.
				VariableA.SetValue(Mathf.Log(VariableA.GetValue(0f)));
			}
			else
			{
				VariableA.SetValue(Mathf.Log(VariableA.GetValue(0)));
			}
		}
	}
}
