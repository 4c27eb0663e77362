/*
 * The contract for a game entity: its name, ID, type, position, health, owner, whether it is the
 * player's own or AI, its production cost, rank and hotkey, and its actions. Clone makes a copy
 * under a given entity ID, and InitializeMono creates its scene object at a position.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEntity
{
    string Name { get; }
    int ID { get; set; }
    int EntityType { get; }
    Vector3 Position { get; set; }
    List<EntityAction> EntityActions { get; }
    Money ProduceCost { get; }
    EntityMono Mono { get; set; }
    bool IsMine { get; }
    bool IsAI { get; }
    Rank RankRequiredToProduce { get; }
    KeyCode ProduceHotkey { get; }
    TargetTypes TargetType { get; }
    int Health { get; set; }
    int MaximumHealth { get; }
    Player Owner { get; set; }
    IEntity Clone(int entityID);
    void InitializeMono(Vector3 positionToCreateMono);
}
