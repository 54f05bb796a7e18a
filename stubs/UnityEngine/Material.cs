// Stand-in for the Unity engine (not the engine itself): materials and property blocks (values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// For the host: a blank material
		public Material() { }

		// A copy, as Renderer.material makes of a shared material
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			scales = new Dictionary<string, Vector2>(source.scales);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// The shader's queue (Geometry) until set
		public int renderQueue = 2000;

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }

		public void SetColor(string name, Color value) { colors[name] = value; }

		// Unset colours read as white, like the usual shader default
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }

		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value) { colors[name] = value; }
	}
}
