/*
 * A trap door variant whose door is pinned to its parent's origin every frame and can only turn. A
 * bomb pushes both ends of the door away from itself, so an off-centre blast spins it.
 */
using UnityEngine;

public class CrossScript : TrapDoorScript {
	
	
	void Update() {
		door.transform.localPosition = Vector3.zero;
	}
	
	public override void BombDidExplode( BombScript bomb ) {
		// Half the door's width along its right axis. Door position plus and minus this gives the
		// two ends.
		Vector3 point = door.transform.right * door.transform.localScale.x * 0.5f;
		Rigidbody2D body = door.GetComponent<Rigidbody2D>();
		if ( body != null ) {
			Vector3 delta;
			float dist;
			Vector3 point0 = door.transform.position + point;
			delta = point0 - bomb.transform.position;
			dist = delta.magnitude;		
			if ( dist < 6f * bomb.scale ) {
				dist = 6f * bomb.scale;
			}
			// Each end uses the ball formula scaled by 3, with the same 6 × bomb scale distance
			// floor, applied at that end so it produces torque.
			body.AddForceAtPosition( 3f * GameGlobals.bombForce * bomb.scale * delta.normalized / dist, point0, ForceMode2D.Impulse );
			point0 = door.transform.position - point;
			delta = point0 - bomb.transform.position;
			dist = delta.magnitude;		
			if ( dist < 6f * bomb.scale ) {
				dist = 6f * bomb.scale;
			}
			body.AddForceAtPosition( 3f * GameGlobals.bombForce * bomb.scale * delta.normalized / dist, point0, ForceMode2D.Impulse );
		}
	}
}
