// Stand-in for the Unity engine (not the engine itself): layer masks and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;

		// The project's layer table, name to number: the host adds the project's own layers
		// (soil is 8). Unity's built-in layers are there from the start.
		public static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 }
		};

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }

		// -1 for a name not in the table, as Unity
		public static int NameToLayer(string layerName)
		{
			return layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}
}
