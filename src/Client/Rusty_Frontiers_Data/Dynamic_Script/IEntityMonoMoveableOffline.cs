/*
 * Exposes an entity and a vehicle, and moves to one point or along a path.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEntityMonoMoveableOffline
{
    IEntity Entity { get; }
    AutonomousVehicle Vehicle { get; }
    void MoveToPoint(Vector3 destination);
    void MoveAlongPath(LinkedList<Vector3> positions);
    void Initialize();
}
