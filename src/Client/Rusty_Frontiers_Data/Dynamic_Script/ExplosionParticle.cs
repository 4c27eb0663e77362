/*
 * Drives one spawned explosion sprite. Start randomizes its velocity, spin direction and rate,
 * lifetime and spawn offset, then turns it toward the main camera and caps its alpha. Each frame
 * Update records the position that emitters use to spread copies, grows the sprite and counts down
 * its life, destroying it at zero. It also fades alpha with the life left and re-faces the camera
 * before spinning by an accumulating angle.
 */
using UnityEngine;
using System;

public class ExplosionParticle : MonoBehaviour
{
    bool RotateForwards;
    float OffSet;
    /// <summary>
    /// Degrees added to OffSet each frame, drawn from RotationPerFrameMin up to but not including
    /// RotationPerFrameMax.
    /// </summary>
    int RotationPerFrame;
    public int RotationPerFrameMin;
    public int RotationPerFrameMax;
    public bool RandomizeInitialVelocity = true;
    public bool SizeGrowth;
    /// <summary>
    /// should be between 0 and 1
    /// </summary>
    public float SizeGrowthPerFrame;//should be between 0 and 1
    public float MaxAlpha;
    public int AmountPerFrame;
    /// <summary>
    ///  the total amount of times particle will emit 
    /// </summary>
    public int Frames;
    public bool InfiniteRepeat;
    /// <summary>
    /// delay in emitting particle after Start
    /// </summary>
    public float Delay;
    /// <summary>
    /// spawns each particle with random distance up to this value
    /// </summary>
    public Vector3 RandomDistance;
    public Vector3 InitialVelocity;
    /// <summary>
    /// fades color to black by alpha
    /// </summary>
    public bool FadeColor;
    /// <summary>
    /// time in seconds to live
    /// </summary>
    public float LifeTime;
    private float LifeRemaining;
    public bool RandomizeLifeTime = true;
    public float LifeTimeRandomizationMultiplier;
    /// <summary>
    /// in seconds
    /// </summary>
    public float TimeBetweenEmissions;
    /// <summary>
    /// Set at the start of each Update; ExplosionBase reads it to spread newly spawned copies along
    /// recent movement.
    /// </summary>
    public Vector3 PositionLastFrame;

    public bool YOnlyPositive;
    public bool XZOnlyPositive;

    static System.Random rng = new System.Random();
    // Use this for initialization
    void Start()
    {
        rigidbody.velocity = RandomizeInitialVelocity ? ExplosionBase.RandomizeV3(InitialVelocity) : InitialVelocity;
        // XZOnlyPositive makes the x and z velocity non-negative, and YOnlyPositive does the same
        // for y.
        rigidbody.velocity = new Vector3(
            XZOnlyPositive ? Mathf.Abs(rigidbody.velocity.x) : rigidbody.velocity.x,
            YOnlyPositive ? Mathf.Abs(rigidbody.velocity.y) : rigidbody.velocity.y,
            XZOnlyPositive ? Mathf.Abs(rigidbody.velocity.z) : rigidbody.velocity.z);
        RotateForwards = rng.Next(2) == 0;
        // System.Random.Next needs RotationPerFrameMin no greater than RotationPerFrameMax, and
        // never returns the maximum itself.
        RotationPerFrame = rng.Next(RotationPerFrameMin, RotationPerFrameMax);
        this.LifeRemaining = LifeTime;
        if (RandomizeLifeTime)
            this.LifeRemaining += LifeTimeRandomizationMultiplier * UnityEngine.Random.value;
        // Points the forward axis opposite the camera's view direction, with the camera's up as
        // up, so the sprite faces the camera.
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
        transform.position += ExplosionBase.RandomizeV3(RandomDistance);
        // The absolute values apply to world coordinates, not just to the random offset.
        transform.position = new Vector3(
            XZOnlyPositive ? Mathf.Abs(transform.position.x) : transform.position.x,
            YOnlyPositive ? Mathf.Abs(transform.position.y) : transform.position.y,
            XZOnlyPositive ? Mathf.Abs(transform.position.z) : transform.position.z);

        renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, Mathf.Min(renderer.material.color.a, this.MaxAlpha));
    }

    // Update is called once per frame
    void Update()
    {
        PositionLastFrame = transform.position;
        if (SizeGrowth)
            transform.localScale = new Vector3(transform.lossyScale.x + SizeGrowthPerFrame, transform.lossyScale.y + SizeGrowthPerFrame, transform.lossyScale.z + SizeGrowthPerFrame);
        this.LifeRemaining -= Time.deltaTime;
        if (this.LifeRemaining <= 0)
        {
            Destroy(gameObject);
            return; ;
        }
        OffSet += RotationPerFrame;
        // Keeps the angle below 360 after each step; e.g. 350 plus 20 gives 10.
        if (OffSet > 360)
            OffSet = OffSet - 360;
        if (FadeColor)
            renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, Mathf.Min(MaxAlpha, this.LifeRemaining / LifeTime));
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
        // The angle is applied after re-facing the camera each frame, so the sprite spins within
        // the camera's view plane.
        transform.RotateAround(transform.position, RotateForwards ? transform.forward : -transform.forward, OffSet);
    }
}
