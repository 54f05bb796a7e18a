/*
 * Pulls the camera back far enough that 40 world units fit across the screen, using the vertical
 * field of view. It raises the camera by the same distance divided by 2.25 and matches the canvas
 * plane distance.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
	private float aspect;
	private float fWidth = 40f;
	public Canvas canvas;
	private Camera cam;
	
	
	
	void Awake() {
		cam = Camera.main;
		UpdateCameraAspect();
	}
	
	void Start() {
		UpdateCameraAspect();
	}
	
	void LateUpdate() {
	}
	

	void UpdateCameraAspect() {
		float a = cam.aspect;
		// Caps the aspect at 9:16, so a 3:4 screen (0.75) is framed as 0.5625 while a narrower
		// phone keeps its own aspect.
		a = Mathf.Min( a, 9f / 16f );
		// Recomputes only when the capped aspect changes. The stored aspect starts at 0, so the
		// first call always moves the camera.
		if ( aspect != a ) {
			aspect = a;
			// Example: aspect 0.5625 needs a height of 71.1. With a 60° field of view that is 71.1
			// / 1.155 ≈ 61.6 back, and y becomes 61.6 / 2.25 ≈ 27.4.
			float dist = fWidth / aspect;
			dist /= 2f * Mathf.Tan( 0.5f * cam.fieldOfView * Mathf.Deg2Rad );
			Vector3 newPos = cam.transform.position;
			newPos.z = -dist;
			newPos.y = dist / 2.25f;
			transform.position = newPos;
			canvas.planeDistance = Mathf.Abs( newPos.z );
		}
	}
}
