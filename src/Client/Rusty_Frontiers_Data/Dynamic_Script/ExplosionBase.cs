/*
 * Plays an explosion by starting one coroutine per configured chunk and per particle emitter, each
 * waiting its delay and then spawning instances at this object's position on its own interval.
 * EmissionsEnabled is read through a callback on every emission, so clearing it pauses spawning
 * without ending the coroutines. With AutoDestroy on, the object is destroyed after five seconds,
 * which also ends any emission still running. Pressing X starts all emitters again, and the static
 * helpers supply random floats and random per-axis vectors to particles.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ExplosionBase : MonoBehaviour
{
    public ExplosionChunk[] ChunksToEmit;
    public ExplosionParticle[] ParticlesToEmit;
    public bool OverrideParticleToNoOnlyPositive = false;
    public bool AutoDestroy = true;
    public bool EmissionsEnabled = true;

    static System.Random rng = new System.Random();

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.X))
            Start();
    }

    void Start()
    {
        for (int i = 0; i < ChunksToEmit.Length; i++)
            StartCoroutine(EmitChunk(ChunksToEmit[i], gameObject, () => { return this.EmissionsEnabled; }));

        for (int i = 0; i < ParticlesToEmit.Length; i++)
            StartCoroutine(EmitParticle(ParticlesToEmit[i], gameObject, this.OverrideParticleToNoOnlyPositive, () => { return this.EmissionsEnabled; }));

        if (this.AutoDestroy)
            StartCoroutine(DelayedCleanup());
    }

    public IEnumerator DelayedCleanup()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }

    public static IEnumerator EmitChunk(ExplosionChunk chunk, GameObject parent, Func<bool> enabled)
    {
        int spawnAmount = chunk.Amount;
        if (chunk.Delay > 0)
            yield return new WaitForSeconds(chunk.Delay);
        if (spawnAmount == 0)
            Debug.Log("no chunks being emitted");
        // When disabled, the loop waits a frame and retries without using up a spawn, so Amount
        // counts actual spawns.
        while (spawnAmount > 0)
        {
            if (chunk.TimeBetweenEmissions > 0)
                yield return new WaitForSeconds(chunk.TimeBetweenEmissions);

            if (enabled())
            {
                spawnAmount--;
                GameObject chunkInstance = (Instantiate(chunk.gameObject, parent.transform.position, Quaternion.identity) as GameObject);
                // The parent's velocity is applied as an instant velocity change that ignores the
                // chunk's mass; the chunk prefab needs a Rigidbody when this is on.
                if (chunk.InheritParentVelocity && parent.rigidbody != null)
                    chunkInstance.rigidbody.AddForce(parent.rigidbody.velocity, ForceMode.VelocityChange);
            }
            else
                yield return null;
        }
    }

    public static IEnumerator EmitParticle(ExplosionParticle particle, GameObject parent, bool XZOverrideToNotOnlyPositive, Func<bool> enabled)
    {
        int spawnAmount = particle.Frames;
        if (particle.Delay > 0)
            yield return new WaitForSeconds(particle.Delay);
        if (spawnAmount == 0)
            Debug.Log("no particles being emitted");
        // Emission also stops once the parent's ExplosionBase component is disabled; parents
        // without one are not limited by this check.
        while (spawnAmount > 0 && (parent.GetComponent<ExplosionBase>() == null || parent.GetComponent<ExplosionBase>().enabled))
        {
            if (particle.TimeBetweenEmissions > 0)
                yield return new WaitForSeconds(particle.TimeBetweenEmissions);
            if (enabled())
            {                
                spawnAmount--;
                List<ExplosionParticle> particlesEmitted = new List<ExplosionParticle>();
                // Each emission spawns AmountPerFrame instances and counts as one of Frames.
                for (int i = 0; i < particle.AmountPerFrame; i++)
                    particlesEmitted.Add((Instantiate(particle.gameObject, parent.transform.position, Quaternion.identity) as GameObject).GetComponent<ExplosionParticle>());
                for (int i = 0; i < particlesEmitted.Count; i++)
                {
                    if (XZOverrideToNotOnlyPositive)
                        particlesEmitted[i].XZOnlyPositive = false;
                    // Instances are spread along the line from the emitter's position toward its
                    // PositionLastFrame; e.g. 4 instances after 2 units of travel get offsets 0,
                    // 0.5, 1 and 1.5.
                    float distanceTraveledLastFrame = Vector3.Distance(particle.PositionLastFrame, particle.transform.position);
                    float percent = (float)i / particlesEmitted.Count;
                    Vector3 dirToLastFrame = particle.PositionLastFrame - particle.transform.position;
                    dirToLastFrame.Normalize();
                    particlesEmitted[i].transform.position += percent * distanceTraveledLastFrame * dirToLastFrame;
                }
            }
            else
                yield return null;
        }
    }

    public static float NextFloat(float minValue, float maxValue)
    {
        // Scales a double in [0, 1) into [minValue, maxValue).
        return (float)(World.rng.NextDouble() * (maxValue - minValue) + minValue);
    }

    public static Vector3 RandomizeV3(Vector3 toRandomize)
    {
        // Each axis becomes a random value between minus and plus its input; e.g. (2, 0, 1) gives
        // x in [-2, 2), y 0 and z in [-1, 1).
        toRandomize.x = NextFloat(-toRandomize.x, toRandomize.x);
        toRandomize.y = NextFloat(-toRandomize.y, toRandomize.y);
        toRandomize.z = NextFloat(-toRandomize.z, toRandomize.z);
        return toRandomize;
    }
}
