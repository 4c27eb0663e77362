using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mono Representation for generic Military Entities in OffLine Mode
/// </summary>
public class EntityMonoMilitaryOffline : EntityMonoMilitary
{
    /// <summary>
    /// Orders the selected military entities to attack, this base implementation can be overided if Military Entity should perform some other thing
    /// </summary>
    /// <param name="rightClickedEntity">Entity to attack</param>
    public override void Attack(IEntity rightClickedEntity)
    {
        GameObject flag = Instantiate(InputHandler.RightClickFlag, rightClickedEntity.Mono.transform.position, Quaternion.identity) as GameObject; //Spawn flag wherever the Terrain was clicked, default use
        // Parenting the flag to the target keeps it on the target as it moves.
        flag.transform.parent = rightClickedEntity.Mono.transform;
        GameAudio.PlaySound(GameAudio.CommandAttack);

        List<IEntityMonoMoveableOffline> monos = new List<IEntityMonoMoveableOffline>();

        // Only selected units that are military, owned by this player and able to hit the target's
        // type receive it. The others are skipped.
        foreach (IEntity entity in InputHandler.SelectedEntities.Values)
        {
            if (!(entity is IMilitaryEntity))
                continue;

            var militaryEntity = entity as IMilitaryEntity;

            if (!militaryEntity.IsMine)
                continue;

            if (!militaryEntity.TargetTypesCanAttack.Contains(rightClickedEntity.TargetType))
            {
                continue;
            }

            militaryEntity.Target = rightClickedEntity;

            // Only movable monos get a path. Stationary ones still receive the target.
            if (militaryEntity.Mono is IEntityMonoMoveableOffline)
            {
                monos.Add(militaryEntity.Mono as IEntityMonoMoveableOffline);

                if (militaryEntity.Mono is EntityMonoMoveableMilitaryOffline)
                {
                    (militaryEntity.Mono as EntityMonoMoveableMilitaryOffline).PursuingEnemy = true; //Flag - Sets the entity in pursuit mode
                }
            }
        }

        // All chosen units are pathed together toward the target's position at the time of the
        // order.
        EntityMonoMovableOffline.SetPathsForUnits(monos, rightClickedEntity.Position);
    }
}
