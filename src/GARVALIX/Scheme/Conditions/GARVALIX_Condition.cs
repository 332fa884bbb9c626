/*
 * Compares one AI variable with either a stored value or the current value of a second variable,
 * using one of six operators. Satisfied first reloads Variable from the AI by VariableId. In
 * Variable mode it then copies the second variable's value into the matching Value field. Last, it
 * picks one of three private helpers by Operator. Each helper branches on Variable.Type, so only
 * the field of that type takes part. The three constructors differ only in which value field they
 * fill.
 */
using System;
using UnityEngine;

using GARVALIX.Scheme.Variable;

namespace GARVALIX.Scheme.Conditions {
    [Serializable]
    public class GARVALIX_Condition {
        /// <summary>
        /// Satisfied overwrites the Variable reference on every call, so this id, not the stored
        /// reference, decides which variable is compared.
        /// </summary>
        public int VariableId = 0;
        [SerializeField]
        public GARVALIX_Variable Variable;
        [SerializeField]
        public GARVALIX_Operator.Type Operator;
        /// <summary>
        /// In Variable mode with ValueVariableId above -1, Satisfied replaces the value field with
        /// the second variable's value before comparing. Otherwise the value fields are used as
        /// set.
        /// </summary>
        [SerializeField]
        public GARVALIX_Operator.Value ValueMode;
        public int ValueInteger = 0;
        public float ValueFloat = 0;
        public bool ValueBool = false;
        [HideInInspector]
        public string Description = string.Empty;
        [HideInInspector]
        [SerializeField, ShowOnly]
        public string VariableName = string.Empty;
        /// <summary>
        /// -1 means no second variable, and any value above -1 is looked up as a variable id.
        /// </summary>
        [SerializeField, Variable("", true)]
        public int ValueVariableId = -1;
        public Vector3 ValueVector3 = Vector3.zero;

        /// <summary>
        /// Each constructor sets the operator, keeps the variable and copies its id. The static
        /// type of the third argument picks the overload, so 5 fills ValueInteger while 5f fills
        /// ValueFloat.
        /// </summary>
        public GARVALIX_Condition(GARVALIX_Variable vr, GARVALIX_Operator.Type op, int v = 0) {
            SetOperator(op);
            Variable = vr;
            VariableId = vr.Id;
            ValueInteger = v;
        }
        public GARVALIX_Condition(GARVALIX_Variable vr, GARVALIX_Operator.Type op, float v = 0) {
            SetOperator(op);
            Variable = vr;
            VariableId = vr.Id;
            ValueFloat = v;
        }
        public GARVALIX_Condition(GARVALIX_Variable vr, GARVALIX_Operator.Type op, bool v = false) {
            SetOperator(op);
            Variable = vr;
            VariableId = vr.Id;
            ValueBool = v;
        }

        public void SetOperator(GARVALIX_Operator.Type tp) {
            Operator = tp;
        }
        public bool Satisfied(GARVALIX _ai) {
            Variable = _ai.GetVariable(VariableId);
            // The copied value goes into the field for the second variable's own type and stays
            // there after the call. With an Int second variable and a Float compared variable, the
            // Float comparison still reads whatever ValueFloat held before.
            if (ValueVariableId > -1 && ValueMode == GARVALIX_Operator.Value.Variable) {
                GARVALIX_Variable valvar = _ai.GetVariable(ValueVariableId);
                switch (valvar.Type) {
                    // The argument only selects the overload; the call returns the second
                    // variable's stored field for that type.
                    case GARVALIX_VarType.Of.Float: ValueFloat = valvar.GetValue(ValueFloat);
                        break;
                    case GARVALIX_VarType.Of.Int: ValueInteger = valvar.GetValue(ValueInteger);
                        break;
                    case GARVALIX_VarType.Of.Bool: ValueBool = valvar.GetValue(ValueBool);
                        break;
                    case GARVALIX_VarType.Of.Vector3: ValueVector3 = valvar.GetValue(ValueVector3);
                        break;
                }
            }
            Debug.Log(_ai.gameObject.name + " Condition: " + VariableId);
            // Stays false if Operator is none of the six handled values.
            bool result = false;
            switch (Operator) {
                case GARVALIX_Operator.Type.Equal: result = compareequalOrNot(true); break;
                case GARVALIX_Operator.Type.NotEqual: result = compareequalOrNot(false); break;

                case GARVALIX_Operator.Type.LessThan: result = compareGreaterOrLess(false); break;
                case GARVALIX_Operator.Type.GreaterThan: result = compareGreaterOrLess(true); break;

                case GARVALIX_Operator.Type.LessThanOrEqual: result = compareGreaterOrLessOrEqual(false); break;
                case GARVALIX_Operator.Type.GreaterThanOrEqual: result = compareGreaterOrLessOrEqual(true); break;
            }
            return result;
        }
        /// <summary>
        /// Each GetValue returns the stored field for its type; the argument is never read and only
        /// chooses the overload.
        /// </summary>
        public int GetValue(int v) {
            return ValueInteger;
        }
        public float GetValue(float v) {
            return ValueFloat;
        }
        public bool GetValue(bool v) {
            return ValueBool;
        }
        public Vector3 GetValue(Vector3 v) {
            return ValueVector3;
        }
        public void SetValue(int v) {
            ValueInteger = v;
        }
        public void SetValue(float v) {
            ValueFloat = v;
        }
        public void SetValue(bool v) {
            ValueBool = v;
        }
        public void SetValue(Vector3 v) {
            ValueVector3 = v;
        }


