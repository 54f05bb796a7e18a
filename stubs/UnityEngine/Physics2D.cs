// Stand-in for the Unity engine (not the engine itself): 2D physics queries against the colliders' world bounds (nothing simulated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();

		internal static void Reset() { ignoredPairs.Clear(); }

		// Only recorded: nothing collides here
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
				ignoredPairs.Add(PairKey(layer1, layer2));
			else
				ignoredPairs.Remove(PairKey(layer1, layer2));
		}

		static long PairKey(int a, int b)
		{
			return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
		}

		// The nearest collider whose bounds the ray meets (collider null when none)
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
			{
				Bounds b = c.bounds;
				if (RayBox(origin, dir, distance, b.min, b.max, out float t, out Vector2 normal) && t < bestT)
				{
					bestT = t;
					best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = normal, distance = t };
				}
			}
			return best;
		}

		// Every collider whose bounds the circle meets as it moves from origin along direction, nearest first
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth = float.NegativeInfinity)
		{
			Vector2 dir = direction.normalized;
			if (dir == Vector2.zero)
				distance = 0f;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Candidates(layerMask, minDepth, float.PositiveInfinity))
			{
				Bounds bb = c.bounds;
				Vector2 lo = bb.min, hi = bb.max;
				float t = FirstCircleContact(origin, dir, distance, radius, lo, hi);
				if (float.IsNaN(t))
					continue;
				hits.Add(Hit(c, origin + dir * t, dir, t, lo, hi));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// Every collider whose bounds the box (turned by angle degrees) meets as it moves from origin
		// along direction, nearest first
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, float minDepth = float.NegativeInfinity)
		{
			Vector2 dir = direction.normalized;
			if (dir == Vector2.zero)
				distance = 0f;
			float rad = angle * Mathf.Deg2Rad;
			Vector2 u = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
			Vector2 v = new Vector2(-u.y, u.x);
			Vector2 hu = u * (size.x * 0.5f), hv = v * (size.y * 0.5f);
			Vector2[] box = { origin + hu + hv, origin - hu + hv, origin - hu - hv, origin + hu - hv };
			Vector2[] axes = { new Vector2(1f, 0f), new Vector2(0f, 1f), u, v };

			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Candidates(layerMask, minDepth, float.PositiveInfinity))
			{
				Bounds bb = c.bounds;
				Vector2 lo = bb.min, hi = bb.max;
				Vector2[] rect = { lo, new Vector2(hi.x, lo.y), hi, new Vector2(lo.x, hi.y) };
				// Separating axes, with the box moving: the times each axis overlaps, intersected
				float tIn = 0f, tOut = distance;
				foreach (Vector2 axis in axes)
				{
					Project(box, axis, out float bMin, out float bMax);
					Project(rect, axis, out float rMin, out float rMax);
					float speed = Vector2.Dot(dir, axis);
					if (Math.Abs(speed) < 1e-9f)
					{
						if (bMax < rMin || bMin > rMax)
						{
							tIn = float.PositiveInfinity;
							break;
						}
						continue;
					}
					float t0 = (rMin - bMax) / speed, t1 = (rMax - bMin) / speed;
					if (t0 > t1)
					{
						float s = t0;
						t0 = t1;
						t1 = s;
					}
					tIn = Math.Max(tIn, t0);
					tOut = Math.Min(tOut, t1);
				}
				if (tIn > tOut)
					continue;
				hits.Add(Hit(c, origin + dir * tIn, dir, tIn, lo, hi));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// A cast's hit on a collider's bounds lo..hi, with the shape's centre there after distance t
		static RaycastHit2D Hit(Collider2D c, Vector2 centre, Vector2 dir, float t, Vector2 lo, Vector2 hi)
		{
			Vector2 point = ClosestOnBox(centre, lo, hi);
			Vector2 normal = (centre - point).normalized;
			if (normal == Vector2.zero)
				normal = -dir;
			return new RaycastHit2D { collider = c, point = point, normal = normal, distance = t };
		}

		// The colliders a query sees: enabled on the scene's active objects, on a layer of the mask, within the depths,
		// and not on a body taken out of the simulation
		static List<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in ActiveComponents<Collider2D>())
			{
				GameObject go = c.gameObject;
				if (!c.enabled)
					continue;
				if (go.layer < 0 || go.layer > 31 || (layerMask & (1 << go.layer)) == 0)
					continue;
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth)
					continue;
				Rigidbody2D body = c.attachedRigidbody;
				if (body != null && !body.simulated)
					continue;
				found.Add(c);
			}
			return found;
		}

		// Components of type T on the scene's active objects, in creation order (used by Camera.main too)
		internal static List<T> ActiveComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && !c.destroyed)
							found.Add(t);
			return found;
		}

		// Slab test; a ray starting inside hits at once with the normal against the ray
		static bool RayBox(Vector2 o, Vector2 d, float maxT, Vector2 lo, Vector2 hi, out float t, out Vector2 normal)
		{
			t = 0f;
			normal = -d;
			if (o.x >= lo.x && o.x <= hi.x && o.y >= lo.y && o.y <= hi.y)
				return true;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			Vector2 n = Vector2.zero;
			for (int k = 0; k < 2; k++)
			{
				float ok = k == 0 ? o.x : o.y, dk = k == 0 ? d.x : d.y;
				float lk = k == 0 ? lo.x : lo.y, hk = k == 0 ? hi.x : hi.y;
				if (Math.Abs(dk) < 1e-9f)
				{
					if (ok < lk || ok > hk)
						return false;
					continue;
				}
				float t0 = (lk - ok) / dk, t1 = (hk - ok) / dk;
				float nearSide = -Math.Sign(dk);
				if (t0 > t1)
				{
					float s = t0;
					t0 = t1;
					t1 = s;
				}
				if (t0 > tNear)
				{
					tNear = t0;
					n = k == 0 ? new Vector2(nearSide, 0f) : new Vector2(0f, nearSide);
				}
				tFar = Math.Min(tFar, t1);
			}
			if (tNear > tFar || tNear < 0f || tNear > maxT)
				return false;
			t = tNear;
			normal = n;
			return true;
		}

		// How far the circle moves before it first touches the box; NaN when it never does
		static float FirstCircleContact(Vector2 o, Vector2 d, float maxT, float r, Vector2 lo, Vector2 hi)
		{
			if (BoxDistance(o, lo, hi) <= r)
				return 0f;
			if (maxT <= 0f)
				return float.NaN;
			// The distance to the box is convex along the path: find its least, then the first touch before it
			float a = 0f, b = maxT;
			for (int i = 0; i < 60; i++)
			{
				float m1 = a + (b - a) / 3f, m2 = b - (b - a) / 3f;
				if (BoxDistance(o + d * m1, lo, hi) <= BoxDistance(o + d * m2, lo, hi))
					b = m2;
				else
					a = m1;
			}
			float tMin = (a + b) * 0.5f;
			if (BoxDistance(o + d * tMin, lo, hi) > r)
				return float.NaN;
			a = 0f;
			b = tMin;
			for (int i = 0; i < 60; i++)
			{
				float m = (a + b) * 0.5f;
				if (BoxDistance(o + d * m, lo, hi) <= r)
					b = m;
				else
					a = m;
			}
			return b;
		}

		static Vector2 ClosestOnBox(Vector2 p, Vector2 lo, Vector2 hi)
		{
			return new Vector2(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y));
		}

		static float BoxDistance(Vector2 p, Vector2 lo, Vector2 hi)
		{
			return (p - ClosestOnBox(p, lo, hi)).magnitude;
		}

		static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
		{
			min = float.PositiveInfinity;
			max = float.NegativeInfinity;
			foreach (Vector2 p in pts)
			{
				float s = Vector2.Dot(p, axis);
				if (s < min) min = s;
				if (s > max) max = s;
			}
		}
	}
}
