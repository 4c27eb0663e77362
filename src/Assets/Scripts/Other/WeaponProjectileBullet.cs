/*
 * Bullet projectile that flies toward its target's last known position at 400 units per second,
 * with a cleanup routine that keeps the trail for one second.
 */
using UnityEngine;
using System.Collections;
class WeaponProjectileBullet : WeaponProjectile { 
	
	protected override void Start() {
		base.Start();
		// Only creates the cleanup coroutine and stores it in HandleCleanup; it is not started
		// here.
		HandleCleanup = cleanup();
	}
	
	protected override void Update() {
		base.Update();
		transform.position = Vector3.MoveTowards(transform.position, LastTargetPosition, Time.deltaTime * 400);
	}
	
	private IEnumerator cleanup() {
		enabled = false;
		GameObject trail = GetComponentInChildren<TrailRenderer>().gameObject;
		// Detaching the trail keeps it visible for the one-second wait after the bullet stops
		// updating.
		trail.transform.parent = null;
		yield return new WaitForSeconds(1);
		Destroy(trail);
		Destroy(gameObject);
	}
}
