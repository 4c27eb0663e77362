/*
 * Adds attacking to an entity: a target, the target types it can hit, damage, range, a cooldown,
 * and a range test for a position.
 */
using UnityEngine;

public interface IMilitaryEntity : IEntity
{
    bool AttackingEnabled { get; }
    IEntity Target { get; set; }
    TargetTypes[] TargetTypesCanAttack { get; }
    int CoolDownTime { get; }
    int Damage { get; }
    int Range { get; }
    int TimeUntilCanAttack { get; set; }
    bool TargetInRange(Vector3 targetPosition);
}
