/// <summary>
/// Kinds of entity icon: air unit, ground unit, building, military building.
/// </summary>
public enum EntityIconTypes
{
    AirUnit,
    GroundUnit,
    Building,
    MilitaryBuilding
}
