/*
 * Flashes a basket when a ball of its colour hits it. HiliteBasket throttles hits, plays the
 * basket sound at a slightly varied pitch and restarts a coroutine. That coroutine tweens the
 * first material's emission to a fixed colour and back to the colour captured in Start. Setup
 * stores the BallItem that BallScript compares ball colours against.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasketScript : MonoBehaviour {
	public Renderer rend;
	public AudioSource audioSource;
	/// <summary>
	/// Time of the last accepted hit. Hits within 0.5 s of it are ignored, including their sound.
	/// </summary>
	float lastHit;
	
	Color srcColor;
	Color dstColor;
	
	[HideInInspector]
	public BallItem ballItem;
	
	int index;
	
	// Use this for initialization
	void Start () {
		// Read once and used as the colour every flash returns to.
		srcColor = rend.materials[0].GetColor( "_EmissionColor" );
		dstColor = new Color( 0.6901961f, 0.9411765f, 0.7529412f );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Setup( BallItem ballItem, int index ) {
		this.ballItem = ballItem;
		this.index = index;
	}
	
	public void HiliteBasket() {
		if ( Time.time < lastHit + 0.5f ) {
			return;			
		}
		lastHit = Time.time;
		if ( SettingsView.instance.soundOn ) {
			// Pitch varies by ±5% per hit.
			audioSource.pitch = UnityEngine.Random.Range( 0.95f, 1.05f );
			audioSource.Play();
		}
		// Restarting makes a new hit replace a flash still in progress.
		StopCoroutine( "HiliteBasketCR" );
		StartCoroutine( "HiliteBasketCR" );
	}
	
	/// <summary>
	/// Rises over 0.08 s and falls over 0.3 s using scaled deltaTime, so the flash stalls while
	/// timeScale is 0.
	/// </summary>
	IEnumerator HiliteBasketCR() {
		float elapsedTime = 0f;
		float duration = 0.08f;
		Debug.Log( "srcColor:" + srcColor );
		while ( elapsedTime < duration ) {
			Color color = RSLerp.LinearTween( srcColor, dstColor, elapsedTime, duration );
			rend.materials[0].SetColor( "_EmissionColor", color );
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.deltaTime );
			yield return new WaitForEndOfFrame();
		}
		elapsedTime = 0f;
		duration = 0.3f;
		while ( elapsedTime < duration ) {
			Color color = RSLerp.LinearTween( dstColor, srcColor, elapsedTime, duration );
			rend.materials[0].SetColor( "_EmissionColor", color );
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.deltaTime );
			yield return new WaitForEndOfFrame();
		}
	}
}
