// Stand-in for the Unity engine (not the engine itself): what a 2D collision message carries (plain data a host or test builds).
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point { get; set; }
		public Vector2 relativeVelocity { get; set; }
	}

	public class Collision2D
	{
		// The other collider and its body, as Unity reports them to this object
		public Collider2D collider { get; set; }
		public Rigidbody2D rigidbody { get; set; }
		public Vector2 relativeVelocity { get; set; }
		public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
	}
}
