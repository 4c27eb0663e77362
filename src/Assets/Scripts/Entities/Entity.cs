using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represents an Entity in the World.
/// </summary>
public abstract class Entity : IEntity
{
    #region Static Variables

    /// <summary>
    /// Sound when an Entity is Constructed
    /// </summary>
    public static GameObject ConstructionSFX;

    /// <summary>
    /// Sound when an Entity is Produced
    /// </summary>
    public static GameObject EntityProducedSFX;

    /// <summary>
    /// Default Entity Destruction Effect
    /// </summary>
    public static GameObject DefaultMonoEntityDestructionEffect;

    /// <summary>
    /// Textures of each Entity 
    /// </summary>
    public static Dictionary<int, Texture2D> Textures;

    /// <summary>
    /// Prefabs for Offline Mode of each Entity
    /// </summary>
    public static Dictionary<int, GameObject> EntityMonoOfflinePrefabs;

    /// <summary>
    /// Prefabs for Online Mode of each Entity
    /// </summary>
    public static Dictionary<int, GameObject> EntityMonoPrefabs;

    /// <summary>
    /// Collection of all Entity instances in the World
    /// </summary>
    public static Dictionary<int, GameObject> EntityMonoGameObjects;

    /// <summary>
    /// Prototype versions of the Entity
    /// </summary>
    public static Dictionary<int, IEntity> Prototypes;

    #endregion

    #region Constructor

    /// <summary>
    /// Health starts at maximum. ID, Owner and Mono are not set here and must be assigned before
    /// IsMine, IsAI or Position are used.
    /// </summary>
    internal Entity(int entityType, string name, Money produceCost, int maximumHealth, TargetTypes targetType, Rank requiredToProduce)
    {
        RankRequiredToProduce = requiredToProduce;
        EntityType = entityType;
        Name = name;
        ProduceCost = produceCost;
        MaximumHealth = maximumHealth;
        Health = maximumHealth;
        TargetType = targetType;
    }

    #endregion

    #region Constants

    /// <summary>
    /// The same fixed radius of 5 applies to every entity.
    /// </summary>
    public int Radius
    {
        get
        {
            return 5;
        }
    }
    #endregion

    #region IEntity Implementation

    /// <summary>
    /// Name of the Entity
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The Unique identifier for the underlying Entity Object
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// The ID which identifies the type of Entity
    /// </summary>
    public int EntityType { get; set; }

    /// <summary>
    /// Current World Position of the Entity
    /// </summary>
    public Vector3 Position
    {
        // Position reads and writes the Mono's transform, so it requires Mono to be assigned.
        get
        {
            return Mono.transform.position;
        }
        set
        {
            Mono.transform.position = value;
        }
    }

    /// <summary>
    /// List of all actions the entity can perform (not Movement)
    /// </summary>
    public List<EntityAction> EntityActions { get; set; }
    public Money ProduceCost { get; set; }
    public EntityMono Mono { get; set; }

    /// <summary>
    /// Returns true if the Entity is owned by me
    /// </summary>
    public bool IsMine
    {
        get
        {
            return Owner.ID == World.MeInfo.ID;
        }

    }

    /// <summary>
    /// Returns true if the Entity is owned by AI
    /// </summary>
    public bool IsAI
    {
        get
        {
            return Owner.ID == World.AI.ID;
        }
    }

    public Rank RankRequiredToProduce { get; set; }

    /// <summary>
    /// Hotkeyed button to use for the Entity to be produced
    /// </summary>
    public abstract KeyCode ProduceHotkey { get; }

    /// <summary>
    /// Clones this Entity and sets the new id
    /// </summary>
    /// <param name="entityID">New ID of the Entity</param>
    /// <returns>Fresh copy of Entity</returns>
    public IEntity Clone(int entityID)
    {
        // Shallow copy: reference members such as EntityActions, Owner and Mono are shared with
        // the source, and only ID is replaced.
        IEntity clone = this.MemberwiseClone() as IEntity;
        clone.ID = entityID;
        return clone;
    }

    /// <summary>
    /// Get the EntityMono Type Contained in the ID specificed
    /// </summary>
    /// <param name="entityType">ID of the Entity Mono Type</param>
    /// <returns>Mono contained within the ID</returns>
    public static GameObject GetPrefab(int entityType)
    {
        // The dictionary indexer throws if entityType has no prefab for the current mode.
        return World.OfflineMode ? Entity.EntityMonoOfflinePrefabs[entityType] : Entity.EntityMonoPrefabs[entityType];
    }

