/*
 * Military building behaviour whose turret spins idly until it fires. Firing resets the idle
 * countdown, and while a live target exists the turret turns to face it on the horizontal plane.
 */
using UnityEngine;
class BuildingMonoLookAtTarget : EntityMonoMilitary {
	
	public GameObject Turret;
	public float TimeBetweenTurretIdles;
	public float TimeUntilTurretIdle;
	public bool TurretIdling;
	public float TurretIdleSpinSpeed;

	public override WeaponProjectile FireWeapon(IEntity target) {
		TurretIdling = false;
		// Each shot restarts the countdown, so idling resumes only after TimeBetweenTurretIdles
		// passes without firing.
		TimeUntilTurretIdle = TimeBetweenTurretIdles;
		Instantiate(LaunchEffectPrefab, LaunchPoint.position, Quaternion.identity);
		return base.FireWeapon(target);
	}
	

	protected void Update () {
		if(TurretIdling) 
			Turret.transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * TurretIdleSpinSpeed);
		else {
			TimeUntilTurretIdle -= Time.deltaTime;
			if(TimeUntilTurretIdle <= 0f) 
				TurretIdling = true;
		}
		
		// Returns when there is no target or its object is gone, which leaves any idle spin
		// running.
		if((Entity as IMilitaryEntity).Target == null || (Entity as IMilitaryEntity).Target.Mono == null) 
			return;
		
		Vector3 toTarget = (Entity as IMilitaryEntity).Target.Position - Turret.transform.position;
		// Zeroing y keeps the turret's rotation to yaw only. A lerp factor of 1 means the full
		// target rotation is applied this frame.
		toTarget.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(toTarget);
		Turret.transform.rotation = Quaternion.Lerp(Turret.transform.rotation, targetRotation, 1f);
	}
}
