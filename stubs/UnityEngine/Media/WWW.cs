// Stand-in for Unity's WWW and AssetBundle on local files; a bundle file lists its asset names one per line: not Unity.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get; private set; }
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return !isDone; } }

		// Reads a local file (path or file:// URL) at once; anything else answers an error.
		public WWW(string url)
		{
			string path = url ?? "";
			if (path.StartsWith("file://")) path = path.Substring(7);
			if (path.Contains("://")) error = "WWW: only local files can be read here: " + url;
			else if (!File.Exists(path)) error = "WWW: file not found: " + path;
			else bytes = File.ReadAllBytes(path);
		}

		/// <summary>
		/// The version argument is ignored in this stub; Unity uses it to decide whether a cached
		/// copy of the bundle may be reused.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var www = new WWW(url);
			if (www.error == null) www.assetBundle = new AssetBundle(Path.GetFileName(url), www.text);
			return www;
		}

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		readonly string[] assets;

		internal AssetBundle(string bundleName, string list)
		{
			name = bundleName;
			assets = list.Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
		}

		public string[] GetAllAssetNames() { return (string[])assets.Clone(); }

		public bool Contains(string assetName) { return assets.Contains(assetName); }

		// A blank GameObject named after the asset's file name without extension; null when the bundle lacks it.
		public Object LoadAsset(string assetName)
		{
			return Contains(assetName) ? new GameObject(Path.GetFileNameWithoutExtension(assetName)) : null;
		}

		// Nothing stays loaded here: the asset names are all a bundle holds.
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
