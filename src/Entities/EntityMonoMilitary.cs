using System.Linq;
using UnityEngine;

/// <summary>
/// Mono Representation for generic Military Entities
/// </summary>
public class EntityMonoMilitary : EntityMono, IEntityMonoMilitary
{
    #region Public Fields
    public bool PlayFireWeaponSound = true;
    public Transform LaunchPoint;
    public GameObject ProjectilePrefab;
    public AudioClip FireWeaponSound;
    public GameObject LaunchEffectPrefab;

    #endregion

    override protected void Start()
    {
        base.Start();
        Audio = this.GetComponent<AudioSource>(); //Because the Prefabs container has many audio
    }

    #region IEntityMonoMilitary Implementation

    /// <summary>
    /// Performs the necessary Network RPC calls to attacking yourself, this base implementation can be overided if Military Entity should perform some other thing
    /// </summary>
    /// <param name="rightClickedEntity">Entity to attack</param>
    public override void Attack(IEntity rightClickedEntity)
    {
        if (Entity.Owner.ID == World.MeInfo.ID && World.MeInfo.ID != rightClickedEntity.Owner.ID && Entity.Owner.Stances[rightClickedEntity.Owner.ID] != StanceType.Alliance)
        {
            GameObject flag = Instantiate(InputHandler.RightClickFlag, rightClickedEntity.Mono.transform.position, Quaternion.identity) as GameObject; //Spawn flag wherever the Terrain was clicked, default use

            flag.transform.parent = rightClickedEntity.Mono.transform;

            var selectedMilitaryEntities = InputHandler.SelectedEntities.Values.Where(e => e is IMilitaryEntity).Select(e => e as IMilitaryEntity);

            foreach (var en in selectedMilitaryEntities)
            {
                en.Target = rightClickedEntity; //Set the target before we call rpc.
            }

            World.WRPC("ReqAttackEntity", selectedMilitaryEntities.Select(e => e.ID).ToArray(), rightClickedEntity.ID);
            GameAudio.PlaySound(GameAudio.CommandAttack);

        }
    }

    /// <summary>
    /// Virtual Fire Weapon Method - This base implementation only knows how to spawn a WeaponProjectile, anything else must be overrided and spawn that thing
    /// </summary>
    /// <param name="target">Target to which projectile should seek toward</param>
    /// <returns>Reference to the WeaponProjectile - it must be coupled to a projectile though</returns>
    public virtual WeaponProjectile FireWeapon(IEntity target)
    {
        if (PlayFireWeaponSound) this.Audio.PlayOneShot(this.FireWeaponSound);
        var projectileInstance = Instantiate(ProjectilePrefab, LaunchPoint.position, Quaternion.identity) as GameObject;
        WeaponProjectile weapon = projectileInstance.GetComponent<WeaponProjectile>();
        weapon.Target = target.Mono.transform;
        return weapon;
    }
    #endregion


}
