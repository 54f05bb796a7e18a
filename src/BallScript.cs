/*
 * Runs one ball in a level. Setup binds it to a BallItem and caches the layers and Rigidbody2D
 * that the physics callbacks use. FixedUpdate brakes and stops the ball, and a ball that comes to
 * rest is checked against the baskets, with results reported to GameManager. Collision callbacks
 * adjust the bounce speed, turn the visual toward the contact point, squash the mesh, highlight
 * baskets, vibrate and play impact or rolling sounds. Bombs, tilt, pause and resume, and solution
 * recording and playback reach the ball through its public methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TapticPlugin;
using DigIt;

public class BallScript : MonoBehaviour {
	[HideInInspector]
	public bool inBasket;
	[HideInInspector]
	public bool belowBasket;
	[HideInInspector]
	public bool isMoving;
	[HideInInspector]
	public BallItem ballItem;
	[HideInInspector]
	public float speed = 0;
	public Material[] materials;
	public Renderer renderer;
	public Renderer shine;
	public Transform scaleObject;
	public Transform rotateObject;
	public Transform shineObject;
	[HideInInspector]
	public Material currentMaterial;
	public AudioSource rollSource;
	public AudioClip sandLoop;
	public AudioClip wallLoop;
	public AudioClip woodLoop;
	public AudioSource audioSource;
	public AudioClip[] sandClips;
	public AudioClip[] woodClips;
	public AudioClip[] wallClips;
	public AudioClip[] ballClips;
	/// <summary>
	/// The clip set last used for an impact sound. While that sound still plays, an impact that
	/// needs a different set is dropped.
	/// </summary>
	AudioClip[] audioClips;
	public float scale = 1f;
	Rigidbody2D rigidbody;
	int soilLayer;
	int obstacleLayer;
	int basketLayer;
	int airLayer;
	/// <summary>
	/// Velocity from the last FixedUpdate. OnCollisionEnter2D compares its direction with the
	/// velocity after the solver has resolved the hit.
	/// </summary>
	Vector2 vel;
	[HideInInspector]
	public bool paused;
	Vector2 savedVelocity;
	/// <summary>
	/// Z rotation toward the most recent contact point. Update applies it to rotateObject.
	/// </summary>
	Vector3 ballAngle = Vector3.zero;
	float savedAngularVelocity = 0f;
	/// <summary>
	/// Position last written to a playback frame. It starts at the origin, so the first
	/// RecordChanges call records the ball unless it sits within 0.01 of the origin.
	/// </summary>
	Vector3 lastPos = Vector3.zero;
	/// <summary>
	/// Time the last squash started. Squashes are limited to one per 0.3 s.
	/// </summary>
	float lastSquish;
	
	/// <summary>
	/// Identifies this ball in playback entries. Playback applies only entries whose i matches.
	/// </summary>
	public int index;
	
	/// <summary>
	/// With the admin ball override on, the item's colour is replaced before the material is
	/// chosen. Material, shine visibility, basket matching and basket checks then all use the new
	/// colour. Only colours 0 to 2 keep the shine object. rollSource starts silent and
	/// OnCollisionStay2D raises it.
	/// </summary>
	public void Setup( BallItem ballItem, int index ) {
		this.ballItem = ballItem;
		if ( AdminSettingsView.instance.ballOn ) {
			ballItem.ballColor = (BallColor)AdminSettingsView.instance.ballIndex;
		}
		this.index = index;
		shine.material.renderQueue = 2000;
		rigidbody = GetComponent<Rigidbody2D>();
		soilLayer = LayerMask.NameToLayer( "soil" );
		gameObject.layer = LayerMask.NameToLayer( "ball" );
		renderer.gameObject.layer = LayerMask.NameToLayer( "ball" );
		basketLayer = LayerMask.NameToLayer( "basket_ball" );
		airLayer = LayerMask.NameToLayer( "air" );
		obstacleLayer = LayerMask.NameToLayer( "obstacle" );
		// materials needs an entry for every BallColor value used in levels.
		currentMaterial = materials[(int)ballItem.ballColor];
		renderer.material = currentMaterial;
		shineObject.gameObject.SetActive( (int)ballItem.ballColor < 3 );
		if ( AdminSettingsView.instance.ballOn ) {
			renderer.material.SetColor( "_Color", AdminSettingsView.instance.ballColor );
			renderer.material.SetColor( "_Emission", AdminSettingsView.instance.ballColor * 0.25f );
		}
		rollSource.volume = 0f;
	}
	
	public Material GetBasketMaterial() {
		// Colours above 3 fall back to materials[0]. Colours 0 to 3 map directly.
		if ( (int)ballItem.ballColor > 3 ) {
			return materials[0];
		}
		return materials[(int)ballItem.ballColor];
	}
	
	void Update () {
		// Keeps the contact-facing angle on rotateObject and the renderer aligned with the body's
		// own rotation.
		rotateObject.eulerAngles = ballAngle;
		renderer.transform.eulerAngles = transform.eulerAngles;
	}
	void FixedUpdate() {
		vel = rigidbody.velocity;
		speed = vel.magnitude;
		if ( !isMoving && speed > 0.5 ) {
			isMoving = true;
		}
		// Extra rolling friction: below 2 units/s the speed drops by 0.01 per physics step and the
		// direction is kept. A ball at 1.0 therefore nears the 0.01 stop threshold after about 99
		// steps, unless other forces act on it.
		if ( isMoving && speed < 2f ) {
			speed -= 0.01f;
			if ( speed < 0f ) {
				speed = 0f;
			}
			rigidbody.velocity = speed * rigidbody.velocity.normalized;
		}
		if ( isMoving && speed < 0.01 ) {
			rigidbody.velocity = Vector3.zero;
			speed = 0f;
			vel = Vector3.zero;
			isMoving = false;
			// The basket check runs first because it marks the basket it lands in as full.
			// CheckIfBelowBasket skips full baskets, so a ball resting in a basket isn't also
			// judged below it.
			CheckBallInBasket();
			CheckIfBelowBasket();
		}
	}
	
	public void Explode() {
		// Explosion and lost ball are reported with the flag true. Both objects then move to the
		// "hidden" layer.
		GameManager.instance.TriggerBallExplosion( this );
		GameManager.instance.BallIsLost( true );
		gameObject.layer = LayerMask.NameToLayer( "hidden" );
		renderer.gameObject.layer = LayerMask.NameToLayer( "hidden" );
	}


	void LateUpdate() {
		// Runs after Update so the shine's world rotation stays at zero however the ball turns.
		shineObject.eulerAngles = Vector3.zero;
	}
	
	public void CheckIfBelowBasket() {
		if ( !belowBasket ) {
			// Starts from the ball's own height and raises it to the highest open basket of the
			// same colour. Example: ball at y 3 and an open matching basket at y 5 reports a lost
			// ball; a basket at y 2 changes nothing.
			float maxY = transform.position.y;
			foreach ( BallItem ball in GameManager.instance.levelData.ballItems ) {
				float basketY = ball.basketPos.y;
				if ( !ball.isFull && ball.ballColor == ballItem.ballColor && basketY > maxY ) {
					maxY = basketY;
				}
			}
			if ( maxY > transform.position.y ) {
				belowBasket = true;
				GameManager.instance.BallIsLost( false );
			}
		}
	}
	
	public void CheckBallInBasket() {
		if ( !inBasket ) {
			// Measures the distance to each basket's mouth, 0.67 above basketPos. Within 0.15,
			// that basket is marked full even when the colours differ, a wrong colour also reports
			// a lost ball, and BallEnteredBasket gets the match result.
			foreach ( BallItem ball in GameManager.instance.levelData.ballItems ) {
				Vector2 basketPos = ball.basketPos;
				// For a colour-0 ball, a basket with negative y is measured at the fixed point
				// (35, 10) instead.
				if ( ball.basketPos.y < 0 && (int)ballItem.ballColor == 0 ) {
					basketPos = new Vector3( 35, 10 );
				}
				float dist = ( (Vector2)transform.position - ( basketPos + 0.67f * Vector2.up ) ).magnitude;
				if ( dist < 4 ) {
					Debug.Log( "dist:" + dist );
				}
				if ( dist < 0.15f ) {
					inBasket = true;
					bool isOk = ball.ballColor == ballItem.ballColor;
					if ( !isOk ) {
						GameManager.instance.BallIsLost( false );
					}
					ball.isFull = true;
					GameManager.instance.BallEnteredBasket( this, ball, isOk );
				}
			}
		}
	}
	
	void OnCollisionEnter2D( Collision2D collision ) {
		if ( collision.gameObject.layer == airLayer ) {
			return;
		}
		// On soil, or on "arc" obstacles while moving, the new speed is pulled back toward the
		// pre-impact speed in proportion to how little the direction changed. A dot product below
		// 0.7 counts as 0. Example: before 5, after 4, dot 0.9 gives 4 + 0.9 × (5 − 4) − 0.1 =
		// 4.8.
		if ( collision.gameObject.layer == soilLayer || ( collision.gameObject.layer == obstacleLayer && collision.gameObject.tag == "arc" && isMoving ) ) {
			float speed0 = rigidbody.velocity.magnitude;
			float dotValue = Vector2.Dot( vel.normalized, rigidbody.velocity.normalized );
			if ( dotValue < 0.7 ) {
				dotValue = 0;
			}
			speed = speed0 + dotValue * ( speed - speed0 ) - 0.1f;
			if ( speed < 0 ) {
				speed = 0f;
			}
			rigidbody.velocity = speed * rigidbody.velocity.normalized;
		}
		Vector2 point = collision.contacts[0].point;
		// Turns the visual toward the contact point even for soft touches, before the speed cutoff
		// below.
		ballAngle = Vector3.forward * RSMath.GetAngle( point.x - transform.position.x, point.y - transform.position.y );
		float speedAbs = collision.relativeVelocity.magnitude;
		// Contacts with relative speed under 1 get no squash, basket highlight or sound.
		if ( speedAbs < 1f ) {
			return;
		}
		if ( speedAbs > 6f && Time.time > lastSquish + 0.3f ) {
			// Restarting replaces a running squash. Its strength comes from the contact's relative
			// speed.
			StopCoroutine( "Squish_CR" );
			StartCoroutine( "Squish_CR", collision.contacts[0].relativeVelocity.magnitude );
			lastSquish = Time.time;
		}
		if ( collision.gameObject.layer == basketLayer ) {
			Debug.Log( "collide with basket" );
			BasketScript basketScript = collision.gameObject.GetComponent<BasketScript>();
			// Only a basket of the ball's own colour lights up. Any basket hit above 12 vibrates
			// when vibration is enabled.
			if ( basketScript.ballItem.ballColor == ballItem.ballColor ) {
				basketScript.HiliteBasket();
			}
			if ( speedAbs > 12 && SettingsView.instance.vibrateOn ) {
				TapticManager.Impact( ImpactFeedback.Medium );
			}
		}
		if ( SettingsView.instance.soundOn ) {
			// Tags not listed below use the sand clips.
			AudioClip[] newClips = sandClips;
			if ( collision.collider.tag == "sand" ) {
				newClips = sandClips;
			}
			if ( collision.collider.tag == "soil" ) {
				newClips = sandClips;
			}
			if ( collision.collider.tag == "wood" ) {
				newClips = woodClips;
			}
			if ( collision.collider.tag == "wall" ) {
				newClips = wallClips;
			}
			if ( collision.collider.tag == "stone" ) {
				newClips = wallClips;
			}
			if ( collision.collider.tag == "ball" ) {
				newClips = ballClips;
			}
			// A sound from a different set is never cut off. The same set restarts with a new
			// clip.
			if ( audioSource.isPlaying && audioClips != newClips ) {
				return;
			}
			audioClips = newClips;
			// Volume is 1% of impact speed, e.g. 20 gives 0.2.
			audioSource.volume = collision.relativeVelocity.magnitude * 0.01f;
			AudioClip clip = audioClips[UnityEngine.Random.Range( 0, audioClips.Length )];
			// Draws again until the clip differs from the one played last.
			while ( clip == audioSource.clip ) {
				clip = audioClips[UnityEngine.Random.Range( 0, audioClips.Length )];
			}
			audioSource.clip = clip;
			audioSource.Play();
		}
	}

	void OnCollisionStay2D( Collision2D collision ) {
		if ( SettingsView.instance.soundOn ) {
			// Chooses the rolling loop from the surface tag. Untagged surfaces leave rollSource
			// with no clip. Stopping FadeRoll keeps a pending fade from muting continued contact.
			AudioClip newClip = null;
			if ( collision.collider.tag == "wall" ) {
				newClip = wallLoop;
			}
			if ( collision.collider.tag == "stone" ) {
				newClip = wallLoop;
			}
			if ( collision.collider.tag == "sand" ) {
				newClip = sandLoop;
			}
			if ( collision.collider.tag == "soil" ) {
				newClip = sandLoop;
			}
			if ( collision.collider.tag == "wood" ) {
				newClip = woodLoop;
			}
			StopCoroutine( "FadeRoll" );
			if ( newClip != rollSource.clip ) {
				rollSource.clip = newClip;
				rollSource.Play();
			}
			// Volume is 5% of speed, clamped: 10 gives 0.5 and 20 or more gives 1.
			rollSource.volume = Mathf.Clamp01( rigidbody.velocity.magnitude * 0.05f );
		}
		Vector2 point = collision.contacts[0].point;
		ballAngle = Vector3.forward * RSMath.GetAngle( point.x - transform.position.x, point.y - transform.position.y );
	}
	
	void OnCollisionExit2D( Collision2D collision ) {
		AudioClip clip = null;
		if ( collision.collider.tag == "wall" ) {
			clip = wallLoop;
		}
		if ( collision.collider.tag == "stone" ) {
			clip = wallLoop;
		}
		if ( collision.collider.tag == "sand" ) {
			clip = sandLoop;
		}
		if ( collision.collider.tag == "soil" ) {
			clip = sandLoop;
		}
		if ( collision.collider.tag == "wood" ) {
			clip = woodLoop;
		}
		// Fades only when the surface being left uses the loop that is playing. Leaving one
		// surface while rolling on a different type keeps the sound.
		if ( clip == rollSource.clip ) {
			StartCoroutine( "FadeRoll" );
		}
	}
	
	/// <summary>
	/// Eases the roll volume to zero over 0.2 s of unscaled time, so it finishes even when
	/// timeScale is 0. It ends at exactly 0.
	/// </summary>
	IEnumerator FadeRoll() {
		float duration = 0.2f;
		float elapsedTime = 0f;
		float startVolume = rollSource.volume;
		while ( elapsedTime < duration ) {
			rollSource.volume = RSLerp.EaseInCubic( startVolume, 0f, elapsedTime, duration );
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.unscaledDeltaTime );
		}
		rollSource.volume = 0f;
	}
	
	IEnumerator Squish_CR( float speed ) {
		// The squash amount grows with impact speed over the 0 to 40 range, eased toward 0.1.
		// Width shrinks and height grows by that amount, then both bounce back to 1 over 1 s of
		// unscaled time while depth stays 1.
		float amount 		 = RSLerp.EaseInCubic( 0f, 0.1f, RSMath.ProgressInIntervall( speed, 0f, 40f ), 1f );
		float elapsedTime 	 = 0f;
		float duration 		 = 1f;
		float startWidth 	 = 1f - amount;
		float startHeight 	 = 1f + amount;
		while ( elapsedTime < duration ) {
			float width = RSLerp.EaseOutBounce( startWidth, 1f, elapsedTime, duration );
			float height = RSLerp.EaseOutBounce( startHeight, 1f, elapsedTime, duration );
			scaleObject.localScale = Vector3.up * height + Vector3.right * width + Vector3.forward;
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min( duration, elapsedTime + Time.unscaledDeltaTime );
		}
		scaleObject.localScale = Vector3.one;
	}

	void OnTriggerEnter2D( Collider2D other ) {
		// Any trigger object on layer 14 is deactivated on contact.
		if ( other.gameObject.layer == 14 ) {
			other.gameObject.SetActive( false );
		}
	}

	public void BombDidExplode( BombScript bomb ) {
		if ( inBasket ) {
			return;
		}
		// The impulse points from the bomb to the ball with magnitude bombForce × scale /
		// distance. Distance is floored at 6 × scale, so any ball closer than that gets the same
		// push. Example: scale 1 and distance 2 is treated as 6, giving 300 / 6 = 50.
		Vector3 delta = transform.position - bomb.transform.position;
		float dist = delta.magnitude;		
		if ( dist < 6f * bomb.scale ) {
			dist = 6f * bomb.scale;
		}
		if ( dist == 0f ) {
			return;
		}

		if ( rigidbody != null ) {
			rigidbody.AddForce( GameGlobals.bombForce * bomb.scale * delta.normalized / dist, ForceMode2D.Impulse );
		}
	}
	
	public void DidTilt( Vector3 tilt ) {
		if ( rigidbody != null ) {
			// Vertical tilt is boosted 1.2 times before being applied as a continuous force.
			tilt.y *= 1.2f;
			rigidbody.AddForce( GameGlobals.tiltForce * tilt, ForceMode2D.Force );
		}
	}
	
	public void Pause() {
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if ( body == null ) {
			return;
		}
		// A second Pause is ignored so the saved velocities aren't overwritten with the zeros set
		// below.
		if ( paused ) {
			return;
		}
		savedVelocity = body.velocity;
		savedAngularVelocity = body.angularVelocity;
		body.velocity = Vector2.zero;
		body.angularVelocity = 0f;
		body.isKinematic = true;
		paused = true;
	}
	
	public void Resume() {
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if ( body == null ) {
			return;
		}
		if ( !paused ) {
			return;
		}
		body.isKinematic = false;
		body.velocity = savedVelocity;
		body.angularVelocity = savedAngularVelocity;
		// After restoring velocities and waking the body, the basket check runs at once, without
		// waiting for the ball to stop.
		body.WakeUp();
		paused = false;
		CheckBallInBasket();
	}

	public void RecordChanges( SolutionPlaybackFrame frame ) {
		// Only movement of at least 0.01 since the last recorded position adds an entry, so
		// resting balls add nothing to a frame.
		if ( ( lastPos - transform.position ).magnitude >= 0.01f ) {
			frame.pList.Add( new SolutionPlayback( PlaybackItem.ball, index, transform.position, transform.eulerAngles.z, PlaybackAction.Default ) );
			lastPos = transform.position;
		}
	}

	public void Playback( SolutionPlayback playback ) {
		if ( playback.item == PlaybackItem.ball && playback.i == index ) {
			// Keeps the current z, since the playback position is rebuilt with it.
			transform.position = playback.ToVector3( transform.position.z );
			transform.eulerAngles = playback.ToEulerAngle();
		}
	}
}
