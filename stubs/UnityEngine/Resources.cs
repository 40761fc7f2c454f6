// Stand-in for the Unity engine (not the engine itself): Resources answers from the assets the host registered
// under a path (UnityHost.AddResource), as a build's Resources folders would hold them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			return assets.TryGetValue(path, out var a) && a && systemTypeInstance.IsInstanceOfType(a) ? a : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		public string text { get; set; } = "";
	}
}
