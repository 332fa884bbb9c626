using UnityEngine;

namespace GARVALIX
{
	/// <summary>
	/// Marks a field that the inspector shows but does not let the user edit.
	/// </summary>
	public class ShowOnlyAttribute : PropertyAttribute
	{
	}
}
