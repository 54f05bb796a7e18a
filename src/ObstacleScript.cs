/*
 * Gives a physics obstacle its impact and rolling sounds, its responses to bomb blasts and device
 * tilt, pause and resume of its rigidbody, and recording and replay of its position for solution
 * playback. The collider tag picks the sound set: sand and soil share one, wall and stone share
 * another, and wood has its own. Setup must run before the physics and pause methods, since it
 * caches the Rigidbody2D they use and stores the obstacle data and index that recording and
 * playback read. Pause and Resume form a pair guarded by the paused flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ObstacleScript : MonoBehaviour {
	public AudioSource audioSource;
	public AudioSource rollSource;
	public AudioClip[] sandClips;
	public AudioClip[] woodClips;
	public AudioClip[] wallClips;
	public AudioClip[] bombClips;
	/// <summary>
	/// The clip set currently in use, checked so a sound from one surface is not cut off by a hit
	/// on another.
	/// </summary>
	AudioClip[] audioClips;
	public AudioClip sandLoop;
	public AudioClip wallLoop;
	public AudioClip woodLoop;
	Rigidbody2D rigidBody;
	[HideInInspector]
	public Obstacle obstacle;
	[HideInInspector]
	public bool paused;
	public Vector2 savedVelocity;
	public float savedAngularVelocity;
	public int index;
	public Vector3 lastPos;
	public Vector3 startPos;

	void OnCollisionEnter2D(Collision2D collision){
		if(audioSource == null)
			return;
		if(!SettingsView.instance.soundOn)
			return;
		// Hits slower than 1 unit per second in relative speed make no sound.
		if(collision.relativeVelocity.magnitude < 1.0f)
			return;
		AudioClip [] usedClips = new AudioClip[0];
		if(collision.collider.tag == "sand")
			usedClips = sandClips;
		if(collision.collider.tag == "soil")
			usedClips = sandClips;
		if(collision.collider.tag == "wood")
			usedClips = woodClips;
		if(collision.collider.tag == "wall")
			usedClips = wallClips;
		if(collision.collider.tag == "stone")
			usedClips = wallClips;
		// Tags not listed above leave the set empty, so collisions with them stay silent.
		if(usedClips.Length == 0)
			return;
		if(audioSource.isPlaying && audioClips != usedClips)
			return;
		audioClips = usedClips;
		AudioClip nextClip = audioClips[Random.Range(0, audioClips.Length)];
		// Rerolls until the clip differs from the last one played, but only when there is more
		// than one to choose from, which keeps the loop finite.
		while(audioClips.Length > 1 && nextClip == audioSource.clip)
			nextClip = audioClips[Random.Range(0, audioClips.Length)];
		audioSource.clip = nextClip;
		// Volume grows with impact speed: a relative speed of 10 gives 0.2.
		audioSource.volume = collision.relativeVelocity.magnitude * 0.02f;
		audioSource.Play();
	}
	/// <summary>
	/// Keeps one looping rolling sound matched to the surface in contact and scales its volume with
	/// the obstacle's own speed.
	/// </summary>
	void OnCollisionStay2D(Collision2D collision){
		if(rollSource == null)
			return;
		if(!SettingsView.instance.soundOn)
			return;
		AudioClip clip = null;
		if(collision.collider.tag == "wall")
			clip = wallLoop;
		if(collision.collider.tag == "stone")
			clip = wallLoop;
		if(collision.collider.tag == "sand")
			clip = sandLoop;
		if(collision.collider.tag == "soil")
			clip = sandLoop;
		if(collision.collider.tag == "wood")
			clip = woodLoop;
		// Contact resumed, so any fade-out started on exit is cancelled; stopping by name works
		// because FadeRoll is started by name.
		StopCoroutine("FadeRoll");
		// The loop restarts only when the surface changes, so staying on the same surface does not
		// restart the clip each physics step.
		if(clip != rollSource.clip){
			rollSource.clip = clip;
			rollSource.Play();
		}
		// Speed 8 gives volume 0.4, and any speed from 20 up gives full volume.
		rollSource.volume = Mathf.Clamp01(rigidBody.velocity.magnitude * 0.05f);
	}
	void OnCollisionExit2D(Collision2D collision){
		if(rollSource == null)
			return;
		AudioClip clip = null;
		if(collision.collider.tag == "wall")
			clip = wallLoop;
		if(collision.collider.tag == "stone")
			clip = wallLoop;
		if(collision.collider.tag == "sand")
			clip = sandLoop;
		if(collision.collider.tag == "soil")
			clip = sandLoop;
		if(collision.collider.tag == "wood")
			clip = woodLoop;
		// Fades only when the surface being left is the one whose loop is playing, so leaving a
		// wall while still on sand keeps the sand loop.
		if(clip == rollSource.clip)
			StartCoroutine("FadeRoll");
	}
	/// <summary>
	/// Eases the roll volume to zero over 0.2 s using RSLerp.EaseInCubic, measured in unscaled time
	/// so it still completes when the time scale is zero.
	/// </summary>
	IEnumerator FadeRoll(){
		float duration = 0.2f;
		float elapsedTime = 0.0f;
		float startVolume = rollSource.volume;
		while(elapsedTime < duration){
			rollSource.volume = RSLerp.EaseInCubic(startVolume, 0.0f, elapsedTime, duration);
			yield return new WaitForEndOfFrame();
			// Elapsed time is capped at the duration, so the last step of the loop reaches the end
			// of the curve exactly.
			elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
		}
		rollSource.volume = 0.0f;
	}
	virtual public void Setup(Obstacle obstacle, int index){
		this.obstacle = obstacle;
		this.index = index;
		// Starts the roll loop muted until a contact sets its volume.
		if(rollSource != null)
			rollSource.volume = 0.0f;
		rigidBody = GetComponent<Rigidbody2D>();
	}
	public void BombDidExplode(BombScript bomb){
		if(bomb == this)
			return;
		Vector3 forceVec = transform.position - bomb.transform.position;
		float distance = forceVec.magnitude;
		// Clamping the distance to at least 6 times the bomb scale caps the push on objects right
		// next to the blast.
		if(distance < 6.0f * bomb.scale)
			distance = 6.0f * bomb.scale;
		// Doubling the distance halves the push that other bombs receive.
		if(obstacle.type == LevelData.ObstacleType.Bomb)
			distance *= 2.0f;
		if(rigidBody != null){
			// Impulse is bombForce times scale over distance, pointing away from the bomb: at
			// scale 1 an object 12 units away gets half the push of one 6 or fewer units away.
			rigidBody.AddForce(GameGlobals.bombForce * bomb.scale * forceVec.normalized / distance, ForceMode2D.Impulse);
		}
	}
	public void DidTilt(Vector3 tilt){
		if(rigidBody != null){
			// Vertical tilt is amplified by 1.2 before being applied as a continuous force.
			tilt.y *= 1.2f;
			rigidBody.AddForce(GameGlobals.tiltForce * tilt, ForceMode2D.Force);
		}
	}
	virtual public void Pause(){
		if(rigidBody == null)
			return;
		if(paused)
			return;
		// Velocities are saved before zeroing so Resume can restore the exact motion; the
		// kinematic flag keeps physics from moving the body meanwhile.
		savedVelocity = rigidBody.velocity;
		savedAngularVelocity = rigidBody.angularVelocity;
		rigidBody.velocity = Vector2.zero;
		rigidBody.angularVelocity = 0.0f;
		rigidBody.isKinematic = true;
		paused = true;
	}
	virtual public void Resume(){
		if(rigidBody == null)
			return;
		if(!paused)
			return;
		rigidBody.isKinematic = false;
		rigidBody.velocity = savedVelocity;
		rigidBody.angularVelocity = savedAngularVelocity;
		// WakeUp makes sure a body that fell asleep while paused starts moving again.
		rigidBody.WakeUp();
		paused = false;
	}
	/// <summary>
	/// Adds a playback entry only when the obstacle has moved at least 0.01 units since the last
	/// recorded position; lastPos changes only when a record is written, so small drifts add up
	/// until they pass that threshold.
	/// </summary>
	virtual public void RecordChanges(SolutionPlaybackFrame frame){
		if(obstacle.type == LevelData.ObstacleType.Trapdoor)
			return;
		Vector3 distVec = lastPos - transform.position;
		float distance = distVec.magnitude;
		if(distance < 0.01f)
			return;
		SolutionPlayback sp = new SolutionPlayback(PlaybackItem.obstacle, index, transform.position, transform.eulerAngles.z, PlaybackAction.Default);
		frame.pList.Add(sp);
		lastPos = transform.position;
	}
	/// <summary>
	/// Applies only entries addressed to this obstacle's index, placing it at the recorded position
	/// and z rotation.
	/// </summary>
	virtual public void Playback(SolutionPlayback playback){
		if(obstacle.type == LevelData.ObstacleType.Trapdoor)
			return;
		if(playback.item == PlaybackItem.obstacle && playback.i == index){
			transform.position = playback.ToVector3(transform.position.z);
			// A zero startPos means not yet set, so the first applied entry becomes the reference
			// point.
			if(startPos == Vector3.zero)
				startPos = transform.position;
			transform.eulerAngles = playback.ToEulerAngle();
			// A bomb starts blinking once playback has moved it more than 1 unit from where its
			// replay began.
			if(obstacle.type == LevelData.ObstacleType.Bomb){
				if((startPos - transform.position).magnitude > 1)
					GetComponent<BombScript>().StartBlink();
			}
		}
	}
}
