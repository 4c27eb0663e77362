/*
 * Launches the chunk with a random velocity on Start, then starts coroutines that emit its
 * configured particles and sub-chunks, so chunks can spawn further chunks.
 */
using UnityEngine;

public class ExplosionChunk : MonoBehaviour
{
    public Vector3 InitialVelocity;
    public int Amount;
    public int Delay;
    public bool YForceOnlyPositive;
    public bool InheritParentVelocity;
    public float TimeBetweenEmissions;
    public ExplosionParticle[] ParticlesToEmit;
    public ExplosionChunk[] ChunksToEmit;

    public static System.Random rng = new System.Random();

    // Use this for initialization
    void Start()
    {
        // X and Z come from integer ranges with an exclusive upper bound, so fractions are
        // truncated: InitialVelocity.x = 3.7 gives -3 to 2. Y lies in [y, 2y] when
        // YForceOnlyPositive is set, otherwise in [-y, y].
        this.rigidbody.AddForce(new Vector3(rng.Next((int)-InitialVelocity.x, (int)InitialVelocity.x),
            YForceOnlyPositive ? InitialVelocity.y + UnityEngine.Random.value * InitialVelocity.y : -InitialVelocity.y + UnityEngine.Random.value * (InitialVelocity.y * 2),
            rng.Next((int)-InitialVelocity.z, (int)InitialVelocity.z)),
            ForceMode.VelocityChange);
        for (int i = 0; i < ParticlesToEmit.Length; i++)
            StartCoroutine(ExplosionBase.EmitParticle(ParticlesToEmit[i], gameObject, false, () => { return true; }));
        for (int i = 0; i < ChunksToEmit.Length; i++)
            StartCoroutine(ExplosionBase.EmitChunk(ChunksToEmit[i], gameObject, () => { return true; }));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
