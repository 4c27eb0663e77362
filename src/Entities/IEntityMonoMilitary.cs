/// <summary>
/// Fires a weapon at a target entity and returns the projectile.
/// </summary>
public interface IEntityMonoMilitary
{
    WeaponProjectile FireWeapon(IEntity target);
}
