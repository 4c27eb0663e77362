/*
 * Anti-air building: type 9, cost 4000, cooldown 2, damage 2000, range 85, health 12000, buildable
 * from Novice rank.
 */
using UnityEngine;
public class AirDefender : MilitaryBuilding {
	
	public AirDefender() : base(9, "Air Defender", new Money(4000), new TargetTypes[] { TargetTypes.Air }, 2, 2000, 85, 12000, Rank.Ranks[RankTypes.Novice]) {
	}
	
	public override KeyCode ProduceHotkey {
		get { return KeyCode.R; }
	}
	
	public override string Description {
		get { return "Static defense against air attackers"; }
	}
}
