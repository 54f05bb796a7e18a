/*
 * Runs a bomb that arms on a hard hit or on fast contact, then blinks and beeps at a shortening
 * interval. It detonates once its speed drops below 2.1, or at once on an impact above 15.
 * Detonation goes through GameManager.TriggerBombExplosion, and only a true result hides the bomb,
 * removes it from physics, plays a size-pitched sound and vibrates. aboutToExplode and exploding
 * keep blinking from starting more than once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapticPlugin;
using DigIt;

public class BombScript : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip[] bombClips;
	public AudioClip beepClip;
	public Renderer renderer;
	Rigidbody2D rigidBody;
	int soilLayer;
	Vector2 vel;
	float speed;
	bool aboutToExplode = false;
	bool exploding = false;
	
	public float scale;
	
	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody2D>();
		soilLayer = LayerMask.NameToLayer( "soil" );
		// Size relative to an x scale of 5, e.g. 7.5 gives 1.5. It feeds push strength on balls
		// and the explosion pitch.
		scale = transform.localScale.x / 5f;
	}
	
	void FixedUpdate () {
		if ( exploding ) {
			return;
		}
		// No detonation check runs while physics is paused.
		if ( GameManager.instance.physicsPaused ) {
			return;
		}
		vel = rigidBody.velocity;
		speed = vel.magnitude;
		// An armed bomb goes off once it has slowed below 2.1.
		if ( aboutToExplode && speed < 2.1f ) {
			ExplodeNow();
		}
	}
	
	public void ExplodeNow() {
		// A false result leaves the bomb armed and simulated.
		if ( GameManager.instance.TriggerBombExplosion( this ) ) {
			StopBlink();
			exploding = true;
			aboutToExplode = true;
			gameObject.layer = LayerMask.NameToLayer( "hidden" );
			// Turning simulation off takes the bomb out of physics, so no further collision
			// callbacks arrive.
			rigidBody.simulated = false;
			aboutToExplode = false;
			if ( SettingsView.instance.soundOn ) {
				AudioClip clip = bombClips[UnityEngine.Random.Range( 0, bombClips.Length )];
				// Bigger bombs sound lower, e.g. scale 2 gives pitch 0.5.
				audioSource.pitch = 1f / scale;
				audioSource.clip = clip;
				audioSource.Play();
			}
			if(SettingsView.instance.vibrateOn){
				TapticManager.Impact(ImpactFeedback.Medium);
			}
		}
	}
	
	void OnCollisionStay2D( Collision2D other ) {
		if ( rigidBody.velocity.magnitude > 2.1f && !aboutToExplode && !exploding ) {
			StartBlink();
		}
	}

	void OnCollisionEnter2D( Collision2D other ) {
		float speed = rigidBody.velocity.magnitude;
		// Arms on impacts above 5 relative speed.
		if ( other.relativeVelocity.magnitude > 5f && !aboutToExplode && !exploding ) {
			StartBlink();
		}
		// Above 15 the bomb detonates without arming first, except against objects tagged
		// "bumper".
		if ( other.relativeVelocity.magnitude > 15f && other.transform.tag != "bumper" ) {
			ExplodeNow();
		}
	}
	
	public void StartBlink() {
		if ( aboutToExplode ) {
			return;
		}
		if ( exploding ) {
			return;
		}
		StartCoroutine( "Blink_CR" );
		aboutToExplode = true;
	}
	
	public void StopBlink() {
		StopCoroutine( "Blink_CR" );
	}
	
	/// <summary>
	/// The full interval eases from 0.5 s to 0.1 s over 2 s of real time measured from startTime.
	/// Each cycle waits half the interval, flashes red and beeps, waits the other half, then dims.
	/// While a solution is shown, a cycle has no flash or beep and elapsed time isn't advanced.
	/// </summary>
	IEnumerator Blink_CR() {
		float elapsedTime = 0f;
		float duration = 2f;
		float startWait = 0.5f;
		float startTime = 	Time.time;
		float endWait = 0.1f;
		while ( elapsedTime <= duration ) {
			float waitTime = RSLerp.EaseOutCubic( startWait, endWait, elapsedTime, duration );
			yield return new WaitForSeconds( waitTime * 0.5f );
			if ( !GameManager.instance.isShowingSolution ) {
				renderer.materials[1].SetColor( "_EmissionColor", Color.red );
				if ( SettingsView.instance.soundOn ) {
					audioSource.clip = beepClip;
					audioSource.pitch = 1;
					audioSource.Play();
				}
				yield return new WaitForSeconds( waitTime * 0.5f );
				renderer.materials[1].SetColor( "_EmissionColor", Color.red * 0.1f );
				elapsedTime = Mathf.Min( duration, Time.time - startTime );
			}
		}
	}
}
