// Stand-in for Unity's Resources and TextAsset: TextAssets read from the data folder's Resources: not Unity.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		internal TextAsset(byte[] bytes, string name) { _bytes = bytes; _name = name; }
		public byte[] bytes => (byte[])_bytes.Clone();
		public string text => new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// Any file under data/Resources whose path without its extension is `path`.
		public static Object Load(string path, Type type)
		{
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(Application.dataPath, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
			return file == null ? null : new TextAsset(File.ReadAllBytes(file), Path.GetFileName(full));
		}
	}
}
