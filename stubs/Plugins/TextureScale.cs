// Stand-in for the TextureScale helper script: resizes a texture's pixels by bilinear filtering.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int width = tex.width;
		int height = tex.height;
		Color[] source = tex.GetPixels();
		Color[] result = new Color[newWidth * newHeight];

		// The corner pixels of the new size sit on the corner pixels of the old one.
		float stepX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
		float stepY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;

		for (int y = 0; y < newHeight; y++)
		{
			float sy = y * stepY;
			int y0 = (int)sy;
			int y1 = Mathf.Min(y0 + 1, height - 1);
			float ty = sy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float sx = x * stepX;
				int x0 = (int)sx;
				int x1 = Mathf.Min(x0 + 1, width - 1);
				float tx = sx - x0;
				Color bottom = source[y0 * width + x0] * (1f - tx) + source[y0 * width + x1] * tx;
				Color top = source[y1 * width + x0] * (1f - tx) + source[y1 * width + x1] * tx;
				result[y * newWidth + x] = bottom * (1f - ty) + top * ty;
			}
		}

		tex.Resize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
	}
}
