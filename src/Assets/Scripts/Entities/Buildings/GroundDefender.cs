/*
 * Defender building: ground-only static defense costing 4000, built with hotkey Z at Novice rank.
 */
using UnityEngine;
public class GroundDefender : MilitaryBuilding {
	
	public GroundDefender() : base(7, "Defender", new Money(4000), new TargetTypes[] { TargetTypes.Ground }, 2, 2000, 85, 12000, Rank.Ranks[RankTypes.Novice]) {
	}
	
	public override KeyCode ProduceHotkey {
		get { return KeyCode.Z; }
	}
	
	public override string Description {
		get { return "Static defense against ground attackers"; }
	}
}
