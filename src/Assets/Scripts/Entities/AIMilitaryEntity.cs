/*
 * Wraps an existing military entity's stats in an AI-driven copy at Novice rank. UpdateRadar
 * builds a query of enemy entities that are not owned by the AI, have a model and can be attacked,
 * and schedules the next scan 3 seconds ahead. SetTarget then picks the nearest result and puts
 * offline movers into pursuit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIMilitaryEntity : MilitaryEntity
{
    public AIMilitaryEntity(IMilitaryEntity toEmulate)
        : base(toEmulate.EntityType, toEmulate.Name, toEmulate.ProduceCost, toEmulate.TargetTypesCanAttack, toEmulate.CoolDownTime, toEmulate.Damage, toEmulate.Range, toEmulate.MaximumHealth, toEmulate.TargetType, toEmulate.ProduceHotkey, Rank.Ranks[RankTypes.Novice])
    {
        this.NextRadarUpdate = Time.time + 3f ;
    }
    public static System.Random rng = new System.Random();
    public System.Collections.Generic.IEnumerable<IEntity> Radar;
    public float NextRadarUpdate;

    public void SetTarget()
    {
        // Radar must have been assigned by UpdateRadar before this runs. Because it is a deferred
        // LINQ query, each Count and foreach re-reads the current World.Entities.
        if (Radar.Count() > 0)
        {
            var closest = Radar.First();

            float closestDistance = Vector3.Distance(closest.Position, Position);

            // Uses 3D distance, and ties keep the earlier entity. If Radar is empty, Target is
            // cleared.
            foreach (IEntity e in Radar)
            {
                float distance = Vector3.Distance(Position, e.Position);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = e;
                }
            }

            Target = closest;

            if (Mono is EntityMonoMoveableMilitaryOffline)
            {
                (Mono as EntityMonoMoveableMilitaryOffline).PursuingEnemy = true; //Flag - Sets the entity in pursuit mode
            }

        }
        else
        {
            Target = null; //Clear targets since no ones in range
        }
    }


    public void UpdateRadar()
    {
        // Looks for attackable enemies within Range + 150 in 3D; with Range 50, that is anything
        // closer than 200. If there are none, the second query drops the distance limit, so any
        // attackable enemy on the map qualifies.
        Radar = World.Entities.Values.Where(entity => World.AI.ID != entity.Owner.ID && entity.Mono != null && Vector3.Distance(entity.Position, this.Position) < this.Range + 150 && this.TargetTypesCanAttack.Contains(entity.TargetType));

        if (Radar.Count() == 0)
        {
            Radar = World.Entities.Values.Where(entity => World.AI.ID != entity.Owner.ID && entity.Mono != null && this.TargetTypesCanAttack.Contains(entity.TargetType));
        }


        NextRadarUpdate = Time.time + 3f;
    }

}
