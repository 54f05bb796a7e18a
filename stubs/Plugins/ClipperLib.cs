// Stand-in for the Clipper 1 library (ClipperLib), handing the clipping to the NuGet package Clipper2.
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
	public struct IntPoint
	{
		public long X;
		public long Y;

		public IntPoint(long x, long y)
		{
			X = x;
			Y = y;
		}

		// As Clipper 1: the doubles are cast, so the fraction is dropped (towards zero).
		public IntPoint(double x, double y)
		{
			X = (long)x;
			Y = (long)y;
		}
	}

	public enum PolyType { ptSubject, ptClip }

	public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }

	public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

	public class Clipper
	{
		// Clipper 1 drops collinear points unless asked not to; Clipper2 keeps them by default.
		private readonly Clipper64 clipper = new Clipper64 { PreserveCollinear = false };

		public void AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
		{
			Paths64 converted = ToPaths64(paths);
			if (polyType == PolyType.ptClip)
				clipper.AddClip(converted);
			else if (closed)
				clipper.AddSubject(converted);
			else
				clipper.AddOpenSubject(converted);
		}

		// Clipper2 has one fill rule for subject and clip alike: the subject's is used
		// (the game passes the same one for both). Open results are left out, as in Clipper 1.
		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
		{
			Paths64 closed = new Paths64();
			bool ok = clipper.Execute(ToClipType(clipType), ToFillRule(subjFillType), closed);
			solution.Clear();
			solution.AddRange(ToLists(closed));
			return ok;
		}

		// As Clipper 1: the union of the polygons with the given fill type.
		public static List<List<IntPoint>> SimplifyPolygons(List<List<IntPoint>> polys, PolyFillType fillType)
		{
			Clipper c = new Clipper();
			c.AddPaths(polys, PolyType.ptSubject, true);
			List<List<IntPoint>> result = new List<List<IntPoint>>();
			c.Execute(ClipType.ctUnion, result, fillType, fillType);
			return result;
		}

		private static Paths64 ToPaths64(List<List<IntPoint>> paths)
		{
			Paths64 result = new Paths64(paths.Count);
			foreach (List<IntPoint> path in paths)
			{
				Path64 p = new Path64(path.Count);
				foreach (IntPoint pt in path)
					p.Add(new Point64(pt.X, pt.Y));
				result.Add(p);
			}
			return result;
		}

		private static List<List<IntPoint>> ToLists(Paths64 paths)
		{
			List<List<IntPoint>> result = new List<List<IntPoint>>(paths.Count);
			foreach (Path64 path in paths)
			{
				List<IntPoint> p = new List<IntPoint>(path.Count);
				foreach (Point64 pt in path)
					p.Add(new IntPoint(pt.X, pt.Y));
				result.Add(p);
			}
			return result;
		}

		private static Clipper2Lib.ClipType ToClipType(ClipType clipType)
		{
			switch (clipType)
			{
				case ClipType.ctIntersection: return Clipper2Lib.ClipType.Intersection;
				case ClipType.ctUnion: return Clipper2Lib.ClipType.Union;
				case ClipType.ctDifference: return Clipper2Lib.ClipType.Difference;
				default: return Clipper2Lib.ClipType.Xor;
			}
		}

		private static FillRule ToFillRule(PolyFillType fillType)
		{
			switch (fillType)
			{
				case PolyFillType.pftEvenOdd: return FillRule.EvenOdd;
				case PolyFillType.pftNonZero: return FillRule.NonZero;
				case PolyFillType.pftPositive: return FillRule.Positive;
				default: return FillRule.Negative;
			}
		}
	}
}
