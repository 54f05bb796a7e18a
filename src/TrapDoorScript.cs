/*
 * Trap-door obstacle whose door is a 2D physics body. Pause and Resume freeze and restore the
 * door's motion. RecordChanges and Playback save and replay its position and rotation, and a bomb
 * blast pushes the door.
 */
using UnityEngine;

public class TrapDoorScript : ObstacleScript
{
#pragma warning disable 649 // disable 'not assigned' warning (inspector-assigned)
    public GameObject door;
	public float lastRotation;
#pragma warning restore 649

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public override void Pause()
	{
		Rigidbody2D rb = door.GetComponent<Rigidbody2D>();
		if (rb == null)
			return;

		// Without this guard, a second Pause would overwrite the saved velocities with zeros.
		if (paused)
		{
			Debug.Log("already paused");
			return;
		}

        savedVelocity = rb.velocity;
        savedAngularVelocity = rb.angularVelocity;

        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;

        // Made kinematic with its velocities zeroed, the door stops reacting to forces while
        // paused.
        rb.isKinematic = true;
        paused = true;
	}

	public override void Resume()
	{
		Rigidbody2D rb = door.GetComponent<Rigidbody2D>();
		if (rb == null)
			return;

		if (paused == false)
			return;

        rb.isKinematic = false;
        rb.velocity = savedVelocity;
        rb.angularVelocity = savedAngularVelocity;
        rb.WakeUp();
        paused = false;
	}

	public override void RecordChanges(SolutionPlaybackFrame frame)
	{
		// A frame is recorded only when the door has turned at least 0.1 degrees since the last
		// recording.
		if (Mathf.Abs(lastRotation - door.transform.eulerAngles.z) < 0.1)
			return;

		Debug.Log("trapdoor record: " + door.transform.eulerAngles.z + " index:" + index);
		frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, index, this.transform.position, door.transform.eulerAngles.z, PlaybackAction.Default));

		lastPos = transform.position;
		lastRotation = door.transform.eulerAngles.z;
	}

	public override void Playback(SolutionPlayback playback)
	{
		if (playback.item == PlaybackItem.obstacle && playback.i == index)
		{
			transform.position = playback.ToVector3(transform.position.z);
			door.transform.eulerAngles = playback.ToEulerAngle();
		}
	}

	public virtual void BombDidExplode(BombScript bomb)
	{
		Debug.Log("here");
		Vector3 rVec = transform.position - bomb.transform.position;
		// The distance is floored at 6 times the bomb scale to limit the push from a close blast.
		float distance = rVec.magnitude;
		if (distance < 6 * bomb.scale) distance = 6 * bomb.scale;

		const float kForce = 3;

		// Check with rigid body if there is one
		Rigidbody2D rb = door.GetComponent<Rigidbody2D>();
		if (rb != null)
		{
			Debug.Log("here");
			// The impulse, 3 times bombForce times the bomb scale divided by the distance, is
			// applied off-center: one local x scale back along the door's right axis, so it also
			// turns the door.
			Vector2 pos = transform.position - door.transform.right * door.transform.localScale.x;
			rb.AddForceAtPosition(kForce * GameGlobals.bombForce * bomb.scale * rVec.normalized / distance, pos, ForceMode2D.Impulse);
		}
	}
}
