/*
 * Counts fixed steps while fuseOn, calls ball.Explode once at 600 and switches itself off. Every
 * step, lit or not, it slides the fuse texture and moves the spark from the last point toward
 * points[0] as the count grows.
 */
using UnityEngine;

using DigIt;

public class FuseScript : MonoBehaviour
{
	public Renderer rend;
	public Transform spark;
	public Transform[] points;
	public BallScript ball;
	public bool fuseOn;
	private int step;
	private int explodeSteps = 600;

	private void FixedUpdate ()
	{
		if (fuseOn) {
			step = Mathf.Min (step + 1, explodeSteps);

			if (step == explodeSteps) {
				ball.Explode ();
				fuseOn = false;
			}
		}

		
		float progress = 1.0f - 1.0f * step / explodeSteps;
		rend.material.SetTextureOffset ("_MainTex", new Vector2 (1 - progress, 0));

		float totalProgress = progress * (points.Length - 1);
		// With 4 points at step 300, progress 0.5 gives 1.5, so a = 1 and b = 2 and the spark sits
		// between those points.
		int a = Mathf.Clamp (Mathf.FloorToInt (totalProgress), 0, points.Length - 1);
		int b = Mathf.Clamp (Mathf.CeilToInt (totalProgress), 0, points.Length - 1);
		float subProgress = RSMath.ProgressInIntervall (totalProgress, a, b);
		Debug.Log ("progress: " + progress + ", " + a + ", " + b + ", " + subProgress);
		spark.position = RSLerp.LinearTween (points [a].position, points [b].position, subProgress, 1);
	}
}
