using UnityEngine;

using DigIt;

/// <summary>
/// Air particle that flows along a channel, steered toward its spawn lane between the nearest walls
/// on either side, and paused while the solution is shown.
/// </summary>
public class AirParticleScript : MonoBehaviour
{
	private Rigidbody2D rigidBody;	
	private int soilLayer;
	private int ballLayer;
	private int obstacleLayer;

	private float speed;
	private Vector2 vel;

	private float elapsedTime;
	private float trailTime = 0.2f; 	// duation to build up the tail behind
	private float pauseTime;				// at which time did we pause.

	private Vector2 lastPos;

	private float laneForceFactor = 0.3f;
	private float drag = 0.991f;

	private float maxSpread = 5f;	// maximum deviation sideways, halved, from speed
	private float damp;
	private float lookAhead;
	private float speedFactor = 1f;
	private Vector2 srcVel;

	private int counter = 0;

	public LayerMask layer = new LayerMask ();
	public TrailRenderer trail;
	private float lane;

	private bool solution;

	[HideInInspector]
	public bool paused;
	public Vector2 savedVelocity;
	public float savedAngularVelocity;

	// Start() here works like Awake(), as we fully initialize ourselves at creation with the 'Setup'
	// method, and with no dependancies on the creating instance.
	void Start ()
	{
		rigidBody = GetComponent<Rigidbody2D> ();
		soilLayer = LayerMask.NameToLayer ("soil");
		ballLayer = LayerMask.NameToLayer ("ball");
		obstacleLayer = LayerMask.NameToLayer ("obstacle");

		damp = 0.2f + 0.2f * Random.value;
		lookAhead = 0.15f + 0.06f * Random.value;

		lookAhead = 0.18f;


	}

	public void Setup (Vector2 speedVector, float lane)
	{
		rigidBody = GetComponent<Rigidbody2D> ();
		soilLayer = LayerMask.NameToLayer ("soil");
		rigidBody.velocity = speedVector;
		this.lane = lane;

		speed = 2f;
		elapsedTime = 0f;

		srcVel = speedVector;
	}

	private void SetTrailTime ()
	{
		trail.time = trailTime;
	}

