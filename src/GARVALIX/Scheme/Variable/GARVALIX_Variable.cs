/*
 * A typed AI variable that keeps one field for each supported type, with Type deciding which field
 * conditions read. Each getter ignores its argument and returns the field for its overload. Each
 * setter writes the field for its overload, except that the float setter follows Type.
 */
using System;
using UnityEngine;

namespace GARVALIX.Scheme.Variable {
    [Serializable]
    public class GARVALIX_Variable {
        [SerializeField]
        public string Name = string.Empty;
        public int Id;
        public GARVALIX_VarType.Of Type;
        public int ValueInteger = 0;
        public float ValueFloat = 0;
        public bool ValueBool = false;
        public Vector3 ValueVector3 = Vector3.zero;
        
        public GARVALIX_Variable(GARVALIX_VarType.Of tp) {
            SetType(tp);
        }
        public void SetType(GARVALIX_VarType.Of tp) {
            Type = tp;
        }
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
        /// <summary>
        /// A float passed to a variable that is not Float is cast to int, which truncates toward
        /// zero: 2.7 becomes 2 and -2.7 becomes -2.
        /// </summary>
        public void SetValue(float v) {
            if (Type == GARVALIX_VarType.Of.Float) {
                ValueFloat = v;
            } else {
                ValueInteger = (int)v;
            }
        }
        public void SetValue(bool v) {
            ValueBool = v;
        }
        public void SetValue(Vector3 v) {
            ValueVector3 = v;
        }
    }
    public class GARVALIX_VarType {
        public enum Of {Float, Int, Bool, Vector3}
    }
}
