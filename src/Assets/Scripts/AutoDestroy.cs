/*
 * Counts TimeUntilDestroy down each frame and destroys its object once it goes negative.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	
	public float TimeUntilDestroy;
	
	private void Update () {
		TimeUntilDestroy -= Time.deltaTime;
		
		if(TimeUntilDestroy < 0) {
			Destroy(gameObject);
		}
	}
}
