// Stand-in for the Bobble SDK bridge (UnityBobbleAdapter): makes a posterized round "head" from the photo on this machine.
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public static class UnityBobbleAdapter
{
	const int Size = 128;

	public static void SetupSDK()
	{
		Debug.Log("[Bobble] SDK set up");
	}

	// Answers in the next frame: (true, head PNG path, id) or (false, reason, null).
	public static void Bobblify(string photoPath, string gender, Action<bool, string, string> onDone)
	{
		EngineHost.Post(() =>
		{
			byte[] bytes = File.Exists(photoPath) ? File.ReadAllBytes(photoPath) : null;
			var photo = new Texture2D(2, 2);
			if (bytes == null || !photo.LoadImage(bytes))
			{
				Debug.Log("[Bobble] Cannot read photo " + photoPath);
				onDone(false, "Cannot read photo", null);
				return;
			}
			string id = Convert.ToHexString(SHA1.HashData(bytes)).Substring(0, 16).ToLowerInvariant();
			int side = Math.Min(photo.width, photo.height), x0 = (photo.width - side) / 2, y0 = (photo.height - side) / 2;
			var head = new Texture2D(Size, Size, TextureFormat.RGBA32, false);
			for (int y = 0; y < Size; y++)
				for (int x = 0; x < Size; x++)
				{
					float dx = x - Size / 2 + 0.5f, dy = y - Size / 2 + 0.5f;
					Color c = photo.GetPixel(x0 + x * side / Size, y0 + y * side / Size);
					head.SetPixel(x, y, dx * dx + dy * dy > Size * Size / 4 ? Color.clear
						: new Color(Mathf.Round(c.r * 3) / 3, Mathf.Round(c.g * 3) / 3, Mathf.Round(c.b * 3) / 3, 1f));
				}
			head.Apply();
			string path = Path.Combine(Application.persistentDataPath, "bobble_" + id + ".png");
			File.WriteAllBytes(path, head.EncodeToPNG());
			Debug.Log("[Bobble] Head (" + gender + ") " + id + " written to " + path);
			onDone(true, path, id);
		});
	}
}
