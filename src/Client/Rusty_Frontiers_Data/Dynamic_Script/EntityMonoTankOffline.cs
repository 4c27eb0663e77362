/*
 * Each frame, turns the Weapon toward the entity's current target while that target still has a
 * Mono.
 */
using UnityEngine;

public class EntityMonoTankOffline : EntityMonoMoveableMilitaryOffline
{
    public Transform Weapon;

    /*CALLBACKS*/

    void Update()
    {
        if ((this.Entity as IMilitaryEntity).Target != null && (this.Entity as IMilitaryEntity).Target.Mono != null)
        {
            IMilitaryEntity militaryEntity = this.Entity as IMilitaryEntity;
            // The aim point uses this object's height, not the target's, so target elevation is
            // ignored.
            this.Weapon.LookAt(new Vector3(
                militaryEntity.Target.Position.x,
                this.transform.position.y,
                militaryEntity.Target.Position.z));
        }
    }
}
