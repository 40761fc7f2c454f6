// Stand-in for the Unity engine (not the engine itself): the host's side of resources and the device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		// Every call the scripts made through AndroidJavaClass/AndroidJavaObject, in order.
		public static readonly List<AndroidJavaCall> AndroidCalls = new List<AndroidJavaCall>();
		// The device behind those calls: gets each call, returns its result. Null: calls do nothing.
		public static Func<AndroidJavaCall, object> AndroidDevice;
		// The device's side of the game's own Application.Quit: the app closes. Null: nothing more happens.
		public static Action AppClosed;

		// Puts an asset where Resources.Load(path) finds it; a game object becomes a prefab.
		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject go) Prefab(go);
			else asset.isAsset = true;
			Resources.assets[path] = asset;
		}

		static void ResetDevice()
		{
			AndroidCalls.Clear();
			AndroidDevice = null;
			AppClosed = null;
			Resources.assets.Clear();
		}
	}
}
