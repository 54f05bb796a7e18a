using System.Collections.Generic;
using UnityEngine;
using ClipperLib;
using DigIt;

/// <summary>
/// One piece of soil. The outline is kept in Clipper integer units (world units times 100, the
/// scale GameManager cuts with); the mesh and the polygon collider are made from it.
/// </summary>
public class Poly : MonoBehaviour {
	[HideInInspector]
	public List<IntPoint> path;
	[HideInInspector]
	public float area;		// in world units
	private Mesh mesh;
	const float scale = 100f;

	/// <summary>
	/// Makes the square sub-tile (i, j); a soil cell is 8 units wide and holds soilMultiple
	/// sub-tiles a side.
	/// </summary>
	public void CreateMeshAt(int i, int j) {
		long size = (long)(scale * 8 / GameGlobals.soilMultiple);
		List<IntPoint> square = new List<IntPoint>(4);
		square.Add(new IntPoint(i * size, j * size));
		square.Add(new IntPoint((i + 1) * size, j * size));
		square.Add(new IntPoint((i + 1) * size, (j + 1) * size));
		square.Add(new IntPoint(i * size, (j + 1) * size));
		UpdateMesh(square);
	}

	/// <summary>
	/// Rebuilds mesh and collider from the outline; returns false when nothing is left of it.
	/// </summary>
	public bool UpdateMesh(List<IntPoint> newPath) {
		path = newPath;
		Vector2[] points = new Vector2[path.Count];
		Vector3[] vertices = new Vector3[path.Count];
		for (int k = 0; k < path.Count; k++) {
			points[k] = new Vector2(path[k].X / scale, path[k].Y / scale);
			vertices[k] = points[k];
		}
		Triangulator triangulator = new Triangulator(points);
		int[] triangles = triangulator.Triangulate();
		area = Mathf.Abs(triangulator.area);

		if (mesh == null) {
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
			Material material = GetComponent<MeshRenderer>().material;
			material.mainTexture = GameManager.instance.sandTexture;
			material.color = GameManager.instance.sandColor;
		}
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = points;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<PolygonCollider2D>().points = points;

		return triangles.Length > 0 && area > 0f;
	}

	public void CleanUp() {
		if (mesh != null) {
			mesh.Clear();
			Destroy(mesh);
			mesh = null;
		}
	}
}
