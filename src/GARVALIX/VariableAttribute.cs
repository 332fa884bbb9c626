/*
 * Attribute that marks a field or property as referring to a scheme variable, with a title, a
 * group and a Mandatory flag. TypeDefined records whether a required variable type was given.
 */
using System;
using GARVALIX.Scheme.Variable;

namespace GARVALIX {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VariableAttribute : Attribute {
        public readonly string Title;
        public readonly string Group;
        public readonly bool Mandatory;
        public readonly bool TypeDefined;
        public readonly GARVALIX_VarType.Of VType;

        public VariableAttribute(GARVALIX_VarType.Of t, string title = "", bool m = true, string group = "") {
            Title = title;
            Group = group;
            Mandatory = m;
            TypeDefined = true;
            VType = t;
        }
        /// <summary>
        /// Without a type argument VType keeps its default, the first enum member Float, so read
        /// TypeDefined before relying on VType.
        /// </summary>
        public VariableAttribute(string title = "", bool m = true, string group = "") {
            Title = title;
            Group = group;
            Mandatory = m;
            TypeDefined = false;
        }
    }
}
