namespace Welmerio
{
	/// <summary>
	/// Marks a method that an editor script offers as a button in the inspector; it does nothing
	/// at run time.
	/// </summary>
	[global::System.AttributeUsage(global::System.AttributeTargets.Method)]
	public class ExposeMethodInEditorAttribute : global::System.Attribute
	{
	}
}
