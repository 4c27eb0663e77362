/*
 * Plays an optional thrust sound on start, then each frame notes the target's position. Once
 * within 2 units of that position it spawns an explosion, with an optional hit sound, when
 * ExplodeOnHit is set and the shot is not a death blow. A death blow runs DestroyTarget instead.
 * Either way, it then starts the HandleCleanup coroutine if one has been assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class WeaponProjectile : MonoBehaviour
{
	public Transform Target;
	public Vector3 LastTargetPosition;
	public Action DestroyTarget;
	public bool IsDeathBlow;
	public bool PlayHitSound;
	public bool PlayThrustSound;

	public AudioClip ThrustSound;
	public AudioClip HitSound;

	public bool ExplodeOnHit;
	public GameObject ExplosionPrefab;
	public GameObject ExplosionInstance;
	protected IEnumerator HandleCleanup;
	public AudioSource Audio;
	
	protected virtual void Start()
	{
		Audio = audio;
		if (PlayThrustSound)
		{
			Audio.PlayOneShot(ThrustSound);
		}
	}

	protected virtual void Update()
	{
		if (Target != null)
		{
			// The last position is kept so the distance check still has a point to measure against
			// after Target becomes null.
			LastTargetPosition = Target.position;
		}
		if (Vector3.Distance(transform.position, LastTargetPosition) < 2)
		{
			if (!IsDeathBlow && ExplodeOnHit)
			{
				ExplosionInstance = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity) as GameObject;
				if (PlayHitSound)
				{
					ExplosionInstance.audio.PlayOneShot(HitSound);
				}
				
			}
			else if (IsDeathBlow)
			{
				DestroyTarget();
			}
			if (HandleCleanup != null)
			{
				StartCoroutine(HandleCleanup);
			}
		}
	}

}
