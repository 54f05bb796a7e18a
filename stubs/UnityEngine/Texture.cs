// Stand-in for the Unity engine (not the engine itself): textures, whose pixels are kept in memory.
using System;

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

		// Not a JPEG: no encoder is served, so this is a plain encoding of the pixels:
		// "RAW" width height (int32 little-endian) then R G B bytes row by row. quality is ignored.
		public byte[] EncodeToJPG(int quality)
		{
			byte[] bytes = new byte[11 + pixels.Length * 3];
			bytes[0] = (byte)'R';
			bytes[1] = (byte)'A';
			bytes[2] = (byte)'W';
			BitConverter.GetBytes(w).CopyTo(bytes, 3);
			BitConverter.GetBytes(h).CopyTo(bytes, 7);
			for (int i = 0; i < pixels.Length; i++)
			{
				bytes[11 + i * 3] = ToByte(pixels[i].r);
				bytes[12 + i * 3] = ToByte(pixels[i].g);
				bytes[13 + i * 3] = ToByte(pixels[i].b);
			}
			return bytes;
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class Sprite : Object
	{
	}
}
