// Stand-in for Unity's Application, SystemInfo and Screen: not Unity.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { LandscapeLeft }

	public static class Application
	{
		static string _data;
		// The game's data folder: SKI_DATA_PATH, else the `data` folder found walking up from the executable.
		public static string dataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("SKI_DATA_PATH");
				if (!string.IsNullOrEmpty(env)) return env;
				if (_data == null)
				{
					for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null && _data == null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "data"))) _data = Path.Combine(d.FullName, "data");
					_data = _data ?? Path.Combine(AppContext.BaseDirectory, "data");
				}
				return _data;
			}
		}
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string persistentDataPath => EngineHost.PersistentDataPath;
		/// <summary>
		/// A fixed value here; Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version => "1.0";
		public static NetworkReachability internetReachability =>
			EngineHost.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		/// <summary>
		/// Only prints and records the link, whereas Unity opens it with the system's default
		/// handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			lock (EngineHost.OpenedUrls) EngineHost.OpenedUrls.Add(url);
		}
		public static void Quit() => EngineHost.QuitRequested = true;
	}

	public static class SystemInfo
	{
		// A stable id made from this machine's name.
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("ski:" + Environment.MachineName))).ToLowerInvariant();
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
}
