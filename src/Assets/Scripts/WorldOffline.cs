/*
 * Runs the offline combat loop once a second for as long as the game is in play and offline. Each
 * of the player's own military entities that can attack and has no cooldown left keeps its current
 * target if that target still exists, belongs to another side and is in range. Otherwise it takes
 * the nearest other-side entity of a type it can attack that is in range. It then deals damage on
 * the spot and starts a firing coroutine, which also destroys the target once its health reaches
 * zero or below.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public partial class World
{
	public const float VERSION = GameAbout.GameVersion;
	public const float positionShift = Offset, positionRange = WidthAndHeight, gridHeight = GridResolution, gridWidth = GridResolution;

	private static IEnumerator ManageMyEntities()
	{
		while (InGame && OfflineMode)
		{
			foreach (var attacker in Entities.Values.Where(e => e.IsMine && e is IMilitaryEntity).Select(e => e as IMilitaryEntity).ToArray())
			{
				if (!attacker.AttackingEnabled || attacker.TimeUntilCanAttack > 0) continue;
				var finalTarget = attacker.Target;
				if (finalTarget == null || finalTarget.Mono == null || finalTarget.IsMine || !attacker.TargetInRange(finalTarget.Position))
				{
					finalTarget = Entities.Values.Where(e => !e.IsMine && e.Mono != null && attacker.TargetTypesCanAttack.Contains(e.TargetType) && attacker.TargetInRange(e.Position))
						.OrderBy(e => Vector3.Distance(e.Position, attacker.Position)).FirstOrDefault();
				}
				if (finalTarget == null) continue;
				// The cooldown restarts only after a target is found, so a unit with nothing in
				// range is ready again on the next pass.
				attacker.TimeUntilCanAttack = attacker.CoolDownTime;
				OfflineDamageEntity(finalTarget, attacker.Damage);
				if (finalTarget.Health > 0)
				{
					SRoutine(FireEntityWeapon(attacker.ID, finalTarget.ID));
				}
				else
				{
					SRoutine(FireEntityWeaponAndDestroy(attacker.ID, finalTarget.ID));
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
}
