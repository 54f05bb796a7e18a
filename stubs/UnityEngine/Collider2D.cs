// Stand-in for the Unity engine (not the engine itself): 2D colliders, their shape and world bounds.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		// The body on this object or the nearest parent
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; !(t is null); t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// In world space; a collider of no shape is a point at the object's position
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[] path = new Vector2[0];

		// The first path, in the object's local space (a copy, as Unity)
		public Vector2[] points
		{
			get { return (Vector2[])path.Clone(); }
			set { path = (Vector2[])value.Clone(); }
		}

		// The box around the points placed by the transform (z: the object's depth, no thickness)
		public override Bounds bounds
		{
			get
			{
				Vector3 origin = transform.position;
				if (path.Length == 0)
					return new Bounds(origin, Vector3.zero);
				Bounds b = new Bounds(Flat(transform.TransformPoint(path[0]), origin.z), Vector3.zero);
				foreach (Vector2 p in path)
					b.Encapsulate(Flat(transform.TransformPoint(p), origin.z));
				return b;
			}
		}

		static Vector3 Flat(Vector3 p, float z) { return new Vector3(p.x, p.y, z); }
	}
}
