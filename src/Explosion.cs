/*
 * Shows an explosion sprite on the UI at a world position. Show reparents the object under the
 * game view, converts its world position into canvas coordinates and starts the Grow coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Explosion : MonoBehaviour {
	public Image image;
	RectTransform rTRN;
	RectTransform parentTRN;
	RectTransform canvasTRN;
	float offset;
	Vector3 currentPos;
	Vector2 sizeDelta;

	void Awake() {
		rTRN = transform as RectTransform;
	}

	public void Show( float size ) {
		parentTRN = GameView.instance.transform as RectTransform;
		canvasTRN = UIManager.instance.canvasTransform;
		transform.SetParent( parentTRN );
		// Sets the size Grow later scales from.
		transform.localScale = Vector3.one * size;
		sizeDelta = canvasTRN.sizeDelta;
		// The viewport point minus the canvas pivot, times canvas size. Example: viewport x 0.75,
		// pivot 0.5 and width 1080 give x = 270.
		currentPos = (Vector2)Camera.main.WorldToViewportPoint( transform.position ) - canvasTRN.pivot;
		currentPos.x *= canvasTRN.sizeDelta.x;
		currentPos.y *= canvasTRN.sizeDelta.y;
		// A z of −1 places the image in front of other UI.
		currentPos.z = -1f;
		rTRN.anchoredPosition3D = currentPos;
		StartCoroutine( Grow() );
		// Destroyed after 3 s even if Grow never finishes.
		Destroy( gameObject, 3f );
	}
	
	/// <summary>
	/// Grows from 1 to 1.5 times the size set in Show and fades out over 0.25 s, then destroys
	/// itself.
	/// </summary>
	IEnumerator Grow() {
		Vector3 scale = transform.localScale;
		float elapsedTime = 0f;
		float duration = 0.25f;
		float startSize = 1f;
		float endSize = 1.5f;
		float value;
		float alpha;
		while ( elapsedTime < duration ) {
			value = RSLerp.EaseOutCubic( startSize, endSize, elapsedTime, duration );
			alpha = RSLerp.EaseInCubic( 1f, 0f, elapsedTime, duration );
			transform.localScale = scale * value;
			Color color = Color.white;
			color.a = alpha;
			image.color = color;
			yield return new WaitForEndOfFrame();
			// Uses scaled deltaTime, so the animation pauses when timeScale is 0.
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.deltaTime );
		}
		Destroy( gameObject );
	}
}
