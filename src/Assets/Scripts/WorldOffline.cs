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
			foreach (var m in Entities.Values.Where(e => e.IsMine && e is IMilitaryEntity).Select(e => e as IMilitaryEntity).ToArray())
			{
				if (!m.AttackingEnabled || m.TimeUntilCanAttack > 0) continue;
				var finalTarget = m.Target;
				if (finalTarget == null || finalTarget.Mono == null || finalTarget.IsMine || !m.TargetInRange(finalTarget.Position))
				{
					finalTarget = Entities.Values.Where(e => !e.IsMine && e.Mono != null && m.TargetTypesCanAttack.Contains(e.TargetType) && m.TargetInRange(e.Position))
						.OrderBy(e => Vector3.Distance(e.Position, m.Position)).FirstOrDefault();
				}
				if (finalTarget == null) continue;
				m.TimeUntilCanAttack = m.CoolDownTime;
				OfflineDamageEntity(finalTarget, m.Damage);
				if (finalTarget.Health > 0)
				{
					SRoutine(FireEntityWeapon(m.ID, finalTarget.ID));
				}
				else
				{
					SRoutine(FireEntityWeaponAndDestroy(m.ID, finalTarget.ID));
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
}
