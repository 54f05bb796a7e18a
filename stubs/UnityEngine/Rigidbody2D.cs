// Stand-in for the Unity engine (not the engine itself): a 2D body's values (no gravity, no integration, no collisions).
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		// Degrees per second
		public float angularVelocity;
		public float mass = 1f;
		public bool isKinematic;
		public bool simulated = true;

		// The body's place is its transform's (setting it moves the transform at once)
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		// Changes the velocity at once: an impulse by force / mass, a force by force / mass over
		// one fixed step. Kinematic or unsimulated bodies take no force, as in Unity.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic || !simulated || mass <= 0f)
				return;
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}

		// As AddForce; the spin it would give is left out (no shapes, so no inertia here)
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(force, mode);
		}

		// Nothing sleeps here
		public void WakeUp() { }
	}
}
