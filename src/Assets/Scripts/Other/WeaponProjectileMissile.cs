/*
 * Missile that turns toward the last known target position and flies to it at 150 units per
 * second.
 */
using UnityEngine;
using System.Collections;
public class WeaponProjectileMissile : WeaponProjectile {
	
	protected override void Update() {
		base.Update();
		transform.LookAt(LastTargetPosition);
		transform.position = Vector3.MoveTowards(transform.position, LastTargetPosition, Time.deltaTime * 150);
	}
	
	private IEnumerator cleanup() {
		enabled = false;
		Destroy(gameObject);
		yield break;
	}

	protected override void Start () {
		base.Start();
		// Calling cleanup() runs none of its body; it only builds an iterator that disables and
		// destroys the missile when stepped.
		HandleCleanup = cleanup();
	}
}
