using System.Collections.Generic;
using ClipperLib;
using DigIt;
using UnityEngine;
using Xunit;

// The cut that digging, explosions and obstacles make: GameManager.cutHole on a piece of soil.
public class SoilCutTests
{
	static GameManager InactiveGameManager()
	{
		// Awake waits until the object is active, so the manager needs no database here.
		GameObject go = new GameObject("Game Manager");
		go.SetActive(false);
		GameManager manager = go.AddComponent<GameManager>();
		GameManager.instance = manager;
		return manager;
	}

	static Poly SubTile(int i, int j)
	{
		GameObject go = new GameObject("Poly");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PolygonCollider2D>();
		Poly poly = go.AddComponent<Poly>();
		poly.CreateMeshAt(i, j);
		return poly;
	}

	static List<IntPoint> Box(float x0, float y0, float x1, float y1)
	{
		// Clipper units are world units times 100, as GameManager cuts.
		return new List<IntPoint> {
			new IntPoint(x0 * 100, y0 * 100), new IntPoint(x1 * 100, y0 * 100),
			new IntPoint(x1 * 100, y1 * 100), new IntPoint(x0 * 100, y1 * 100)
		};
	}

	[Fact]
	public void A_cut_leaves_the_piece_smaller_by_the_cut_area()
	{
		GameManager manager = InactiveGameManager();
		Poly poly = SubTile(1, 2);
		Assert.Equal(16f, poly.area, 3);

		// The sub-tile (1, 2) spans x 4..8 and y 8..12; the cut takes its right half.
		bool sand = manager.cutHole(new Vector2(7f, 10f), poly, Box(6f, 7f, 9f, 13f), false, 0f);

		Assert.False(sand);
		Assert.Equal(8f, poly.area, 3);
		Assert.True(poly.gameObject.activeSelf);
		Assert.Equal(4, poly.GetComponent<PolygonCollider2D>().points.Length);
	}

	[Fact]
	public void A_cut_over_the_whole_piece_hides_it()
	{
		GameManager manager = InactiveGameManager();
		Poly poly = SubTile(0, 0);

		manager.cutHole(Vector2.zero, poly, Box(-1f, -1f, 5f, 5f), false, 0f);

		Assert.False(poly.gameObject.activeSelf);
	}
}
