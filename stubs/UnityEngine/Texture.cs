// Stand-in for the Unity engine (not the engine itself): textures, whose pixels are kept in memory.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		int w;
		int h;
		Color[] pixels;

		// New pixels are transparent black
		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		// Row by row from the bottom left, as Unity
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length)
				throw new ArgumentException("SetPixels: wrong number of pixels");
			Array.Copy(colors, pixels, pixels.Length);
		}

		// New size; the contents are reset (undefined in Unity)
		public bool Resize(int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
			return true;
		}

		public void Apply() { }

		// Reads the screen. Nothing is drawn, so the screen is the main camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Camera cam = Camera.main;
			Color bg = cam != null ? cam.backgroundColor : Color.black;
			int sw = (int)source.width, sh = (int)source.height;
			for (int y = 0; y < sh; y++)
				for (int x = 0; x < sw; x++)
				{
					int tx = destX + x, ty = destY + y;
					if (tx >= 0 && ty >= 0 && tx < w && ty < h)
						pixels[ty * w + tx] = bg;
				}
		}

		// A JPEG of the pixels at the given quality, top row first, written by StbImageWriteSharp
		public byte[] EncodeToJPG(int quality)
		{
			byte[] rgb = new byte[pixels.Length * 3];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[(h - 1 - y) * w + x];
					int i = (y * w + x) * 3;
					rgb[i] = ToByte(c.r);
					rgb[i + 1] = ToByte(c.g);
					rgb[i + 2] = ToByte(c.b);
				}
			using (var stream = new MemoryStream())
			{
				new ImageWriter().WriteJpg(rgb, w, h, ColorComponents.RedGreenBlue, stream, quality);
				return stream.ToArray();
			}
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class Sprite : Object
	{
	}
}
