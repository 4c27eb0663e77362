/*
 * Adds pursuit and firing to a movable offline unit. Attack gives the clicked entity as target to
 * every selected owned military unit able to hit its target type, marks the movable ones as
 * pursuing and routes them as a group. Each later waypoint check stops a pursuing unit inside
 * weapon range, restarts it outside, and re-routes it when the target has drifted from the route's
 * end. FireWeapon spawns a projectile at the launch point and hands it the target's transform.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class EntityMonoMoveableMilitaryOffline : EntityMonoMovableOffline, IEntityMonoMilitary
{
    public IMilitaryEntity MilitaryEntity;
    public Transform LaunchPoint;
    public GameObject ProjectilePrefab;
    public AudioClip FireWeaponSound;
    public GameObject LaunchEffectPrefab;
    public GameObject AmmunitionPrefab { get; set; }
    public bool PursuingEnemy { get; set; }
    public bool PlayFireWeaponSound = true;
    /*VEHICLE CONTROL*/
    protected override void CheckForNextPoint()
    {
        base.CheckForNextPoint();
        if (this.PursuingEnemy)
        {
            // A lost target ends pursuit; the base waypoint handling above has already run this
            // tick.
            if (Target == null)
            {
                this.PursuingEnemy = false;
                return;
            }
            float distance = Vector3.Distance(World.NormalizeY(transform.position), World.NormalizeY(Target.Position));
            // Range - 2 keeps a margin inside weapon range; e.g. with Range 20 the unit stops
            // closer than 18 and restarts farther than 18.
            if (this.BehaviourGoToTarget.enabled && distance < MilitaryEntity.Range - 2) this.StopVehicle();
            else if (distance > MilitaryEntity.Range - 2) this.StartVehicle();
            // The route's end is the last queued point, or the current target when the queue is
            // empty.
            Vector3 curDest = MoveQuene.Count > 0 ? MoveQuene.Last() : BehaviourGoToTarget.Target;
            // Only a gap of more than four grid spacings between route end and target triggers a
            // new route, so small target movements keep the current one.
            if (Vector3.Distance(curDest, World.NormalizeY(MilitaryEntity.Target.Position)) > World.DistanceBetweenGridPoints * 4)
            {
                if (MilitaryEntity.TargetType == TargetTypes.Air) MoveToPoint(MilitaryEntity.Target.Position);
                else if (MilitaryEntity.TargetType == TargetTypes.Ground) MoveAlongPath(EntityMonoMovableOffline.GetPathway(transform.position, MilitaryEntity.Target.Position));
            }
        }
    }
    public virtual WeaponProjectile FireWeapon(IEntity target)
    {
        if(this.PlayFireWeaponSound)
        Audio.PlayOneShot(this.FireWeaponSound);
        // The projectile starts at LaunchPoint with no rotation and is given the target's
        // transform rather than a fixed position.
        WeaponProjectile projectile = (Instantiate(ProjectilePrefab, this.LaunchPoint.position, Quaternion.identity) as GameObject).GetComponent<WeaponProjectile>();
        projectile.Target = target.Mono.transform;
        return projectile;
    }
    public override void Initialize()
    {
        base.Initialize();
        // Cached after base.Initialize; CheckForNextPoint reads Range and Target through it.
        this.MilitaryEntity = this.Entity as IMilitaryEntity;
        this.PursuingEnemy = false;
    }
    public override void Attack(IEntity rightClickedEntity)
    {
        // Parenting the flag to the clicked entity makes it move with that entity.
        GameObject flag = (Instantiate(InputHandler.RightClickFlag, rightClickedEntity.Mono.transform.position, Quaternion.identity) as GameObject);
        flag.transform.parent = rightClickedEntity.Mono.transform;
        GameAudio.PlaySound(GameAudio.CommandAttack);
        List<IEntityMonoMoveableOffline> unitsToMove = new List<IEntityMonoMoveableOffline>();
        foreach (IEntity entity in InputHandler.SelectedEntities.Values)
        {
            // Units that are not military, not owned or unable to hit this target type are
            // skipped; military units without a movable mono still receive the target but are not
            // routed.
            if (!(entity is IMilitaryEntity)) continue;
            IMilitaryEntity militaryEntity = entity as IMilitaryEntity;
            if (!militaryEntity.IsMine) continue;
            if (!militaryEntity.TargetTypesCanAttack.Contains(rightClickedEntity.TargetType)) continue;
            militaryEntity.Target = rightClickedEntity;
            if (!(militaryEntity.Mono is IEntityMonoMoveableOffline)) continue;
            unitsToMove.Add(militaryEntity.Mono as IEntityMonoMoveableOffline);
            if (militaryEntity.Mono is EntityMonoMoveableMilitaryOffline)
                (militaryEntity.Mono as EntityMonoMoveableMilitaryOffline).PursuingEnemy = true;
        }
        EntityMonoMovableOffline.SetPathsForUnits(unitsToMove, rightClickedEntity.Position);
    }
}
