/*
 * Bobs the online jet between random heights around YOffset. It also ties its smoke trails to
 * network movement: they emit while interpolation frames are queued and stop once the queue is
 * empty.
 */
using UnityEngine;


public class EntityMonoJet : EntityMonoMovableMilitary
{
    public bool HoveringUp;
    public float HoveringPoint;

    public ExplosionBase[] SmokeTrails;

    protected override void Start()
    {
        base.Start();
        HoveringUp = true;
        HoveringPoint = YOffset + 2f * UnityEngine.Random.value; ;
    }


    void Update()
    {
        if (HoveringUp)
        {
            transform.position += Vector3.up * Time.deltaTime;
            if (transform.position.y > HoveringPoint)
            {
                HoveringUp = false;
                HoveringPoint = YOffset - 2f * UnityEngine.Random.value;
            }
        }
        else
        {
            transform.position += Vector3.down * Time.deltaTime;
            if (transform.position.y < HoveringPoint)
            {
                HoveringUp = true;
                HoveringPoint = YOffset + 2f * UnityEngine.Random.value;
            }
        }

        // SmokeTrails[0] stands in for the whole set, so the array needs at least one element.
        // Emission is switched off only when trail 0 is still on and Frames is empty.
        if (SmokeTrails[0].EmissionsEnabled && Frames.Count == 0)
        {
            for (int i = 0; i < SmokeTrails.Length; i++)
            {
                SmokeTrails[i].EmissionsEnabled = false;
            }

        }
        else if (Frames.Count > 0)
        {
            for (int i = 0; i < SmokeTrails.Length; i++)
            {
                SmokeTrails[i].EmissionsEnabled = true;
            }
        }


    }

}
