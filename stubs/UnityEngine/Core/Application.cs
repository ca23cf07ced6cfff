// Stand-in for Unity's engine: Application, Debug, Resources, iPhone (values and loaders come from the Host;
// internetReachability from this machine's network state).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }

		/// <summary>From this machine's network state: a usable network interface counts as the local area network.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		/// <summary>At the end of this frame: scene objects not marked DontDestroyOnLoad go, then the host's loader runs.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	/// <summary>Writes to Host.Log.</summary>
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.WriteLog(Text(message)); }
		public static void LogWarning(object message) { Engine.WriteLog("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.WriteLog("Error: " + Text(message)); }
	}

	public static class Resources
	{
		/// <summary>What the host registered under this path (Host.RegisterResource), else null.</summary>
		public static Object Load(string path)
		{
			Object o;
			return path != null && Engine.Resources.TryGetValue(path, out o) ? o : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class iPhone
	{
		/// <summary>The device model; the host may set it (default iPhone5, a phone).</summary>
		public static iPhoneGeneration generation { get; set; } = iPhoneGeneration.iPhone5;
	}

	public enum iPhoneGeneration
	{
		Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4,
		iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen, iPad4Gen, iPhone5C,
		iPhone5S, iPhoneUnknown, iPadUnknown, iPodTouchUnknown,
	}
}