    /// <summary>
    /// The Default Mono initializer, performs all the common intializations which apply to all Entities. Using the Prefab of the Entity specefied resolved by OfflineMode type. Also assigns the Entity to the Mono
    /// </summary>
    /// <param name="positionToCreateMono">Position in the World to create the Mono</param>
    public static void DefaultInitializeMono(IEntity entityToInitialize, Vector3 positionToCreateMono)
    {
        GameObject prefab = World.OfflineMode ? Entity.EntityMonoOfflinePrefabs[entityToInitialize.EntityType] : Entity.EntityMonoPrefabs[entityToInitialize.EntityType];
        // Only x and z come from the requested position. The height always starts at the prefab's
        // YOffset.
        GameObject instance =  GameObject.Instantiate(prefab,new Vector3(positionToCreateMono.x,prefab.GetComponent<EntityMono>().YOffset ,positionToCreateMono.z),prefab.transform.rotation) as GameObject;
        entityToInitialize.Mono = instance.GetComponent<EntityMono>();
        entityToInitialize.Mono.Entity = entityToInitialize; //Assign the Entity class to the Mono it is associated with

        // The entity is jittered by up to 1 unit in x and z, then dropped in by a coroutine that
        // enables its scripts on landing.
        if (entityToInitialize is Entity) //If its an Entity drop it from the sky
        {
            entityToInitialize.Position += new Vector3(UnityEngine.Random.value * 1f, 0, UnityEngine.Random.value * 1f); //Avoid collision with other entities
            World.SRoutine(LowerDownNewEntityAndCreateSmoke(entityToInitialize));
        }
        else if (entityToInitialize is Building)
        {
            // Buildings are activated at once instead of being dropped.
            instance.SetActive(true);
            instance.GetComponent<EntityMono>().enabled = true; //Set to true to activate scripts
        }
    }

    private static System.Collections.IEnumerator LowerDownNewEntityAndCreateSmoke(IEntity entity)
    {
        // The unit starts 80 units above its spawn height. The collider stays off for the whole
        // fall.
        entity.Position += Vector3.up * 80f; //Drop the model from way up in the sky
        entity.Mono.collider.enabled = false;

        yield return new WaitForSeconds(UnityEngine.Random.value); //Wait for a short moment, randomized so that never more than 1 second, so that not all of them will drop at the same time

        // Each frame closes a deltaTime * 3 share of the gap to y = -20, which is below ground, so
        // the fall keeps its speed when it reaches YOffset. For example, at 60 fps the gap shrinks
        // by 5% per frame.
        while (entity.Position.y > entity.Mono.YOffset) //Lower down the entity until it hits the ground
        {
            entity.Position = Vector3.Lerp(entity.Position, new Vector3(entity.Position.x, -20f, entity.Position.z), Time.deltaTime * 3f);
            yield return new WaitForEndOfFrame();
        }

        //Snap it to the ground:
        entity.Position = new Vector3(entity.Position.x, entity.Mono.YOffset, entity.Position.z);
        // The collider and scripts return only after the snap, so the unit neither collides nor
        // acts while airborne.
        entity.Mono.collider.enabled = true;
        entity.Mono.gameObject.GetComponent<EntityMono>().enabled = true; //Set to true to activate scripts

        if (entity.TargetType == TargetTypes.Ground) //Only ground entities play the produced sound
        {
            GameObject.Instantiate(Entity.EntityProducedSFX, entity.Position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Creates the effect when an entity is destroyed
    /// </summary>
    /// <param name="explosionSound">Sound to use for the explosion</param>
    public static void DefaultCreateDestructionEffect(Vector3 pos, AudioClip explosionSound = null)
    {
        // With a clip, the clip plays once on the spawned effect's audio source. Without one, only
        // the effect is spawned.
        if (explosionSound != null)
        {
            var instance = GameObject.Instantiate(Entity.DefaultMonoEntityDestructionEffect, pos, Quaternion.identity) as GameObject;
            instance.audio.PlayOneShot(explosionSound);
        }
        else
        {
            GameObject.Instantiate(Entity.DefaultMonoEntityDestructionEffect, pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// Subclasses may override this. The default picks the prefab according to OfflineMode.
    /// </summary>
    public virtual void InitializeMono(Vector3 positionToCreateMono)
    {
        Entity.DefaultInitializeMono(this, positionToCreateMono);
    }
    
    public TargetTypes TargetType { get; set; }

    /// <summary>
    /// Current Health of the Entity
    /// </summary>
    public int Health { get; set; }

    /// <summary>
    /// Maximum Health of the Entity
    /// </summary>
    public int MaximumHealth { get; set; }

    /// <summary>
    /// The owner of the Entity
    /// </summary>
    public Player Owner { get; set; }

    #endregion
}
