/*
 * Spins the fan and blows air particles along this object's up direction; both stop while
 * GameManager is showing a solution.
 */
using UnityEngine;
using DigIt;

public class TurbineScript : MonoBehaviour {

	public Transform fan;
	private int counter = 0;

	// Use this for initialization
	void Start () {
	}

	void FixedUpdate () {
		if (GameManager.instance.isShowingSolution) {
			return;
		}
		
		counter++;
		// One particle spawns every second fixed step, for example 25 per second at Unity's
		// default 0.02 s timestep.
		if (counter % 2 == 0) {
			SpawnAirParticle();
		}
	}

	void Update() {
		if (GameManager.instance.isShowingSolution) {
			return;
		}

		float speed = -600.0f;
		fan.Rotate(Vector3.up * Time.deltaTime * speed);
	}

	void SpawnAirParticle() {
		GameObject temp = Instantiate (PrefabManager.instance.getPrefab("AirParticle"));
		temp.name = "Air Particle";
		AirParticleScript script = temp.GetComponent<AirParticleScript>();
		temp.transform.SetParent(GameManager.instance.obstaclesParent.transform);

		// randX spreads spawns up to 2 units either side along the turbine's right axis and is
		// also passed to the particle.
		float randX = Random.Range(-1.0f, 1.0f);
		script.transform.position = transform.position + transform.up*0.0f + (2.0f*randX)*transform.right;

		float speed = 35.0f;
        script.Setup(speed*transform.up, randX);
	}
}
