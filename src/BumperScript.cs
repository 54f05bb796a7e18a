/*
 * Drives a spring-loaded bumper. When something hits it while idle, Bump pushes that body along
 * the bumper's up axis and calls BumpNow, which, if GameManager.TriggerBumper agrees, starts an
 * animation that FixedUpdate plays in stages: growing (0.1 s, height 1 to 5), bouncing (0.3 s, 5
 * to 4), shrinking (0.3 s, 4 to 1), then idle. The object is held at its start position every
 * physics step, and the animation halts while a solution is shown.
 */
using UnityEngine;

using DigIt;

public class BumperScript : MonoBehaviour
{
	private enum BumperState
	{
		idle, wait, growing, bouncing, shrinking
	}

	private BumperState state;
	public Rigidbody2D rb;
	private float elapsedTime;
	private float duration;
	private float height = 1;
	private float minHeight = 1f;
	private float middleHeight = 4f;
	private float maxHeight = 5f;
	public Transform bumper;
	public Transform spring;

	public AudioSource audioSource;

	private bool isReady;
	private Vector3 startPos;

	private Obstacle obstacle;

	// Use this for initialization
	void Start ()
	{
		isReady = true;
		height = minHeight;
		bumper.localPosition = Vector3.up * height;
		// The spring stretches only along y by height - 1: height 5 gives a y scale of 5, and
		// height 1 leaves it at 1.
		spring.localScale = Vector3.one + Vector3.up * (height - 1);

		obstacle = transform.GetComponent<ObstacleScript> ().obstacle;

		rb.isKinematic = true;
		startPos = transform.position;
	}

	public void Bump (Collision2D collision)
	{
		// Only an idle bumper pushes, so contacts reported during an animation do nothing.
		if (state == BumperState.idle) {
			collision.rigidbody.AddForceAtPosition (transform.up * 30f,
				collision.contacts [0].point,
				ForceMode2D.Impulse);
			
			BumpNow ();
		}
	}

	public void BumpNow ()
	{
		// Reachable from any state; if the manager allows it mid-animation, growing restarts from
		// minHeight.
		if (GameManager.instance.TriggerBumper (this)) {
			if (SettingsView.instance.soundOn) {
				audioSource.pitch = UnityEngine.Random.Range (0.95f, 1.05f);
				audioSource.Play ();
			}

			elapsedTime = 0;
			duration = 0.1f;
			state = BumperState.growing;
		}
	}

	void FixedUpdate ()
	{
		// Pinned before the solution check, so the bumper holds its place even while the animation
		// is halted.
		transform.position = startPos;

		if (GameManager.instance.isShowingSolution) {
			return;
		}

		switch (state) {

		case BumperState.idle:
			break;

		case BumperState.wait:
			state = BumperState.growing;
			break;

		case BumperState.growing:
			height = RSLerp.EaseOutCubic (minHeight, maxHeight, elapsedTime, duration);
			bumper.localPosition = Vector3.up * height;
			spring.localScale = Vector3.one + Vector3.up * (height - 1);

			// Clamping to duration makes the equality check exact, so each stage ends on its final
			// value; inside FixedUpdate, Time.deltaTime is the fixed step.
			elapsedTime = Mathf.Min (duration, elapsedTime + Time.deltaTime);
			if (elapsedTime == duration) {
				elapsedTime = 0;
				duration = 0.3f;
				state = BumperState.bouncing;
			}
			break;

		case BumperState.bouncing:
			height = RSLerp.EaseOutBounce (maxHeight, middleHeight, elapsedTime, duration);
			bumper.localPosition = Vector3.up * height;
			spring.localScale = Vector3.one + Vector3.up * (height - 1);

			elapsedTime = Mathf.Min (duration, elapsedTime + Time.deltaTime);
			if (elapsedTime == duration) {
				elapsedTime = 0;
				duration = 0.3f;
				state = BumperState.shrinking;
			}
			break;

		case BumperState.shrinking:
			height = RSLerp.EaseInOutCubic (middleHeight, minHeight, elapsedTime, duration);
			bumper.localPosition = Vector3.up * height;
			spring.localScale = Vector3.one + Vector3.up * (height - 1);

			elapsedTime = Mathf.Min (duration, elapsedTime + Time.deltaTime);
			if (elapsedTime == duration) {
				elapsedTime = 0;
				duration = 0.3f;
				state = BumperState.idle;
				height = minHeight;
				bumper.localPosition = Vector3.up * height;
				spring.localScale = Vector3.one + Vector3.up * (height - 1);
			}
			break;

		default:
			break;
		}
	}
}
