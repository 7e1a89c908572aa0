// Stand-in for Unity's Texture, Texture2D and TextureFormat (real pixels, PNG/JPG via ImageSharp): not Unity.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	// Pixels are kept as Unity keeps them: row 0 is the bottom row of the picture.
	public class Texture2D : Texture
	{
		int w, h;
		Color[] px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			// The format and mip chain are ignored; every pixel is stored as a float Color.
			Resize(width, height);
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public bool Resize(int width, int height)
		{
			w = Math.Max(1, width); h = Math.Max(1, height);
			px = new Color[w * h];
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates always clamp here, while Unity follows the texture's wrap
			// mode.
			return px[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = color;
		}

		public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture2D.GetPixels: block is outside the texture");
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(px, (y + j) * w + x, r, j * blockWidth, blockWidth);
			return r;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight || x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture2D.SetPixels: wrong block or array size");
			for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, px, (y + j) * w + x, blockWidth);
		}

		/// <summary>
		/// Does nothing here; in Unity it uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		// PNG or JPG bytes; the texture takes the picture's size. False (texture unchanged) when unreadable.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			try
			{
				using (var img = Image.Load<Rgba32>(data)) FromImage(img);
				return true;
			}
			catch (Exception) { return false; }
		}

		internal void FromImage(Image<Rgba32> img)
		{
			Resize(img.Width, img.Height);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Rgba32 p = img[x, h - 1 - y];
					px[y * w + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
		}

		Image<Rgba32> ToImage()
		{
			var img = new Image<Rgba32>(w, h);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color c = px[y * w + x];
					img[x, h - 1 - y] = new Rgba32(B(c.r), B(c.g), B(c.b), B(c.a));
				}
			return img;
		}

		static byte B(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }

		public byte[] EncodeToPNG()
		{
			using (var img = ToImage()) using (var ms = new MemoryStream()) { img.SaveAsPng(ms); return ms.ToArray(); }
		}

		public byte[] EncodeToJPG(int quality)
		{
			using (var img = ToImage()) using (var ms = new MemoryStream())
			{
				img.SaveAsJpeg(ms, new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) });
				return ms.ToArray();
			}
		}
	}
}
