/*
 * Watches the iron ball's speed. When it drops below 0.02 after moving, checks each level ball's
 * basket: if the ball lies within 0.15 of the point 0.67 above basketPos, it marks itself in the
 * basket, marks that ball item full and tells GameManager.
 */
using UnityEngine;
using DigIt;

public class IronBallScript : MonoBehaviour
{
	public bool inBasket;
	private Rigidbody2D rigidBody;
	private bool moving;

	// Use this for initialization
	void Start ()
	{
		rigidBody = GetComponent<Rigidbody2D> ();
	}

	// physics update
	void FixedUpdate ()
	{
		// A speed of exactly 0.02 changes neither state.
		if (rigidBody.velocity.magnitude > 0.02f && moving == false) {
			moving = true;
		} else if (rigidBody.velocity.magnitude < 0.02f && moving == true) {
			moving = false;

			if (!inBasket) {
				foreach (BallItem ball in DigIt.GameManager.instance.levelData.ballItems) {
					Vector2 dif = (Vector2)transform.position - (ball.basketPos + 0.67f * Vector2.up);

					// allow for a little margin, gap and cylinder radius included ~ 0.063..0.625
					if (dif.magnitude < 0.15f) {
						inBasket = true;
						Debug.Log ("iron ball lands in cup");

						ball.isFull = true;

						GameManager.instance.IronBallEnteredCup ();
                    }
                }
			}
		}
	}
}
