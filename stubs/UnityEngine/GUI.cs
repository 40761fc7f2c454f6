// Stand-in for the Unity engine (not the engine itself): the immediate-mode GUI and gizmos draw nothing here,
// and no immediate-mode button is ever clicked.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	// Marks a method that remote procedure calls may reach (the networking plug-in looks for it).
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public sealed class RPC : System.Attribute { }
}
