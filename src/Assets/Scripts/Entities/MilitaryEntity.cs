using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Military Entity represents a Moveable Entity which can attack.
/// </summary>
public class MilitaryEntity : Entity, IMilitaryEntity
{
    #region Fields

    private KeyCode produceHotkey;

    #endregion

    #region Constructor
    /// <summary>
    /// TimeUntilCanAttack starts at 0, so a new unit can fire immediately. produceHotkey backs the
    /// read-only ProduceHotkey.
    /// </summary>
    internal MilitaryEntity(int entityType, string entityName, Money buildCost, TargetTypes[] canAttack, int coolDownTime, int damage, int range, int maximumHealth, TargetTypes targetType, KeyCode produceHotkey, Rank requiredToProduce)
        : base(entityType, entityName, buildCost, maximumHealth, targetType, requiredToProduce)
    {
        this.produceHotkey = produceHotkey;
        this.TargetTypesCanAttack = canAttack;
        this.Damage = damage;
        this.Range = range;
        this.CoolDownTime = coolDownTime;
        TimeUntilCanAttack = 0; //Entity should be able to attack immediately after created
        AttackingEnabled = true;
    }
    #endregion

    #region IMilitaryEntity Implementation

    /// <summary>
    /// Set by the Owner of the Entity. Specify rather the Entity is attacking or not.
    /// </summary>
    public bool AttackingEnabled { get; set; }

    /// <summary>
    /// Gets or Sets the Entity the Entity is targeting
    /// </summary>
    public IEntity Target { get; set; }

    /// <summary>
    /// Types of targets the Entity can attack.
    /// </summary>
    public TargetTypes[] TargetTypesCanAttack { get; set; }


    public int CoolDownTime { get; set; }
    public int Damage { get; set; }
    public int Range { get; set; }

    /// <summary>
    /// Time an Entity must wait until it can attack again.
    /// </summary>
    public int TimeUntilCanAttack { get; set; }

    #endregion

    /// <summary>
    /// Hotkeyed button to use for the Entity to be produced
    /// </summary>
    public override KeyCode ProduceHotkey
    {
        get { return this.produceHotkey; }
    }

    public void DrawHotkeyButton(Rect rect)
    {
        // Clicking the icon makes this entity the one selected for production.
        if (GUI.Button(rect, Textures[EntityType]))
        {
            InputHandler.SelectedEntityToProduce = this;
        }

        // The labels are offset from the button's left edge. The hotkey and cost sit to its right.
        GUI.Label(new Rect(rect.xMin + 53, rect.yMin, rect.width, rect.height), ProduceHotkey.ToString());
        GUI.Label(new Rect(rect.xMin + 53, rect.yMin + 20, rect.width, 40), Commodity.Icons[CommodityTypes.Money]);
        GUI.Label(new Rect(rect.xMin + 89, rect.yMin + 20, rect.width, 40), "$" + GUIHandler.Commify(ProduceCost.Amount));
    }

    public void DrawProductionSelection(Rect rect)
    {
        if (GUI.Button(rect, Textures[EntityType]))
        {
            InputHandler.SelectedEntityToProduce = this;
        }

        GUI.Label(new Rect(rect.xMin + 14, rect.yMin, 80, rect.height), Name + " (" + ProduceHotkey.ToString() + ")");

        GUI.Label(new Rect(rect.xMin + 103, rect.yMin, rect.width - 143, 20), Commodity.Icons[CommodityTypes.Money]);
        GUI.Label(new Rect(rect.xMin + 133, rect.yMin, rect.width - 163, 20), GUIHandler.Commify((ProduceCost.Amount)));

        GUI.Label(new Rect(rect.xMin + 103, rect.yMin + 28, rect.width, 20), "Range : " + Range);
        StringBuilder targetsToAttack = new StringBuilder();

        // This builds a comma list, e.g. Ground and Air gives "Ground, Air", and the trailing ", "
        // is cut afterwards.
        for (int i = 0; i < TargetTypesCanAttack.Length; i++)
        {
            targetsToAttack.Append(TargetTypesCanAttack[i].ToString() + ", ");
        }
        // Requires at least one attackable type. With an empty array, Length - 2 is negative and
        // Remove throws.
        targetsToAttack.Remove(targetsToAttack.Length - 2, 2);

        GUI.Label(new Rect(rect.xMin + 103, rect.yMin + 76, rect.width, 20), "Attacks : " + targetsToAttack);
    }

    /// <summary>
    /// Returns true if the target point is within this entities range.
    /// </summary>
    /// <param name="targetPosition">Position of the target</param>
    /// <returns>True if its is in range</returns>
    public bool TargetInRange(Vector3 targetPosition)
    {
        //Perform distance calculation only on x,z axis
        var selfPositionXZ = new Vector3(this.Position.x, 0, this.Position.z);
        // Height is ignored, so hovering units are measured on the ground plane. The comparison is
        // strict, so a target exactly at Range counts as out of range.
        var targetPositionXZ = new Vector3(targetPosition.x, 0, targetPosition.z);
        return Vector3.Distance(selfPositionXZ, targetPositionXZ) < this.Range;
    }
}
