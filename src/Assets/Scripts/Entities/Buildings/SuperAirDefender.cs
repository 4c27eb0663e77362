/*
 * Top-tier anti-air building: type 10, cost 15000, cooldown 2, damage 2000, range 100, health
 * 25000, needs GrandMaster rank.
 */
using UnityEngine;
public class SuperAirDefender : MilitaryBuilding {
	
	public SuperAirDefender() : base(10, "Super Air Defender", new Money(15000), new TargetTypes[] { TargetTypes.Air }, 2, 2000, 100, 25000, Rank.Ranks[RankTypes.GrandMaster]) {
	}
	
	public override KeyCode ProduceHotkey {
		get { return KeyCode.E; }
	}
	
	public override string Description {
		get { return "Static defense against ground attackers"; }
	}
}
