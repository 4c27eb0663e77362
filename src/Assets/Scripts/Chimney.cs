/*
 * Spawns a copy of SmokeParticle at this object's position at a fixed interval, taken from the
 * particle's own ExplosionParticle emission interval.
 */
using UnityEngine;

public class Chimney : MonoBehaviour {
	
	public float TimeBetweenSmoke;
	private float TimeUntilSmoke;
	
	public GameObject SmokeParticle;
	
	void Start() {
		// Replaces any inspector value, so the particle prefab alone sets the smoke rate.
		TimeBetweenSmoke = SmokeParticle.GetComponent<ExplosionParticle>().TimeBetweenEmissions;
	}
	
	void Update () {
		TimeUntilSmoke -= Time.deltaTime;
		
		// TimeUntilSmoke starts at zero, so the first puff appears on the first frame.
		if(TimeUntilSmoke <= 0) {
			Instantiate(SmokeParticle, transform.position, Quaternion.identity);
			TimeUntilSmoke = TimeBetweenSmoke;
		}
	}
}
