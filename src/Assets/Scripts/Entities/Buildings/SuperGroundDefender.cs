/*
 * Top-tier ground-defense building: type 8, cost 15000, cooldown 2, damage 2000, range 100, health
 * 25000, needs Master rank.
 */
using UnityEngine;
public class SuperGroundDefender : MilitaryBuilding {
	
	public SuperGroundDefender() : base(8, "Super Defender", new Money(15000), new TargetTypes[] { TargetTypes.Ground }, 2, 2000, 100, 25000, Rank.Ranks[RankTypes.Master]) {
	}
	
	public override KeyCode ProduceHotkey {
		get { return KeyCode.X; }
	}
	
	public override string Description {
		get { return "Static defense against ground attackers"; }
	}
}
