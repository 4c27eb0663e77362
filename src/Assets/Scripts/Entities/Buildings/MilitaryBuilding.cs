/*
 * Abstract base for buildings that attack. It stores the combat stats given by subclasses such as
 * the defender buildings, answers whether a position lies within Range, and adds range and
 * target-type lines to the construction menu entry.
 */
using UnityEngine;
using System.Text;
abstract public class MilitaryBuilding : Building, IEntity, IMilitaryEntity {

	public static GameObject ShootingRangeIndicatorForConstruction;
	
	public MilitaryBuilding(int buildingType, string buildingName, 
			Money buildCost, 
			TargetTypes[] canAttack, 
			int coolDownTime,
			int damage,
			int range, int maximumHealth, Rank requiredToProduce) : base (buildingType, buildingName, buildCost, maximumHealth, requiredToProduce) {
		TargetTypesCanAttack = canAttack;
		Damage = damage;
		Range = range;
		CoolDownTime = coolDownTime;
	}

	public Commodity AmmunitionUsed {get; set;}

	public TargetTypes[] TargetTypesCanAttack {get; set;}
	public IEntity Target{ get; set;}
	public int CoolDownTime {get; set;}
	public int Damage {get; set;}
	public int Range {get; set;}
	public int TimeUntilCanAttack {get; set;}
	public int ElectricityConsumption { get; set; }
	/// <summary>
	/// Buildings attack only once built; writes to this property are ignored and only log a
	/// message.
	/// </summary>
	public bool AttackingEnabled { get { return !UnderConstruction; } set { Debug.Log("cant set building atk enabled"); } }

	/// <summary>
	/// Distance is measured on the ground plane with height dropped, and a target exactly at Range
	/// counts as out of range. Example: building at (0,50,0), target at (60,0,80), distance 100, so
	/// with Range 100 this returns false.
	/// </summary>
	public bool TargetInRange(Vector3 targetPosition) {
		Vector3 meNoY = new Vector3(Position.x, 0, Position.z);
		Vector3 targetNoY = new Vector3(targetPosition.x, 0, targetPosition.z);
		return (Vector3.Distance(meNoY, targetNoY) < Range ); 
	}
	
	public override void DrawConstructionSelection(Rect rect) {
		base.DrawConstructionSelection(rect);
		// Draws at fixed pixel offsets inside the entry rect, beside what the base class draws.
		GUI.Label(new Rect(rect.xMin + 103, rect.yMin + 28, rect.width, 20), "Range : " + Range);
		
		StringBuilder builder = new StringBuilder();
		for(int i = 0; i < TargetTypesCanAttack.Length; i++)
			builder.Append(TargetTypesCanAttack[i].ToString() + ",");
		// Drops the trailing comma, so Air and Ground show as "Air,Ground".
		builder.Remove(builder.Length -1, 1);
		
		GUI.Label(new Rect(rect.xMin + 103, rect.yMin + 76, rect.width, 20), "Attacks : " + builder);
	}
}
