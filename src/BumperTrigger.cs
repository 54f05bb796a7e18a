/*
 * Forwards contacts from objects on the ball, obstacle or hinge layers to BumperScript.Bump, both
 * on first contact and on every step the contact lasts, so a body resting on the trigger fires the
 * bumper again once it is back to idle.
 */
using UnityEngine;

public class BumperTrigger : MonoBehaviour
{
	public BumperScript bumper;

	private int ballLayer;
	private int obstacleLayer;
	private int hingeLayer;

	// Use this for initialization
	void Start ()
	{
		ballLayer = LayerMask.NameToLayer ("ball");
		obstacleLayer = LayerMask.NameToLayer ("obstacle");
		hingeLayer = LayerMask.NameToLayer ("hinge");
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.gameObject.layer == ballLayer
		    || collision.gameObject.layer == obstacleLayer
		    || collision.gameObject.layer == hingeLayer) {
			bumper.Bump (collision);
		}
	}

	void OnCollisionStay2D (Collision2D collision)
	{
		if (collision.gameObject.layer == ballLayer
		    || collision.gameObject.layer == obstacleLayer
		    || collision.gameObject.layer == hingeLayer) {
			bumper.Bump (collision);
		}
	}
}
