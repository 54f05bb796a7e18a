// Stand-in for the Unity engine (not the engine itself): renderers and mesh filters (values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		// A copy shares the materials until it reads its own, as in Unity
		[System.NonSerialized] bool instanced;
		MaterialPropertyBlock block;

		// As Unity: the first read gives this renderer its own copies of the shared materials
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					Material[] own = new Material[mats.Length];
					for (int i = 0; i < mats.Length; i++)
						own[i] = mats[i] != null ? new Material(mats[i]) : null;
					mats = own;
					instanced = true;
				}
				return (Material[])mats.Clone();
			}
			set
			{
				mats = (Material[])value.Clone();
				instanced = true;
			}
		}

		// The first material; a renderer with none gets a blank one
		public Material material
		{
			get
			{
				if (mats.Length == 0)
				{
					mats = new Material[] { new Material() };
					instanced = true;
				}
				return materials[0];
			}
			set
			{
				if (mats.Length == 0)
					mats = new Material[1];
				mats[0] = value;
				instanced = true;
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block = new MaterialPropertyBlock();
			foreach (KeyValuePair<string, Color> kv in properties.colors)
				block.colors[kv.Key] = kv.Value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public int positionCount
		{
			get { return points.Length; }
			set { System.Array.Resize(ref points, value); }
		}

		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
	}
}