        /// <summary>
        /// Only the block for Variable.Type can return true. For example, a Float variable holding
        /// 2 against ValueFloat 2 is Equal whatever ValueInteger holds. Vector3 uses Unity's
        /// equality operator.
        /// </summary>
        private bool compareequalOrNot(bool equal) {
            if (Variable.Type == GARVALIX_VarType.Of.Bool) {
                if (equal) {if (Variable.ValueBool == ValueBool) {return true;}
                } else {if (Variable.ValueBool != ValueBool) {return true;}}
            }
            if (Variable.Type == GARVALIX_VarType.Of.Float) {
                if (equal) {if (Variable.ValueFloat == ValueFloat) {return true;}
                } else {if (Variable.ValueFloat != ValueFloat) {return true;}}
            }
            if (Variable.Type == GARVALIX_VarType.Of.Int) {
                if (equal) {if (Variable.ValueInteger == ValueInteger) {return true;}
                } else {if (Variable.ValueInteger != ValueInteger) {return true;}}
            }
            if (Variable.Type == GARVALIX_VarType.Of.Vector3) {
                if (equal) {if (Variable.ValueVector3 == ValueVector3) {return true;}
                } else {if (Variable.ValueVector3 != ValueVector3) {return true;}}
            }
            return false;
        }
        /// <summary>
        /// Strict ordering is checked only for Float and Int, so Bool and Vector3 variables give
        /// false for both LessThan and GreaterThan. Example: variable 3 against ValueInteger 5 with
        /// LessThan returns true.
        /// </summary>
        private bool compareGreaterOrLess(bool greater) {
            if (Variable.Type == GARVALIX_VarType.Of.Float) {
                if (greater) {if (Variable.ValueFloat > ValueFloat) {return true;}
                } else {if (Variable.ValueFloat < ValueFloat) {return true;}}
            }
            if (Variable.Type == GARVALIX_VarType.Of.Int) {
                if (greater) {if (Variable.ValueInteger > ValueInteger) {return true;}
                } else {if (Variable.ValueInteger < ValueInteger) {return true;}}
            }
            return false;
        }
        /// <summary>
        /// Same as above but inclusive: variable 5 against ValueInteger 5 returns true for both
        /// LessThanOrEqual and GreaterThanOrEqual.
        /// </summary>
        private bool compareGreaterOrLessOrEqual(bool greater) {
            if (Variable.Type == GARVALIX_VarType.Of.Float) {
                if (greater) {if (Variable.ValueFloat >= ValueFloat) {return true;}
                } else {if (Variable.ValueFloat <= ValueFloat) {return true;}}
            }
            if (Variable.Type == GARVALIX_VarType.Of.Int) {
                if (greater) {if (Variable.ValueInteger >= ValueInteger) {return true;}
                } else {if (Variable.ValueInteger <= ValueInteger) {return true;}}
            }
            return false;
        }
    }

    /// <summary>
    /// Holds the two enums conditions use: the comparison operator, and whether the right-hand side
    /// is a stored value or another variable.
    /// </summary>
    public class GARVALIX_Operator : ScriptableObject {
        public enum Type {Equal, LessThan, GreaterThan, LessThanOrEqual, GreaterThanOrEqual, NotEqual}
        public enum Value {Value, Variable}
    }
}
