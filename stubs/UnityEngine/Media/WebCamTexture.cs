// Stand-in for Unity's WebCamTexture/WebCamDevice: one front camera whose frames are the picture named by SKI_CAMERA_PICTURE, else no camera: not Unity.
using System.IO;

namespace UnityEngine
{
	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	public class WebCamTexture : Texture
	{
		const string CameraName = "Front Camera";
		Texture2D frame;

		static Texture2D LoadPicture()
		{
			string path = System.Environment.GetEnvironmentVariable("SKI_CAMERA_PICTURE");
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
			var tex = new Texture2D(2, 2);
			return tex.LoadImage(File.ReadAllBytes(path)) ? tex : null;
		}

		public static WebCamDevice[] devices
		{
			get { return LoadPicture() == null ? new WebCamDevice[0] : new[] { new WebCamDevice { name = CameraName, isFrontFacing = true } }; }
		}

		public WebCamTexture(string deviceName) { this.deviceName = deviceName; }

		public string deviceName { get; set; }
		/// <summary>
		/// Always false here; Unity reports whether the device's picture is flipped.
		/// </summary>
		public bool videoVerticallyMirrored { get { return false; } }

		// Unity reports 16x16 until the camera has started.
		public override int width { get { return frame != null ? frame.width : 16; } }
		public override int height { get { return frame != null ? frame.height : 16; } }

		public void Play()
		{
			if (deviceName != CameraName) { Debug.LogError("WebCamTexture: no camera named " + deviceName); return; }
			frame = frame ?? LoadPicture();
		}
		/// <summary>
		/// Both do nothing here, unlike Unity, which pauses or stops the camera.
		/// </summary>
		public void Pause() { }
		public void Stop() { }

		Texture2D Frame { get { return frame ?? new Texture2D(16, 16); } }
		public Color GetPixel(int x, int y) { return Frame.GetPixel(x, y); }
	}
}