	// physics update
	void FixedUpdate ()
	{
		if (solution != GameManager.instance.isShowingSolution) {
			solution = GameManager.instance.isShowingSolution;
			if (solution) {
				pauseTime = Time.time;
				trail.time = float.PositiveInfinity;
				Pause ();
			} else {
				float currentTime = Time.time;
				// Stretches the trail by the paused span so the segment drawn before the pause
				// does not vanish at once; it is reset to trailTime once that time has passed.
				trail.time = currentTime - pauseTime + trailTime;
				Invoke ("SetTrailTime", trailTime);
				Resume ();
			}
		}
		
		if (GameManager.instance.isShowingSolution) {
			return;
		}

		// Rotation uses the velocity read in the previous step, since vel is refreshed only below.
		transform.eulerAngles = Vector3.forward * RSMath.GetAngle (vel.x, vel.y, false);

		counter++;

		vel = rigidBody.velocity;
		speed = vel.magnitude;
		speed *= drag;
		srcVel *= drag;
		speedFactor *= drag;

		lastPos = rigidBody.position;

		elapsedTime += Time.fixedDeltaTime;

		// particle gets destroyed once it has been around for a while
		// and has slowed down. (that should
		// prevent sub-atomic particles to flood the place
		// in case a slow ball moves around
		// almost forever until it finally stops)
		if (elapsedTime > 1f && vel.magnitude < 12f) {
			Destroy (gameObject);
		}

		// have a quick look ahead whether the ball will hit something
		RaycastHit2D arcHit = Physics2D.Raycast (transform.position, rigidBody.velocity, lookAhead * speed, layer);
		if (arcHit.collider != null) {
			Vector3 crossProd = Vector3.Cross (arcHit.normal, vel.normalized);
			// a) it hits another particle directly, head on
			// b) just spawned, hits something close by
			if (Mathf.Abs (Vector3.Dot (arcHit.normal, -vel.normalized)) > 0.95f || (counter < 2 && arcHit.distance < 3f)) {
				// we just hit a freshly dug sand stripe
				// the particle disintegrates, the player should get stuck now..
				if (arcHit.collider.gameObject.layer == soilLayer) {
					Destroy (gameObject);
				}
			}
				
			// new direction: 90 degrees turned:
			Vector2 newDirection;
			// The sign of the cross product picks whichever tangent of the surface is closer to
			// the current motion, so the particle slides along the wall rather than turning back.
			if (crossProd.z < 0) {
				newDirection = Vector3.Cross (arcHit.normal, Vector3.forward);
			} else {
				newDirection = Vector3.Cross (arcHit.normal, -Vector3.forward);
			}

			// Does block have a rigid body and does it have some slow speed?
			Rigidbody2D collisionRigidBody = arcHit.collider.attachedRigidbody;
			// Deflection applies to static blocks and, about nine times in ten, to blocks at rest;
			// moving blocks let the particle pass straight on.
			if (collisionRigidBody == null
			    || (collisionRigidBody.velocity.magnitude < 0.1f
			        && Mathf.Abs (collisionRigidBody.angularVelocity) < 1f
			        && Random.value > 0.1f)
			    ) {
				// Faster particles turn harder: with damp 0.3 and speed 35 the weight is 0.3,
				// mixing 70% old direction with 30% tangent.
				float weight = (damp * speed / 35f);
				rigidBody.velocity = speed * ((1f - weight) * vel.normalized + weight * newDirection);
			}
		}

        // Project a perpendicular onto the trajectory, for spreading purposes:
        // Find direction to turn left/right
        Vector2 left = Vector3.Cross(rigidBody.velocity.normalized, Vector3.forward);
        Vector2 right = Vector3.Cross(rigidBody.velocity.normalized, -Vector3.forward);
        // Seek for walls in those direction. Let particles avoid virtual boundaries as well.
        RaycastHit2D leftHit = Physics2D.Raycast(transform.position, left, this.maxSpread, layer);
        RaycastHit2D rightHit = Physics2D.Raycast(transform.position, right, this.maxSpread, layer);
        // Sideways reach without a wall grows with speed: at speed 36 it is 36 * 0.5 * 5 / 45 = 2
        // units.
        float lateralSpeed = speed * 0.5f * maxSpread / 45f;	
        if (leftHit.collider != null) {
            left = leftHit.point;
        } else {
            left = rigidBody.position + lateralSpeed * left;
        }
        if (rightHit.collider != null) {
            right = rightHit.point;
        } else {
            right = rigidBody.position + lateralSpeed * right;
        }

        // project to side ( -1..+1 * scale) match spawning direction
        Vector2 target = 0.5f * (left + right) + 0.35f * lane * (left - right);
        // Moves 30% of the way to the target each step, so the lane is approached gradually rather
        // than snapped to.
        rigidBody.position = (1.0f - laneForceFactor) * rigidBody.position + laneForceFactor * target;

        // Keeps the dragged speed after the direction changes above.
        rigidBody.velocity = speed * rigidBody.velocity.normalized;
    }

    void OnCollisionEnter2D (Collision2D collision)
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Freezes the balls motion.
	/// </summary>
	private void Pause ()
	{
		Rigidbody2D r = transform.GetComponent<Rigidbody2D> ();
		if (r == null)
			return;
		if (paused) {
			Debug.Log ("already paused");
			return;
		}
		savedVelocity = r.velocity;
		savedAngularVelocity = r.angularVelocity;
		r.velocity = Vector2.zero;
		r.angularVelocity = 0;
		r.isKinematic = true;
		paused = true;
	}

	/// <summary>
	/// Resumes the ball. 
	/// </summary>
	private void Resume ()
	{
		Rigidbody2D r = transform.GetComponent<Rigidbody2D> ();
		if (r == null)
			return;
		if (!paused) {
			return;
		}
		r.isKinematic = false;
		r.velocity = savedVelocity;
		r.angularVelocity = savedAngularVelocity;
		r.WakeUp ();
		paused = false;
	}
}
