/*
 * Animates the offline helicopter each frame: both rotors spin at 1200 degrees per second, the
 * weapon aims at the target's model while both exist, and the body drifts up and down around
 * YOffset. Firing spawns a launch effect before the inherited projectile.
 */
using UnityEngine;

public class EntityMonoHelicopterOffline : EntityMonoMoveableMilitaryOffline
{

    public Transform TopRotor;
    public Transform BackRotor;
    public Transform Weapon;

    public bool HoveringUp;
    public float HoveringPoint;

    protected override void Start()
    {
        base.Start();
        HoveringUp = true;
        HoveringPoint = YOffset + 2f * UnityEngine.Random.value; ;
    }

    void Update()
    {
        TopRotor.Rotate(Vector3.up * Time.deltaTime * 1200);
        BackRotor.Rotate(Vector3.right * Time.deltaTime * 1200);

        if (((IMilitaryEntity)Entity).Target != null && ((IMilitaryEntity)Entity).Target.Mono != null)
        {
            Weapon.LookAt(((IMilitaryEntity)Entity).Target.Mono.transform.position);
        }

        // Travels 1 unit per second toward HoveringPoint and picks a new random bound on the
        // opposite side of YOffset whenever it crosses. Upper bounds fall in [YOffset, YOffset+2)
        // and lower bounds in (YOffset−2, YOffset].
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
    }

    public override WeaponProjectile FireWeapon(IEntity target)
    {
        Instantiate(LaunchEffectPrefab, LaunchPoint.position, Quaternion.identity);

        return base.FireWeapon(target);
    }

}
