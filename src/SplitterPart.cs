/*
 * A debris fragment. Init paints it with the game's sand texture and colour, stores its size and
 * lifetime, and starts Shrink, which eases its scale from size to nearly zero over the lifetime
 * and then destroys it. Hard collisions play a random clip chosen by the tag of what was hit, with
 * volume scaled by impact speed and size.
 */
using UnityEngine;
using System.Collections;
using DigIt;

public class SplitterPart : MonoBehaviour {
    public float size;
    public float lifeTime;
    public new Renderer renderer;
    public AudioSource audioSource;

    public AudioClip[] sandClips;
    public AudioClip[] woodClips;
    public AudioClip[] wallClips;

    /// <summary>
    /// The clip set last played, used to tell impacts on a different surface from repeat impacts on
    /// the same one.
    /// </summary>
    AudioClip[] audioClips;

    public void Init(float size, float lifeTime) {
        this.renderer.material.SetTexture("_MainTex", GameManager.instance.sandTexture);
        this.renderer.material.SetColor("_Color", GameManager.instance.sandColor);

        this.size = size;
        this.lifeTime = lifeTime;
        this.StartCoroutine("Shrink");
    }

    IEnumerator Shrink() {
        float elapsedTime = 0;
        float duration = this.lifeTime;

        float startSize = this.size;
        // A tiny non-zero end size keeps the scale from reaching zero before the object is
        // destroyed.
        float endSize = 0.00001f;

        while (elapsedTime < duration) {
            float value = RSLerp.EaseInCubic(startSize, endSize, elapsedTime, duration);
            this.transform.localScale = Vector3.one * value;

            yield return new WaitForEndOfFrame();

            // Unscaled time keeps the shrink running whatever Time.timeScale is.
            elapsedTime = Mathf.Min(duration, elapsedTime + Time.unscaledDeltaTime);
        }

        Destroy(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Impacts slower than 8 units are silent.
        if (collision.relativeVelocity.magnitude < 8)
            return;

		if (SettingsView.instance.soundOn)
		{
	        AudioClip[] clips = new AudioClip[0];
	        // Stone reuses the wall clips; any other tag leaves the list empty, and no sound
	        // plays.
	        if (collision.collider.tag == "soil") clips = this.sandClips;
	        if (collision.collider.tag == "wood") clips = this.woodClips;
	        if (collision.collider.tag == "wall") clips = this.wallClips;
	        if (collision.collider.tag == "stone") clips = this.wallClips;

	        if (clips.Length == 0) return;
	        // While a clip from another set is playing, the new impact is ignored; an impact of
	        // the same set replaces the clip.
	        if (this.audioSource.isPlaying && this.audioClips != clips) return;

	        this.audioClips = clips;
	        AudioClip clip = this.audioClips[UnityEngine.Random.Range(0, this.audioClips.Length)];
	        // This picks again until the clip differs from the current one, but only when there is
	        // more than one to choose from.
	        while (clip == audioSource.clip && this.audioClips.Length > 1) {
	            clip = this.audioClips[UnityEngine.Random.Range(0, this.audioClips.Length)];
	        }

	        this.audioSource.clip = clip;
	        // An impact at speed 10 with size 0.5 gives a volume of 10 × 0.02 × 0.5 = 0.1.
	        this.audioSource.volume = collision.relativeVelocity.magnitude * 0.02f * this.size;
	        this.audioSource.Play();
		}
    }
}
