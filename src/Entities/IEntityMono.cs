/*
 * Pairs an entity with a world position; both can be set.
 */
using UnityEngine;

public interface IEntityMono
{
    IEntity Entity { get; set; }
    Vector3 Position { get; set; }
}
